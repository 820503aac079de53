/// <summary>
/// Element of a totem and of the missiles it shoots.
/// </summary>
public enum TotemElement
{
    Fire,
    Ice,
    Poison,
    Lightning
}
