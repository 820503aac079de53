// Stand-in for the Unity engine: PlayerPrefs, a real store kept in a file in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        static void Put<T>(Dictionary<string, T> into, string key, T value)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
            into[key] = value;
            // Each set writes the whole store to the file at once, while Unity keeps changes in
            // memory until Save or a normal quit.
            Save();
        }

        public static void SetInt(string key, int value) => Put(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Put(Data.floats, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
    }
}
