/// <summary>
/// State of the store's weapon upgrade pop-up. Closed comes first, the state before it ever opens.
/// </summary>
public enum UpgradePopUpStatus
{
    Closed,
    Spinning,
    UpgradeDone
}
