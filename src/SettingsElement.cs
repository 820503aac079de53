/// <summary>
/// Entries of the settings canvas.
/// </summary>
public enum SettingsElement
{
    MasterVolume,
    MusicVolume,
    SfxVolume,
    LookSensibility,
    InvertAxis,
    BulletTime
}
