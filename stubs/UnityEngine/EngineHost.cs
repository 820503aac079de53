// The host's part of the engine stand-in, for example/ and tests/ alone: it steps frames, resets the
// world between tests, names and registers scenes, and sets input.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<string> Logs = new List<string>();

        /// <summary>Empties the world: objects, coroutines, time, input, scenes and the log.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Time.Reset();
            Input.Clear();
            SceneManager.Reset();
            Application.isQuitting = false;
            Screen.Reset(); QualitySettings.Reset(); Resources.Reset(); Analytics.Analytics.events.Clear();
            Logs.Clear();
        }

        /// <summary>Runs build with Awake and OnEnable held back until it is done, as when a scene loads.</summary>
        public static void BuildScene(Action build)
        {
            Engine.building++;
            try { build(); }
            finally { Engine.EndBuild(); }
        }

        public static void SetScenes(params string[] names)
        {
            SceneManager.buildScenes.Clear();
            SceneManager.buildScenes.AddRange(names);
        }
        public static void RegisterScene(string name, Action build)
        {
            if (!SceneManager.buildScenes.Contains(name)) SceneManager.buildScenes.Add(name);
            SceneManager.builders[name] = build;
        }
        public static void LoadScene(string name) => SceneManager.Load(name);
        /// <summary>Async scene loads started and not yet activated.</summary>
        public static int PendingSceneLoads => SceneManager.PendingAsyncLoads;

        public static void Step(float deltaTime = 0.02f) => Engine.Frame(deltaTime);
        public static void Frames(int count) { for (int i = 0; i < count; i++) Step(); }
        public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += 0.02f) Step(); }
        /// <summary>Steps until the condition holds; false when it did not within maxSeconds of real frames.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds; t += 0.02f) { if (condition()) return true; Step(); }
            return condition();
        }

        public static void Press(string buttonOrKey) => Input.Set(buttonOrKey, true);
        public static void Release(string buttonOrKey) => Input.Set(buttonOrKey, false);
        public static void SetAxis(string name, float value) => Input.SetAxis(name, value);
    }
}
