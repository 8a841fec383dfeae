/*
 * Loads a config object of type T from a TextAsset at a Resources path, deserializing it from JSON
 * with Newtonsoft. When Boot.NeedDescrypt is set, the text is first passed through
 * Encryption4SDV4.Decrypt with Boot.Flower; otherwise the asset's text is parsed directly. Any
 * exception, including a missing asset that surfaces as a null reference, is logged and replaced
 * by a fresh T, so callers always get a non-null object.
 */
using Newtonsoft.Json;
using NORVATEC;
using UnityEngine;

namespace PELTARO.Game
{
    public static class ResConfigLoad
    {
        public static T LoadConfig<T>(string _path) where T : class, new()
        {
            T DecryptConfig(string path)
            {
                TextAsset asset = Resources.Load<TextAsset>(path);
                // The decrypt path decodes the raw bytes as UTF-8 itself, while the plain path
                // reads TextAsset.text.
                string content = System.Text.Encoding.UTF8.GetString(asset.bytes);

                return JsonConvert.DeserializeObject<T>((new Encryption4SDV4().Decrypt(content, Boot.Flower))) ?? new T();
            }
            T LoadConfig(string path)
            {
                // Empty text or JSON "null" parses to null, which falls back to new T.
                return JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(path).text) ?? new T();
            }

            // Both branches share the same fallback, so a bad or missing file yields a
            // default-constructed T rather than an exception.
            T returnConfig;
            if (Boot.NeedDescrypt)
            {
                try
                {
                    returnConfig = DecryptConfig(_path);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("[ResourcesManager TryInit] Failed to deserialize resourcesLoad config file, exception: " + e);
                    returnConfig = new T();
                }
            }
            else
            {
                try
                {
                    returnConfig = LoadConfig(_path);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("[ResourcesManager TryInit] Failed to deserialize resourcesLoad config file, exception: " + e);
                    returnConfig = new T();
                }
            }

            return returnConfig;
        }
    }
}
