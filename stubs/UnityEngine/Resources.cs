// Stand-in for the Unity engine: Resources.Load reads the Resources/ folder shipped beside the game.
// A blank placeholder file gives a blank asset of the asked kind named after it; "<path>.prefab.txt"
// lists a prefab's objects, one a line ("Item/Icon: RectTransform, Image"), built into a tree kept
// out of the scene (under an inactive holder the scene never sees: no Awake, not found by Find).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        static Dictionary<string, string> files;
        static GameObject holder;

        static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp" };
        const string PrefabExtension = ".prefab.txt";

        internal static void Reset() { cache.Clear(); files = null; holder = null; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            if (!Files().TryGetValue(path, out string file)) return null;
            bool prefab = file.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase);
            Type kind = prefab || typeof(Component).IsAssignableFrom(systemTypeInstance) ? typeof(GameObject) : Kind(file, systemTypeInstance);
            if (!cache.TryGetValue((path, kind), out Object asset) || !asset)
                cache[(path, kind)] = asset = prefab ? Prefab(file) : Blank(AssetName(file), kind);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                asset = go.GetComponent(systemTypeInstance) ?? (prefab ? null : go.AddComponent(systemTypeInstance));
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>The files under Resources/ by asset path (lower case, no extension); a prefab text wins over a blank.</summary>
        static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>();
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root)) return files;
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f.EndsWith(PrefabExtension) ? 1 : 0))
            {
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                string key = relative.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase)
                    ? relative.Substring(0, relative.Length - PrefabExtension.Length)
                    : relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                files[key.ToLowerInvariant()] = file;
            }
            return files;
        }

        static string AssetName(string file) =>
            file.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase) ? Path.GetFileName(file).Substring(0, Path.GetFileName(file).Length - PrefabExtension.Length) : Path.GetFileNameWithoutExtension(file);

        /// <summary>The kind asked; asked for any kind, the kind the file's extension names.</summary>
        static Type Kind(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (!type.IsAbstract && type != typeof(Object) && type != typeof(Texture)) return type;
            return audioExtensions.Contains(ext) ? typeof(AudioClip) : imageExtensions.Contains(ext) ? typeof(Texture2D) : ext == ".mat" ? typeof(Material) : typeof(GameObject);
        }

        static Object Blank(string name, Type kind)
        {
            if (kind == typeof(GameObject)) return Node(name, Holder().transform, false);
            Object asset = typeof(ScriptableObject).IsAssignableFrom(kind) ? ScriptableObject.CreateInstance(kind) : (Object)Activator.CreateInstance(kind, true);
            asset.name = name;
            return asset;
        }

        static GameObject Holder()
        {
            if (holder != null) return holder;
            holder = new GameObject(true) { name = "Resources", activeSelfValue = false };
            holder.Attach(new Transform());
            return holder;
        }

        /// <summary>An object outside the scene (never registered with the engine).</summary>
        static GameObject Node(string name, Transform parent, bool rect)
        {
            var go = new GameObject(true) { name = name };
            go.Attach(rect ? new RectTransform() : new Transform());
            go.transform.parentValue = parent;
            parent.children.Add(go.transform);
            return go;
        }

        static GameObject Prefab(string file)
        {
            var nodes = new Dictionary<string, GameObject>();
            GameObject root = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim().Trim('/');
                string[] components = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
                int slash = path.LastIndexOf('/');
                Transform parent = Holder().transform;
                if (slash >= 0)
                {
                    if (!nodes.TryGetValue(path.Substring(0, slash), out GameObject p))
                        throw new InvalidDataException(file + ": the parent of " + path + " is not listed before it");
                    parent = p.transform;
                }
                else if (root != null) throw new InvalidDataException(file + ": a prefab has one root, " + path + " is a second");
                GameObject go = Node(path.Substring(slash + 1), parent, components.Contains("RectTransform"));
                root = root ?? go;
                nodes[path] = go;
                foreach (string c in components.Where(c => c != "Transform" && c != "RectTransform"))
                {
                    Type type = ComponentType(c);
                    if (type == null) Debug.LogWarning("The referenced script (" + c + ") on " + path + " is missing!");
                    else go.AddComponent(type);
                }
            }
            return root;
        }

        /// <summary>A component type by name (or full name) in the loaded assemblies, the game's included.</summary>
        static Type ComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out Type found)) return found;
            found = Search(name);
            if (found == null)
            {
                var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
                foreach (AssemblyName reference in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetReferencedAssemblies()).ToList())
                    if (loaded.Add(reference.Name)) try { Assembly.Load(reference); } catch (Exception) { }
                found = Search(name);
            }
            if (found != null) componentTypes[name] = found;
            return found;
        }

        static Type Search(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name)).ToList();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault();
        }
    }
}
