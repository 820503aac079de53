/// <summary>
/// Kind of an Item: materials go to the materials inventory, consumables to the items inventory.
/// </summary>
public enum ItemType
{
    Material,
    Consumable,
    Weapon,
    Ammo
}
