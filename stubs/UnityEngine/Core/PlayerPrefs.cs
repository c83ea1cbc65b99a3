// Stand-in for UnityEngine.PlayerPrefs (Unity engine): in memory, written to a text file (FilePath) on Save and on Application.Quit, read lazily from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs are kept in a tab-separated text file in the temp folder, one line per key with a
        /// type letter, the escaped key and the value, not in the platform store Unity uses (the
        /// registry on Windows, a plist on macOS).
        /// </summary>
        static string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-playerprefs.txt");
        static Dictionary<string, object> prefs;

        /// <summary>File the prefs are saved to and loaded from; setting it drops what is in memory.</summary>
        public static string FilePath { get => path; set { path = value; prefs = null; } }

        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(path)) return prefs;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] f = line.Split('\t');
                    if (f.Length < 3) continue;
                    string key = Unescape(f[1]), v = f[2];
                    if (f[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (f[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else prefs[key] = Unescape(v);
                }
                return prefs;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static void SetInt(string key, int value) { P[key] = value; }
        public static void SetFloat(string key, float value) { P[key] = value; }
        public static void SetString(string key, string value) { P[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => P.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) { P.Remove(key); }
        public static void DeleteAll() { prefs = new Dictionary<string, object>(); }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in P)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is string s ? Escape(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(t + "\t" + Escape(kv.Key) + "\t" + v);
            }
            File.WriteAllLines(path, lines);
        }
    }
}
