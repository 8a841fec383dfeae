// Stand-in for Unity's AssetBundle and AssetBundleRequest: no bundle format is read; a bundle file that exists opens as an
// empty bundle (holding only what the stand-in's own AddAsset puts in), a missing one gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundleRequest> Pending = new List<AssetBundleRequest>();
        private static readonly List<AssetBundle> Loaded = new List<AssetBundle>();
        private static bool hooked;

        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle()
        {
        }

        // The China editions' decryption key: nothing is encrypted here, so it is a no-op.
        public static void SetAssetBundleDecryptKey(string password)
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle();
            bundle.name = Path.GetFileName(path);
            Loaded.Add(bundle);
            return bundle;
        }

        // Stand-in's own: puts an asset into the bundle under a name (tests and the host fill bundles this way).
        public void AddAsset(string assetName, Object asset)
        {
            assets[assetName] = asset;
        }

        public bool Contains(string name)
        {
            return name != null && assets.ContainsKey(name);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null || !assets.TryGetValue(name, out Object asset) || asset == null)
            {
                return null;
            }
            if (type != null && !type.IsInstanceOfType(asset))
            {
                return null;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        // Completes during the next frame's update, like a request that takes one frame.
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            EnsureHooked();
            var request = new AssetBundleRequest();
            request.result = LoadAsset(name, type);
            Pending.Add(request);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                assets.Clear();
            }
            Loaded.Remove(this);
            Destroy(this);
        }

        private static void EnsureHooked()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            PlayerLoop.UpdateHook += CompletePending;
            PlayerLoop.ResetHook += () =>
            {
                Pending.Clear();
                Loaded.Clear();
            };
        }

        private static void CompletePending()
        {
            if (Pending.Count == 0)
            {
                return;
            }
            var done = Pending.ToArray();
            Pending.Clear();
            foreach (AssetBundleRequest request in done)
            {
                request.Complete();
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object result;

        public Object asset
        {
            get { return isDone ? result : null; }
        }
    }
}
