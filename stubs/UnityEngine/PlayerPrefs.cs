// Stand-in for the Unity engine: PlayerPrefs, saved values kept in a file in EngineHost.PrefsFolder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only ints and strings are kept here; Unity's PlayerPrefs also stores floats with GetFloat
    /// and SetFloat, which this stub does not have.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        // An int is kept as an int, a string as a string: each getter only sees its own kind.
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Load();
                return values;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        // One line a value: kind, key and value, separated by tabs.
        public static void Save()
        {
            // In this stub the file is written only when Save is called; Unity also writes
            // PlayerPrefs by itself when the application quits.
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                text.Append(pair.Value is int ? "i" : "s").Append('\t').Append(Escape(pair.Key)).Append('\t');
                text.Append(pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : Escape((string)pair.Value)).Append('\n');
            }
            Directory.CreateDirectory(EngineHost.PrefsFolder);
            File.WriteAllText(Path.Combine(EngineHost.PrefsFolder, FileName), text.ToString());
        }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            string path = Path.Combine(EngineHost.PrefsFolder, FileName);
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllText(path).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                if (parts[0] == "i") values[Unescape(parts[1])] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else values[Unescape(parts[1])] = Unescape(parts[2]);
            }
        }

        // Forgets what was read, so the next use reads the file in EngineHost.PrefsFolder again.
        internal static void Unload()
        {
            values = null;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else result.Append(s[i]);
            }
            return result.ToString();
        }
    }
}
