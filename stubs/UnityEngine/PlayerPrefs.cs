// Stand-in for UnityEngine.PlayerPrefs: small settings kept in playerprefs.json in the data
// folder (Application.persistentDataPath), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Settings that outlive a run.</summary>
    public static class PlayerPrefs
    {
        sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        static Dictionary<string, Entry> values = new Dictionary<string, Entry>();
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        /// <summary>Reads the file of the current data folder.</summary>
        internal static void Load()
        {
            values = new Dictionary<string, Entry>();
            loadedFrom = Application.persistentDataPath;
            var path = FilePath;
            if (!File.Exists(path)) return;
            try
            {
                values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
            }
            catch (JsonException)
            {
                Application.RaiseLog("PlayerPrefs: unreadable " + path + ", starting empty", "", LogType.Warning);
            }
        }

        /// <summary>Loads the file when the data folder is not the one last read.</summary>
        static void EnsureLoaded()
        {
            if (loadedFrom != Application.persistentDataPath) Load();
        }

        public static void Save()
        {
            EnsureLoaded();
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string key, string type, string value)
        {
            EnsureLoaded();
            values[key] = new Entry { Type = type, Value = value };
            // Every Set writes the whole file to disk at once. Unity keeps changes in memory until
            // Save is called or the application quits normally.
            Save();
        }

        static bool TryGet(string key, string type, out string value)
        {
            value = null;
            EnsureLoaded();
            if (key == null || !values.TryGetValue(key, out var e) || e.Type != type) return false;
            value = e.Value;
            return true;
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) =>
            TryGet(key, "int", out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            TryGet(key, "string", out var v) ? v : defaultValue;
    }
}
