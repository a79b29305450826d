// Stand-in for PreviewLabs.PlayerPrefs (namespace PreviewLabs, static class PlayerPrefs): typed
// key/value settings held in memory and kept in one file under Application.persistentDataPath.
// The file is read at first use and written by Flush(); values set since the last Flush() are lost
// if the game ends without one. One line per key: key, type name and value, separated by tabs, with
// key and value URL-escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> values;
        // The file the values were read from; another persistentDataPath means another file.
        private static string loadedPath;

        public static bool HasKey(string key)
        {
            Load();
            return values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            Load();
            values[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Load();
            values[key] = value;
        }

        public static void SetBool(string key, bool value)
        {
            Load();
            values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        // A key that is missing, or holds another type, gives the default.
        public static string GetString(string key, string defaultValue)
        {
            return Get<string>(key, defaultValue);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get<int>(key, defaultValue);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get<float>(key, defaultValue);
        }

        public static bool GetBool(string key)
        {
            return GetBool(key, false);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return Get<bool>(key, defaultValue);
        }

        public static void DeleteKey(string key)
        {
            Load();
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            Load();
            values.Clear();
        }

        public static void Flush()
        {
            Load();
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string value = (pair.Value is float) ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                text.Append(Uri.EscapeDataString(pair.Key)).Append('\t');
                text.Append(pair.Value.GetType().ToString()).Append('\t');
                text.Append(Uri.EscapeDataString(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllText(loadedPath, text.ToString());
        }

        // The value of the text "value" as the type named typeName (System.String, System.Int32,
        // System.Single or System.Boolean); null for any other type.
        public static object GetTypeValue(string typeName, string value)
        {
            switch (typeName)
            {
                case "System.String":
                    return value;
                case "System.Int32":
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case "System.Single":
                    return float.Parse(value, CultureInfo.InvariantCulture);
                case "System.Boolean":
                    return bool.Parse(value);
                default:
                    return null;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            Load();
            object value;
            if (values.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }
            return defaultValue;
        }

        private static void Load()
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
            if (path == loadedPath)
            {
                return;
            }
            loadedPath = path;
            values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('\t');
                if (3 != fields.Length)
                {
                    continue;
                }
                object value = GetTypeValue(fields[1], Uri.UnescapeDataString(fields[2]));
                if (null != value)
                {
                    values[Uri.UnescapeDataString(fields[0])] = value;
                }
            }
        }
    }
}
