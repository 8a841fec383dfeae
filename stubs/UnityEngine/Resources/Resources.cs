// Stand-in for Unity's Resources: loads assets from files under a Resources folder (text, prefab and ScriptableObject JSON, blank media placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Load(path) looks in RootPath for, by the asked type:
    /// TextAsset: path.json|.txt|.bytes (also .csv, .xml, .yaml, .html, .htm, .fnt);
    /// GameObject, or a component type (its component on the prefab's root): path.prefab.json;
    /// a ScriptableObject type: path.asset.json ({"type", "fields"} as a prefab component);
    /// Sprite, Texture2D, AudioClip, VideoClip (and other asset types): a placeholder file path.* of
    /// any extension, giving a blank asset named after the file. Object: prefab, then ScriptableObject
    /// asset, then text. No file: null. Each asset is made once per path and type and then reused.
    /// </summary>
    public static partial class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".yaml", ".html", ".htm", ".fnt" };
        private const string PrefabExtension = ".prefab.json";
        private const string AssetExtension = ".asset.json";

        private static string rootPath;
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly List<ResourceRequest> pending = new List<ResourceRequest>();

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.EarlyUpdateHook += FinishPending;
            PlayerLoop.ResetHook += Clear;
        }

        /// <summary>The stand-in's own: the Resources folder (default AppContext.BaseDirectory/Resources).</summary>
        public static string RootPath
        {
            get { return rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { rootPath = value; }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            string clean = Normalize(path);
            string key = clean.ToLowerInvariant() + "|" + type.FullName;
            Object cached;
            if (cache.TryGetValue(key, out cached))
            {
                if (cached != null)
                {
                    return cached;
                }
                cache.Remove(key);
            }
            Object asset = Find(clean, type);
            if (asset != null)
            {
                cache[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest(path, type);
            pending.Add(request);
            return request;
        }

        /// <summary>Nothing to free here; done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity's UnloadUnusedAssets, which unloads assets nothing references, this
            // stub frees nothing: the cache keeps every asset already loaded, so a later Load of
            // the same path and type returns the same object.
            var done = new ResourceRequest(null, typeof(Object));
            done.Finish();
            return done;
        }

        // ---- lookup ----

        private static Object Find(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab == null || type == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(type) as Object;
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                return LoadText(path);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = LoadScriptable(path);
                return asset != null && type.IsInstanceOfType(asset) ? asset : null;
            }
            // Unlike Unity, where loading with the type Object returns whatever asset is at the
            // path (a texture for an image, for example), this stub tries only a prefab, then a
            // ScriptableObject asset, then text, so a media placeholder file gives null here
            // unless asked for by its own type.
            if (type == typeof(Object))
            {
                Object any = LoadPrefab(path);
                if (any == null)
                {
                    any = LoadScriptable(path);
                }
                if (any == null)
                {
                    any = LoadText(path);
                }
                return any;
            }
            string file = FindPlaceholder(path);
            if (file == null)
            {
                return null;
            }
            string assetName = LastSegment(path);
            Object media = null;
            CreateMediaAsset(type, assetName, file, ref media);
            if (media == null && !type.IsAbstract)
            {
                try
                {
                    media = Activator.CreateInstance(type, true) as Object;
                }
                catch (MissingMethodException)
                {
                    Debug.LogWarning("Resources.Load: no way to make a blank " + type.Name + " for " + path);
                }
                if (media != null)
                {
                    media.name = assetName;
                }
            }
            return media;
        }

        /// <summary>A blank Sprite/Texture2D/AudioClip/VideoClip named after the file (ResourcesMedia.cs).</summary>
        static partial void CreateMediaAsset(Type type, string assetName, string file, ref Object result);

        private static GameObject LoadPrefab(string path)
        {
            string file = FindFile(path, PrefabExtension);
            return file != null ? PrefabReader.ReadPrefab(file, LastSegment(path)) : null;
        }

        private static ScriptableObject LoadScriptable(string path)
        {
            string file = FindFile(path, AssetExtension);
            return file != null ? PrefabReader.ReadScriptable(file, LastSegment(path)) : null;
        }

        private static TextAsset LoadText(string path)
        {
            foreach (string extension in TextExtensions)
            {
                string file = FindFile(path, extension);
                if (file != null)
                {
                    return new TextAsset(File.ReadAllBytes(file), LastSegment(path));
                }
            }
            return null;
        }

        /// <summary>A file path.* that is not one of the JSON asset kinds.</summary>
        private static string FindPlaceholder(string path)
        {
            string folder;
            string baseName;
            if (!Split(path, out folder, out baseName))
            {
                return null;
            }
            string found = null;
            foreach (string file in Directory.GetFiles(folder))
            {
                string fileName = Path.GetFileName(file);
                if (fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                int dot = fileName.IndexOf('.');
                string stem = dot >= 0 ? fileName.Substring(0, dot) : fileName;
                if (!string.Equals(stem, baseName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(stem, baseName, StringComparison.Ordinal))
                {
                    return file;
                }
                if (found == null)
                {
                    found = file;
                }
            }
            return found;
        }

        /// <summary>RootPath/path + extension, matching the name case-insensitively where the exact one is absent.</summary>
        private static string FindFile(string path, string extension)
        {
            string exact = Path.Combine(RootPath, path + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            string folder;
            string baseName;
            if (!Split(path, out folder, out baseName))
            {
                return null;
            }
            string wanted = baseName + extension;
            foreach (string file in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileName(file), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        // The folder (found case-insensitively under RootPath) and the last name of a path.
        private static bool Split(string path, out string folder, out string baseName)
        {
            folder = RootPath;
            baseName = null;
            if (!Directory.Exists(folder))
            {
                return false;
            }
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(folder, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (string dir in Directory.GetDirectories(folder))
                    {
                        if (string.Equals(Path.GetFileName(dir), parts[i], StringComparison.OrdinalIgnoreCase))
                        {
                            next = dir;
                            break;
                        }
                    }
                    if (next == null)
                    {
                        return false;
                    }
                }
                folder = next;
            }
            baseName = parts[parts.Length - 1];
            return baseName.Length > 0;
        }

        private static string Normalize(string path)
        {
            string clean = path.Replace('\\', '/').Trim();
            while (clean.StartsWith("/", StringComparison.Ordinal))
            {
                clean = clean.Substring(1);
            }
            while (clean.Contains("//"))
            {
                clean = clean.Replace("//", "/");
            }
            return clean;
        }

        private static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        private static void FinishPending()
        {
            if (pending.Count == 0)
            {
                return;
            }
            var due = new List<ResourceRequest>(pending);
            pending.Clear();
            foreach (ResourceRequest request in due)
            {
                request.Finish();
            }
        }

        private static void Clear()
        {
            cache.Clear();
            pending.Clear();
        }
    }
}
