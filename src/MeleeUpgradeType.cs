/// <summary>
/// Upgrades the store offers for melee weapons.
/// </summary>
public enum MeleeUpgradeType
{
    AtkSpeed,
    BlockRanged,
    Burns,
    Damage,
    Force,
    Range
}
