/*
 * Chooses and runs the way an asset is taken out of an already loaded AssetBundle, based on the
 * requested type. Requests for Component types go to a loader that loads the named prefab
 * GameObject and returns its component of type T. Every other type is loaded directly as T. Both
 * loaders log a missing name but still try to load, and they return null for a null bundle instead
 * of throwing. On the async path they return a ManualAsyncOpt that the bundle's completion
 * callback later marks done and fills with the result.
 */
using UnityEngine;
using System;

namespace PELTARO.Game
{
    class AssetBundleTypeLoaderFactory
    {
        /// <summary>
        /// Neither loader keeps any state, so one shared instance of each serves every call.
        /// </summary>
        static IAssetBundleTypeLoader compLoader = new AssetBundleComponentLoader();
        static IAssetBundleTypeLoader defaultLoader = new AssetBundleDefaultLoader();
        public static IAssetBundleTypeLoader GetLoaderByType(Type _type)
        {
            if(ResourcesLoadRelatedExtentionMethods.Is(_type, typeof(Component)))
            {
                return compLoader;
            }
            return defaultLoader;
        }
    }

    abstract class BaseAssetBundleTypeLoader : IAssetBundleTypeLoader
    {
        public abstract T LoadAsset<T>(string _name, AssetBundle _assetBundle) where T : UnityEngine.Object;
        public abstract AsyncOpt LoadAssetAsync<T>(string _name, AssetBundle _assetBundle, Action<T> _onComplete) where T : UnityEngine.Object;
        /// <summary>
        /// Only logs when the bundle lacks the name; loading still goes ahead and may return null.
        /// A null bundle, whose file failed to load, is skipped; the loaders then give null.
        /// </summary>
        protected void CheckIfAssetExist(AssetBundle _assetBundle, string _assetName)
        {
            if(_assetBundle != null && !_assetBundle.Contains(_assetName))
            {
                Debug.LogError("asset name not valid, assetbundle: " + _assetBundle.name + " name: " + _assetName);
            }
        }
    }
    class AssetBundleComponentLoader : BaseAssetBundleTypeLoader
    {
        public override T LoadAsset<T>(string _name, AssetBundle _assetBundle)
        {
            T result = default;
            CheckIfAssetExist(_assetBundle, _name);
            // A missing prefab and a prefab without a T component both give null; for example, a
            // name that resolves to a texture gives no GameObject, so the result is null.
            GameObject prefab = _assetBundle == null ? null : _assetBundle.LoadAsset<GameObject>(_name);
            if (prefab != null)
            {
                result = prefab.GetComponent<T>();
            }
            return result;
        }

        public override AsyncOpt LoadAssetAsync<T>(string _name, AssetBundle _assetBundle, Action<T> _onComplete)
        {
            ManualAsyncOpt assetAsyncReqeust = new ManualAsyncOpt();

            CheckIfAssetExist(_assetBundle, _name);

            Type _myType = typeof(T);
            // A real request starts only with a non-empty name, a Component type and a loaded
            // bundle; anything else reports default at once.
            if (!String.IsNullOrEmpty(_name) && _myType != null && ResourcesLoadRelatedExtentionMethods.Is(_myType, typeof(Component)) && _assetBundle != null)
            {
                assetAsyncReqeust.IsDone = false;
                assetAsyncReqeust.Asset = null;
                // The callback captures this variable and sets it when the bundle request
                // finishes, which can be after this method has returned.
                T result = default;
                _assetBundle.LoadAssetAsync<GameObject>(_name).completed +=
                delegate (AsyncOperation abAsyncOpt)
                {
                    UnityEngine.Object obj = (abAsyncOpt as AssetBundleRequest).asset;
                    if (obj != null)
                    {
                        if(obj is GameObject) {
                            result = (obj as GameObject).GetComponent<T>();
                        }
                    }
                    assetAsyncReqeust.IsDone = true;
                    assetAsyncReqeust.Asset = result;
                    _onComplete?.Invoke(result);
                };
            }
            else
            {
                // In this branch the callback runs synchronously, before the returned op is marked
                // done.
                _onComplete?.Invoke(default);
                assetAsyncReqeust.IsDone = true;
                assetAsyncReqeust.Asset = null;
            }
            return assetAsyncReqeust;
        }
    }

    class AssetBundleDefaultLoader : BaseAssetBundleTypeLoader
    {
        public override T LoadAsset<T>(string _name, AssetBundle _assetBundle) 
        {
            CheckIfAssetExist(_assetBundle, _name);
            return _assetBundle == null ? null : _assetBundle.LoadAsset<T>(_name);
        }

        public override AsyncOpt LoadAssetAsync<T>(string _name, AssetBundle _assetBundle, Action<T> _onComplete)
        {
            ManualAsyncOpt assetAsyncReqeust = new ManualAsyncOpt();
            CheckIfAssetExist(_assetBundle, _name);

            Type _myType = typeof(T);
            // This mirrors the component check: Component subclasses are turned away here and get
            // default right away.
            if (!String.IsNullOrEmpty(_name) && _myType != null && !_myType.IsSubclassOf(typeof(Component)) && _assetBundle != null)
            {
                _assetBundle.LoadAssetAsync(_name, _myType).completed +=
                delegate (AsyncOperation abAsyncOpt)
                {
                    UnityEngine.Object obj = (abAsyncOpt as AssetBundleRequest).asset;
                    // A failed lookup keeps null; the request already asked for _myType, so a
                    // found asset is cast to T.
                    T result = obj == null ? null : (T)obj;
                    assetAsyncReqeust.IsDone = true;
                    assetAsyncReqeust.Asset = result;
                    _onComplete?.Invoke(result);
                };
            }
            else
            {
                _onComplete?.Invoke(default);
                assetAsyncReqeust.IsDone = true;
                assetAsyncReqeust.Asset = null;
            }
            return assetAsyncReqeust;
        }
    }
}
