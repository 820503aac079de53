// Stand-in for the Unity engine: ScriptableObject, a data asset made with CreateInstance.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>A new instance with its serialized fields filled as the engine's serializer does.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Deserialize(asset, 0);
            return asset;
        }
    }
}
