/// <summary>
/// Crafted items a mission can ask for, spelled as the final item names of the blueprints. None matches nothing.
/// </summary>
public enum craftItem
{
    None,
    Bonfire,
    Flare,
    Landmine,
    Turret,
    Grenade
}
