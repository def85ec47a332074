// Stand-in for Unity's UnityEngine.PlayerPrefs: values saved to the text file named by env PLAYERPREFS (else ./playerprefs.txt), one "type key value" a line, key and value %-escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// This lock lets PlayerPrefs be used from any thread, whereas Unity throws when
        /// PlayerPrefs is called off the main thread.
        /// </summary>
        private static readonly object sync = new object();
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedPath;

        // Reads the file again whenever PLAYERPREFS names another one.
        private static void Load()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
            path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "playerprefs.txt" : path);
            if (path == loadedPath)
            {
                return;
            }
            loadedPath = path;
            // Switching to another file drops values that were set but not yet saved, whereas
            // Unity keeps them in memory until it writes them.
            values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split(' ');
                if (p.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(p[1]);
                string text = Uri.UnescapeDataString(p[2]);
                int i;
                float f;
                if (p[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    values[key] = i;
                }
                else if (p[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    values[key] = f;
                }
                else if (p[0] == "s")
                {
                    values[key] = text;
                }
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                Load();
                object v;
                return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (sync)
            {
                Load();
                values[key] = value;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void Save()
        {
            lock (sync)
            {
                Load();
                IEnumerable<string> lines = values.Select(kv => (kv.Value is int ? "i " : kv.Value is float ? "f " : "s ")
                    + Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
                Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
                File.WriteAllLines(loadedPath + ".tmp", lines);
                File.Move(loadedPath + ".tmp", loadedPath, true);
            }
        }
    }
}
