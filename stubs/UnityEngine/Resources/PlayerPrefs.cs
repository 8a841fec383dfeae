// Stand-in for Unity's PlayerPrefs: int/float/string values kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Caches the values read from a JSON file and reads the file again when
    /// Application.persistentDataPath changes or after the loop's reset hook clears the cache. Each
    /// entry is saved as an object with a type tag of int, float or string and a value, so a key
    /// read through the getter of another type gives that getter's default. A file that fails to
    /// parse logs a warning and keeps whatever entries were read before the failure.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> values;
        private static string loadedFrom;

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.ResetHook += Forget;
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
            Set(key, value ?? string.Empty);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values().Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Write();
        }

        /// <summary>Every change is written at once; Save writes again.</summary>
        public static void Save()
        {
            Write();
        }

        // ---- file ----

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, FileName);
        }

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            Values()[key] = value;
            Write();
        }

        private static Dictionary<string, object> Values()
        {
            string path = FilePath();
            if (values != null && loadedFrom == path)
            {
                return values;
            }
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (!File.Exists(path))
            {
                return values;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
                    {
                        string type = entry.Value.GetProperty("type").GetString();
                        JsonElement value = entry.Value.GetProperty("value");
                        if (type == "int")
                        {
                            values[entry.Name] = value.GetInt32();
                        }
                        else if (type == "float")
                        {
                            values[entry.Name] = value.GetSingle();
                        }
                        else
                        {
                            values[entry.Name] = value.GetString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        private static void Write()
        {
            string path = FilePath();
            Dictionary<string, object> current = Values();
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in current)
                    {
                        writer.WriteStartObject(pair.Key);
                        if (pair.Value is int)
                        {
                            writer.WriteString("type", "int");
                            writer.WriteNumber("value", (int)pair.Value);
                        }
                        else if (pair.Value is float)
                        {
                            writer.WriteString("type", "float");
                            writer.WriteNumber("value", (float)pair.Value);
                        }
                        else
                        {
                            writer.WriteString("type", "string");
                            writer.WriteString("value", (string)pair.Value);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllBytes(path, stream.ToArray());
            }
        }

        private static void Forget()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
