/// <summary>
/// Which button sprites are shown: controller or keyboard.
/// </summary>
public enum SpriteMode
{
    Xbox,
    PC
}
