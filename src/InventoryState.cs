/// <summary>
/// Which inventory panel has the focus. WepSlots, normal play, comes first so a fresh InventoryDatabase
/// starts in it; the other values follow the order of eventSystemRefreshUI in InventoryDatabase.
/// </summary>
public enum InventoryState
{
    WepSlots,
    ItemsInventory,
    MaterialInventory,
    WepSelect,
    WepInventory,
    ItemSlots,
    ItemSelect,
    StoreSlot
}
