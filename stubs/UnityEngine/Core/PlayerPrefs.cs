// Stand-in for Unity's PlayerPrefs: keys kept in memory and written to a JSON file
// (PlayerPrefs.json under Application.persistentDataPath) on Save and at quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        private static readonly object Sync = new();
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                // When the data folder changes, keys set but not saved are dropped because the new
                // folder's file is read, unlike Unity, where keys set in a session stay readable
                // until the process ends.
                if (_values == null || _loadedFrom != path)
                {
                    _values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                          ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                    _loadedFrom = path;
                }
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            lock (Sync)
            {
                return Values.ContainsKey(key);
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            lock (Sync)
            {
                return Values.TryGetValue(key, out string v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Sync)
            {
                Values[key] = value;
            }
        }

        public static void DeleteAll()
        {
            lock (Sync)
            {
                Values.Clear();
            }
        }

        public static void Save()
        {
            lock (Sync)
            {
                string path = FilePath;
                File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }

        // Stand-in only: forget what is in memory, so the next access reads the file again.
        internal static void Reload()
        {
            lock (Sync)
            {
                _values = null;
                _loadedFrom = null;
            }
        }
    }
}
