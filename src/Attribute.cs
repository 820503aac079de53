/// <summary>
/// Player attribute raised at a level-up (PlayerLeveling). None means no raise.
/// </summary>
public enum Attribute
{
    None,
    Health,
    HealthRegen,
    HungerRate,
    JumpHeight,
    WalkSpeed,
    SprintSpeed,
    ReloadTime,
    MaxAmmo,
    Recoil
}
