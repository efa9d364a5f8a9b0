// Stand-in for UnityEngine.PlayerPrefs (Unity cannot run here): typed key/value settings kept in a file under
// Application.persistentDataPath, written at each change so that they outlast a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Reads the file on first use, again when the data path changes or after Reload, and rewrites
    /// it whole at each Set and at each DeleteKey that removes a key; each line holds a type tag,
    /// the key and the value.
    /// </summary>
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    Load();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(loadedFrom))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    default: values[key] = text; break;
                }
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(pair =>
                (pair.Value is int ? "i" : "s") + "\t" + Escape(pair.Key) + "\t" +
                Escape(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Write();
            }
        }

        /// <summary>
        /// Does nothing here, unlike Unity, whose Save writes changed settings to disk; here every
        /// change is already written.
        /// </summary>
        public static void Save()
        {
        }
    }
}
