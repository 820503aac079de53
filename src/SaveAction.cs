/// <summary>
/// Branch taken by InventoriesItems.SaveSystemWeapons.
/// </summary>
public enum SaveAction
{
    Save,
    Load
}
