// Stand-in for UnityEngine.PlayerPrefs: values kept in a file (env GAME_PREFS, default PlayerPrefs.txt), one "key\ttype\tvalue" a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;
        static readonly object gate = new object();

        static string FilePath
        {
            // Values live in this plain text file; Unity keeps them in a per-platform store such
            // as the Windows registry.
            get { var p = Environment.GetEnvironmentVariable("GAME_PREFS"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p; }
        }
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }
        static Dictionary<string, (char type, string value)> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, (char type, string value)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length < 3 || parts[1].Length == 0) continue;
                        values[Unesc(parts[0])] = (parts[1][0], Unesc(string.Join("\t", parts, 2, parts.Length - 2)));
                    }
                return values;
            }
        }
        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Esc(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Esc(kv.Value.value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
        /// <summary>
        /// Each set rewrites the whole file at once, so Save adds nothing new; Unity writes to disk
        /// only on Save or when the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { lock (gate) { Values[key] = (type, value); Write(); } }
        static bool TryGet(string key, char type, out string value)
        {
            lock (gate)
            {
                if (Values.TryGetValue(key, out var v) && v.type == type) { value = v.value; return true; }
                value = null; return false;
            }
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, 'i', out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, 's', out var v) ? v : defaultValue;
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void Save() { lock (gate) Write(); }
        internal static void Reset() { lock (gate) values = null; }
    }
}
