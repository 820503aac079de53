/// <summary>
/// State of the ElementalTotemAI group.
/// </summary>
public enum TotemManagerState
{
    Scouting,
    Command,
    Destroy
}
