/// <summary>
/// State of one totem. Die is last so a new totem does not start dead.
/// </summary>
public enum TotemEnemyState
{
    CrazyRotate,
    Shoot,
    Die
}
