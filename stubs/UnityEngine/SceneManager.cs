// Stand-in for the Unity engine: scenes. The host names the scenes of the build and may register a
// builder for each; loading a scene removes every object and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here. Unity also has Additive, which loads a scene beside the ones
    /// already open.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> buildScenes = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        static string pendingLoad;
        static readonly List<(AsyncOperation op, string scene)> asyncLoads = new List<(AsyncOperation, string)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        static string Resolve(string name) => buildScenes.FirstOrDefault(s => s == name || s.EndsWith("/" + name));
        static string Resolve(int index) => index >= 0 && index < buildScenes.Count ? buildScenes[index] : null;

        public static void LoadScene(string name) => Queue(Resolve(name), name);
        public static void LoadScene(int index) => Queue(Resolve(index), "#" + index);
        public static AsyncOperation LoadSceneAsync(string name) => QueueAsync(Resolve(name), name);
        public static AsyncOperation LoadSceneAsync(int index) => QueueAsync(Resolve(index), "#" + index);

        static bool Known(string scene, string asked)
        {
            if (scene != null) return true;
            Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }
        static void Queue(string scene, string asked) { if (Known(scene, asked)) pendingLoad = scene; }
        static AsyncOperation QueueAsync(string scene, string asked)
        {
            if (!Known(scene, asked)) return null;
            var op = new AsyncOperation();
            asyncLoads.Add((op, scene));
            return op;
        }

        /// <summary>Loads the scene now: every object is removed, then the scene's builder runs.</summary>
        internal static void Load(string scene)
        {
            foreach (GameObject root in Engine.objects.Where(g => g && g.transform.parent == null).ToList())
                Engine.DestroyNow(root);
            active = new Scene { handle = ++Engine.sceneHandle, name = scene, buildIndex = buildScenes.IndexOf(scene) };
            Time.timeSinceLevelLoad = 0;
            if (builders.TryGetValue(scene, out Action build)) EngineHost.BuildScene(build);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void RunPendingLoad()
        {
            if (pendingLoad == null) return;
            string scene = pendingLoad;
            pendingLoad = null;
            Load(scene);
        }

        /// <summary>Async loads read their scene over a few frames; progress holds at 0.9 until activation is allowed.</summary>
        internal static void UpdateAsyncLoads()
        {
            foreach (var (op, scene) in asyncLoads.ToList())
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                asyncLoads.RemoveAll(a => a.op == op);
                Load(scene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static int PendingAsyncLoads => asyncLoads.Count;

        internal static void Reset()
        {
            buildScenes.Clear(); builders.Clear(); asyncLoads.Clear();
            pendingLoad = null;
            sceneLoaded = null;
            active = new Scene { handle = Engine.sceneHandle, name = "", buildIndex = -1 };
        }
    }
}
