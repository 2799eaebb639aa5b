// Stand-in for Unity's PlayerPrefs, kept in a text file (one "type<TAB>key<TAB>value" line per key) and saved on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // The file the prefs are kept in: $PLAYERPREFS_PATH, else playerprefs.txt in the current directory.
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

        static Dictionary<string, (char type, string value)> prefs;
        static string loadedFrom;

        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            // Values are stored as text, so a line edited by hand into a non-integer for an int
            // key makes int.Parse throw (FormatException, or OverflowException when out of range),
            // which Unity's native store avoids.
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs().Remove(key)) Save(); }
        public static void DeleteAll() { Prefs().Clear(); Save(); }

        // Saved on every change already.
        public static void Save() { WriteFile(); }

        // As Unity: a key stored with another type reads as the default.
        static string Get(string key, char type)
        {
            return Prefs().TryGetValue(key, out var entry) && entry.type == type ? entry.value : null;
        }

        static void Set(string key, char type, string value)
        {
            Prefs()[key] = (type, value);
            Save();
        }

        // Loaded once per path, so changing the path reads the other file.
        static Dictionary<string, (char type, string value)> Prefs()
        {
            if (prefs != null && loadedFrom == path) return prefs;
            prefs = new Dictionary<string, (char type, string value)>();
            loadedFrom = path;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3 && parts[0].Length == 1) prefs[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                }
            }
            return prefs;
        }

        static void WriteFile()
        {
            var sb = new StringBuilder();
            foreach (var pair in Prefs()) sb.Append(pair.Value.type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.value)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
