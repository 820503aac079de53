/// <summary>
/// Kind of condition a mission's special trigger waits for.
/// </summary>
public enum SPTrigger
{
    None,
    Collect,
    Kill,
    Craft
}
