/// <summary>
/// The game's platform achievements, unlocked through SteamStatsAndAchievements.UnlockAchievement.
/// </summary>
public enum Achievement
{
    ACH_KillFirstIslandKing,
    ACH_FirstRecipe,
    ACH_PurchaseStoreGuy,
    ACH_FirstWeaponUpgrade,
    ACH_MaxWeaponUpgrade
}
