// Stand-in for the Unity engine: Application. persistentDataPath comes from the environment
// variable UNITY_PERSISTENT_DATA_PATH when set.
using System;
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1 }

    public static class Application
    {
        public static bool isPlaying => true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static bool isQuitting { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Sends OnApplicationQuit to the live scripts, as Unity does as it quits; the host reads isQuitting.</summary>
        public static void Quit() { isQuitting = true; Engine.Quit(); }

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
    }
}
