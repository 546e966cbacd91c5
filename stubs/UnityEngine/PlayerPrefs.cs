// Stand-in for the Unity engine's PlayerPrefs: typed values in memory, written by Save to the file that PlayerPrefs.path names.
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

        static Store s_Store = new Store();
        static string s_Path;

        /// <summary>
        /// The setting naming the prefs file; setting it loads that file when it exists and is not empty. Null keeps prefs in memory only.
        /// </summary>
        public static string path
        {
            get { return s_Path; }
            set
            {
                s_Path = value;
                s_Store = value != null && File.Exists(value) && new FileInfo(value).Length > 0 ? JsonSerializer.Deserialize<Store>(File.ReadAllText(value)) : new Store();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return s_Store.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return s_Store.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return s_Store.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            s_Store.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            s_Store.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            s_Store.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return s_Store.ints.ContainsKey(key) || s_Store.floats.ContainsKey(key) || s_Store.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            s_Store.ints.Remove(key);
            s_Store.floats.Remove(key);
            s_Store.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
        }

        public static void Save()
        {
            // Without a path nothing is written and prefs last only while the process runs,
            // whereas Unity writes them to the platform's own store.
            if (s_Path != null)
                File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Store));
        }

        internal static void Reset()
        {
            path = null;
        }
    }
}
