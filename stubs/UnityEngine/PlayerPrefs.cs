// Stand-in for UnityEngine (Unity engine): PlayerPrefs, kept in a text file in Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                // Prefs follow Application.persistentDataPath: when it changes, the cache is
                // rebuilt from the file in the new folder, while Unity's stored prefs do not
                // depend on that path.
                string file = Path.Combine(Application.persistentDataPath, FileName);
                if (values == null || file != loadedFrom)
                {
                    Load(file);
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        // Stand-in only: forgets the cached values so the next access reads the file again.
        public static void Reload() => values = null;

        static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        static void Load(string file)
        {
            values = new Dictionary<string, object>();
            loadedFrom = file;
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int tab = line.Length < 3 ? -1 : line.IndexOf('\t', 2);
                if (tab < 0)
                {
                    continue;
                }
                string key = Unescape(line.Substring(2, tab - 2));
                string text = Unescape(line.Substring(tab + 1));
                switch (line[0])
                {
                    case 'i':
                        values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    case 'f':
                        values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    default:
                        values[key] = text;
                        break;
                }
            }
        }

        static void Write()
        {
            // Each line is a type letter (i, f or s), a space, the escaped key, a tab and the
            // escaped value, which Load parses back; Unity keeps prefs in the platform's own
            // store, such as the registry on Windows.
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                char type = kv.Value is int ? 'i' : kv.Value is float ? 'f' : 's';
                string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append(' ').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
