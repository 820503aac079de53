/// <summary>
/// Upgrades the store offers for ranged weapons.
/// </summary>
public enum WepUpgradeType
{
    AtkSpd,
    AtkDmg,
    Force,
    ClipSize,
    ProjectileCount,
    BurnsEnemies,
    Range
}
