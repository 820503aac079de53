// Stand-in for the Unity engine: renderers, materials, textures, sprites, meshes, lights and gizmos.
// Nothing is drawn; they hold what the game sets, and a renderer's material is its own copy once read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>The shader of that name (no shader list here: every name is found).</summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Texture2D has no public constructor here, unlike Unity's Texture2D(width, height), so
        /// only the stub's own code makes one, as Resources does through reflection.
        /// </summary>
        internal Texture2D() { }
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// This gives the shared mesh itself. Unity's mesh getter gives the filter its own copy on
        /// first read, so edits through it here reach every filter sharing the mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Material : Object
    {
        [Serializable]
        sealed class Property { public string name; public Color color; public Vector2 offset; }

        public Shader shader;
        readonly List<Property> properties = new List<Property>();
        readonly List<string> keywords = new List<string>();
        internal Renderer owner;

        internal Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader)
        {
            this.shader = shader;
            SetColor("_Color", Color.white);
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (Property p in source.properties)
                properties.Add(new Property { name = p.name, color = p.color, offset = p.offset });
            keywords.AddRange(source.keywords);
        }

        Property Get(string name) => properties.Find(p => p.name == name);
        Property Put(string name)
        {
            Property p = Get(name);
            if (p == null) properties.Add(p = new Property { name = name });
            return p;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) => Put(name).color = value;
        public Color GetColor(string name) => Get(name)?.color ?? Color.clear;
        public void SetTextureOffset(string name, Vector2 value) => Put(name).offset = value;
        public Vector2 GetTextureOffset(string name) => Get(name)?.offset ?? Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[1];

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        /// <summary>This renderer's own copy of its first material, made when first read, as the engine does.</summary>
        public Material material { get { return Own(0); } set { sharedMaterial = value; } }

        Material Own(int i)
        {
            if (i >= shared.Length || shared[i] == null) return null;
            if (shared[i].owner != this) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
            return shared[i];
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, Vector3.forward };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < points.Length ? points[index] : Vector3.zero;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class LensFlare : Behaviour { }

    /// <summary>Editor drawing: the editor calls OnDrawGizmos, which never runs here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// These bodies are empty, so nothing is drawn. In the Unity editor these calls draw in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }
}
