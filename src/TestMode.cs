/// <summary>
/// Test inventories that InventoriesItems can fill at start. Off leaves the saved inventory alone.
/// </summary>
public enum TestMode
{
    Off,
    AllWeaponsUnlimited,
    AllweaponsLimited,
    AllMaterialsAndItems,
    OnlyMaterials
}
