/// <summary>
/// Body parts of the dragon, each with its own damage multiplier.
/// </summary>
public enum DragonDamageParts
{
    Head,
    Body,
    Wings,
    Tail
}
