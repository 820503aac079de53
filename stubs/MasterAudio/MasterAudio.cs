// Stand-in for DarkTonic.MasterAudio's playlist control: nothing is heard; the clip asked for is
// remembered as the one now playing.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static string CurrentPlaylistClip { get; private set; }

        public static void TriggerPlaylistClip(string clipName)
        {
            CurrentPlaylistClip = clipName;
        }
    }
}
