// Stand-in for the SteamManager component of Steamworks.NET: no Steam client runs here, so Steam is
// never initialised unless a test sets Initialized.
public class SteamManager
{
    public static bool Initialized { get; set; }
}
