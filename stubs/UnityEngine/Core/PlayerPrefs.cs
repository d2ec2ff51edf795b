// Stand-in for Unity's UnityEngine.PlayerPrefs (not Unity's code): kept in a JSON file whose path is
// the environment variable UNITY_PLAYERPREFS (default ~/.unity-standin/playerprefs.json), loaded on
// first use and written on every change, so a saved value survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Every Set, DeleteKey and DeleteAll rewrites the whole JSON file at once, unlike Unity, which
    /// keeps changes in memory until Save or application quit; Save here only repeats that write,
    /// and only after the prefs have been read or changed.
    /// </summary>
    public class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object _lock = new object();
        private static Store _store;

        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "playerprefs.json");
                }
                return path;
            }
        }

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    string path = FilePath;
                    _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return _store;
            }
        }

        private static void Write()
        {
            string path = FilePath;
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, JsonSerializer.Serialize(_store ?? new Store()));
        }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.ints[key] = value;
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.floats[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.strings[key] = value ?? "";
                Write();
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                int value;
                return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (_lock)
            {
                float value;
                return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                string value;
                return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Remove(key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (_lock)
            {
                _store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                if (_store != null)
                {
                    Write();
                }
            }
        }

        // Engine.Reset: the next use reads the file again (its path may have changed).
        internal static void Forget()
        {
            lock (_lock)
            {
                _store = null;
            }
        }
    }
}
