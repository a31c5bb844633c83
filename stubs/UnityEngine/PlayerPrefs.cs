// Stand-in of the engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i { get; set; } = new(); public Dictionary<string, float> f { get; set; } = new(); public Dictionary<string, string> s { get; set; } = new(); }
        static Store s_store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                if (s_store == null) s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return s_store;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
        /// <summary>
        /// Every Set writes the whole file at once in this stub, while Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(Data.i, key, value);
        public static void SetFloat(string key, float value) => Set(Data.f, key, value);
        public static void SetString(string key, string value) => Set(Data.s, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.i.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.f.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.s.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.i.ContainsKey(key) || Data.f.ContainsKey(key) || Data.s.ContainsKey(key);
        public static void DeleteKey(string key) { Data.i.Remove(key); Data.f.Remove(key); Data.s.Remove(key); }
        public static void DeleteAll() { s_store = new Store(); Save(); }
    }
}
