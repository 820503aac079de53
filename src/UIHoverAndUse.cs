/// <summary>
/// Menu sound to play: pointer over an entry, or entry used.
/// </summary>
public enum UIHoverAndUse
{
    Hover,
    Use
}
