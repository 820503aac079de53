// Stand-in for the Unity engine: the screen, its display modes and the quality settings. The machine
// has one display whose modes are the fixed list below; the window starts fullscreen at the largest.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static readonly Resolution[] modes =
            new[] { (800, 600), (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
                .Select(m => new Resolution { width = m.Item1, height = m.Item2, refreshRate = 60 }).ToArray();

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        static Screen() => Reset();
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }

        /// <summary>The display's modes, smallest first.</summary>
        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        /// <summary>Fullscreen, the display's mode nearest the screen size; windowed, the desktop's mode.</summary>
        public static Resolution currentResolution =>
            fullScreen ? modes.OrderBy(m => Math.Abs(m.width - width) + Math.Abs(m.height - height)).First() : modes[modes.Length - 1];

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
    }

    /// <summary>The quality levels of a new project, each with its own vSync and antialiasing.</summary>
    public static class QualitySettings
    {
        static readonly (string name, int vSync, int antiAliasing)[] levels =
            { ("Fastest", 0, 0), ("Fast", 0, 0), ("Simple", 1, 0), ("Good", 1, 2), ("Beautiful", 1, 4), ("Fantastic", 1, 8) };
        static int level;

        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        static QualitySettings() => Reset();
        internal static void Reset() => SetQualityLevel(levels.Length - 1);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levels.Length - 1);
            vSyncCount = levels[level].vSync;
            antiAliasing = levels[level].antiAliasing;
        }
    }
}
