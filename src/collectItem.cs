/// <summary>
/// Recipes a mission can ask for. RecipePickup parses the recipe's final item name into this enum, so each
/// value is spelled exactly as the item name. None matches nothing.
/// </summary>
public enum collectItem
{
    None,
    Bonfire,
    Flare,
    Landmine,
    Turret,
    Grenade
}
