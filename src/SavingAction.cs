/// <summary>
/// Save status shown by InventoriesItems: Idle until a save or load has finished.
/// </summary>
public enum SavingAction
{
    Idle,
    Done
}
