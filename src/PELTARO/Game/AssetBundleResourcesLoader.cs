using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = System.Object;


namespace PELTARO.Game
{
    public class AssetBundleResourcesLoader : IResourcesLoader, IResourcesGroupHandler, IScenePathGetter, IResDownloader
    {
        private ResourcesLoadResourcesLoader resloader = new ResourcesLoadResourcesLoader();

        private Dictionary<string, AssetBundle> abDict = new Dictionary<string, AssetBundle>();

        private Dictionary<string, HashSet<string>> abRuntimeDependBy = new Dictionary<string, HashSet<string>>();

        private DebugLogger logger = new DebugLogger(isOn: false);

        private AssetBundleInfoDict abInfoDict;
        private AssetBundleLoadedDict abLoadedDict;
        private ABToAssetDict abAssetIdInfoDict;

        private ResourcesCache resCache = new ResourcesCache();

        Dictionary<string, List<string>> abStaticDependencyDict =
            new Dictionary<string, List<string>>();
        public void Init(AssetBundleResourcesLoaderConfigData _configData, AssetBundleInfoDict _abInfoDict,
            ABToAssetDict _abAssetIdInfoDict,
            List<DynamicToStaticDependencyStruct> dynamicToStaticDependencyStruct,
            ResourcesManagerConfig _common,
            ResourcesLoadConfig _resLoadConfig,
            ResourcesLoadGeneratedConfig _resLoadGenConfig)
        {
#if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.BeginSample("AssetBundleResLoader Init");
#endif
            if (_configData == null) { return; }
            foreach (DynamicToStaticDependencyStruct dyToStDepStruct in dynamicToStaticDependencyStruct)
            {
                abStaticDependencyDict.Add(dyToStDepStruct.abName, dyToStDepStruct.staticRefAbNameList);
            }
            abInfoDict = _abInfoDict;
            abDict.Clear();
            abLoadedDict = new AssetBundleLoadedDict();
            abLoadedDict.Init(abInfoDict);

            resloader.Init(_common, _resLoadConfig, _resLoadGenConfig);

            abAssetIdInfoDict = _abAssetIdInfoDict;
#if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.EndSample();
#endif
        }

        public Dictionary<string, AssetBundle> ABDict { get { return abDict; }}

        public AssetBundle LoadAssetBundle(string _bundleName, bool needLogError = true)
        {
            if(string.IsNullOrEmpty(_bundleName))
            {
                return null;
            }
            if (abDict.ContainsKey(_bundleName))
            {
                return abDict[_bundleName];
            }

            if (Boot.NeedDescrypt)
            {
                AssetBundle.SetAssetBundleDecryptKey(Boot.Building);
            }
            AssetBundle result = AssetBundle.LoadFromFile(
            Path.Combine(Application.streamingAssetsPath, _bundleName));
            
            if (Boot.NeedDescrypt)
            {
                AssetBundle.SetAssetBundleDecryptKey("");
            }
            
            logger.Log("[AssetBundleResLoader] AssetBundle: " + _bundleName + " loaded");
            abDict.Add(_bundleName, result);

            foreach (string dependBundleName in abStaticDependencyDict[_bundleName])
            {
                if(!abRuntimeDependBy.ContainsKey(dependBundleName))
                {
                    abRuntimeDependBy.Add(dependBundleName, new HashSet<string>());
                }
                abRuntimeDependBy[dependBundleName].Add(_bundleName);
                logger.Log($"load bundle {_bundleName} dep: {dependBundleName}");
                LoadAssetBundle(dependBundleName, false);
            }
            return result;
        }

        bool GetIfSyncPreload(Object[] parameters)
        {
            if(parameters == null)
            {
                return false;
            }
            foreach (Object param in parameters)
            {
                if(param is string && ((string)param).StartsWith("syncPreload"))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IfAssetExist(string _name)
        {
            return !string.IsNullOrEmpty(abInfoDict.GetAssetBundleName(_name));
        }

        bool NotValidAssetBundle(string bundleName)
        {
            return bundleName == "audio/notsorted";
        }

        public T Load<T>(string _name) where T : UnityEngine.Object
        {
#if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.BeginSample("use assetbundle");
#endif
            T result = resCache.Load<T>(_name);
            if(result != null)
            {
                return result;
            }


            string assetBundleName = abInfoDict.GetAssetBundleName(_name);

            if(NotValidAssetBundle(assetBundleName))
            {
                Debug.LogError($"Loading notsorted Audio, Please Check _name:{_name}, _type:{typeof(T)}");
            }

            logger.Log($"[LoadByType] assetBundleName: {assetBundleName}");

            bool containsAssetBundle = !string.IsNullOrEmpty(assetBundleName);

            Type type = typeof(T);

            if (containsAssetBundle)
            {
                AssetBundle assetBundle = LoadAssetBundle(assetBundleName);

                result = AssetBundleTypeLoaderFactory.GetLoaderByType(typeof(T)).LoadAsset<T>(_name, assetBundle);
                
                if (result != null)
                {
                    abLoadedDict.AssetLoaded(_name);
                    logger.Log($"[ABRL resources loaded]");
                }
                else
                {
                    Debug.LogWarning($"[ABRL resources null]");
                }
            }

            resCache.AfterLoaded(_name, result);

            if (result == null)
            {
                logger.Log($"[ABRL result == null], _name: {_name}, _type: {type}");
                result = resloader.Load<T>(_name);
                if(containsAssetBundle && result != null)
                {
                    Debug.LogError($"[AssetBundleResourcesLoader LoadAsset] assetbundleconfig contains asset info but still load in resources. type: {type}, name: {_name}");
                }
                else if(containsAssetBundle)
                {
                    Debug.LogError($"[abconfigExist] assetbundle exist but res not loaded. name: {_name} type: {type}, assetBundleName: {assetBundleName}");
                } else {
                    Debug.LogError($"[abconfig not Exist] file not exist. name: {_name} type: {type}");
                }
            }
#if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.EndSample();
#endif
            return result;
        }

        public AsyncOpt LoadAsync<T>(string _name, Action<string, T> _onAssetLoaded, Action<string> _onAssetLoadFailed)
            where T : UnityEngine.Object
        {
            UnityEngine.Object res = resCache.Load<T>(_name);
            if (res != null)
            {
                return new ManualAsyncOpt() { IsDone = true, Asset = res};
            }
            Type _type = typeof(T);
            string _assetBundleName = abInfoDict.GetAssetBundleName(_name);

            if(NotValidAssetBundle(_assetBundleName))
            {
                Debug.LogError($"Loading notsorted Audio, Please Check _name:{_name}, _type:{_type}");
            }

            if (!string.IsNullOrEmpty(_assetBundleName))
            {
                AssetBundle assetBundle = LoadAssetBundle(_assetBundleName, false);
                return AssetBundleTypeLoaderFactory.GetLoaderByType(_type).LoadAssetAsync<T>(_name, assetBundle, (result) =>
                {
                    if (result != null)
                    {
                        resCache.AfterLoaded(_name, result);
                        _onAssetLoaded?.Invoke(_name, result);
                        abLoadedDict.AssetLoaded(_name);
                    } else {
                        Debug.LogError($"[AssetBundleResourcesLoader LoadAssetAsyncByType] assetbundleconfig contains asset info but still load in resources. type: {_type}, name: {_name}");
                        _onAssetLoadFailed?.Invoke(_name);
                    }
                });
            }
            else
            {
                return new ManualAsyncOpt() {IsDone = true, Asset = resloader.Load<T>(_name) };
            }
        }
        void UnloadUnusedAssetBundle(string abName, bool ignoreInUse = false)
        {
            if(string.IsNullOrEmpty(abName))
            {
                return;
            }
            if (abDict.ContainsKey(abName) && !abLoadedDict.CheckIfAssetBundleNameLoaded(abName) && !abRuntimeDependBy.ContainsKey(abName)
                || abRuntimeDependBy.ContainsKey(abName) && (ignoreInUse || abRuntimeDependBy[abName].Count == 0))
            {
                AssetBundle assetBundle = abDict[abName];
                logger.Log($"[ABRL UnloadAB] ab unloaded. abName: {abName}");
                assetBundle.Unload(true);
                abDict.Remove(abName);
                if (abRuntimeDependBy.ContainsKey(abName))
                {
                    abRuntimeDependBy.Remove(abName);
                }
                foreach (string dependABName in abStaticDependencyDict[abName])
                {
                    if(abRuntimeDependBy.ContainsKey(dependABName))
                    {
                        HashSet<string> dependencyHashSet = abRuntimeDependBy[dependABName];
                        if (!dependencyHashSet.Contains(abName))
                        {
                            Debug.LogError("dependencyHashSet doesnot contains abName: " + abName);
                        }
                        else
                        {
                            dependencyHashSet.Remove(abName);
                            if (dependencyHashSet.Count == 0)
                            {
                                UnloadUnusedAssetBundle(dependABName, false);
                            }
                        }
                    }
                }
            }
        }

        public string GetInfo()
        {
            var nonEmptyDeps = abRuntimeDependBy.Where(kv => kv.Value.Count > 0);

            IEnumerable<string> depRefInfos =
            from kv in
                nonEmptyDeps
                .Where(kv => kv.Value.Count > 1)
            select string.Format("\t {0}: {1}", kv.Key, kv.Value.Count());


            return $"{GetType()} \n" +
                resCache.GetInfo() + " \n" +
                $"LoadedAB({abDict.Count()}) \n\n" +
                $"abRuntimeDepRefs({nonEmptyDeps.Count()}): \n {string.Join("\n", depRefInfos)}";
        }


        public void LoadAndUnloadGroup(ICollection<string> loadGroupList, ICollection<string> unloadGroupList, bool ignoreInUse = false, params Object[] parameters)
        {
            (ICollection<string> loadAbNameList, ICollection<string> unloadAbNameList) = ResGroupToAssetBundle(loadGroupList, unloadGroupList);
            if(loadAbNameList != null)
            {
                PreloadABList(loadAbNameList);
            }
            if(unloadAbNameList != null)
            {
                UnloadABList(unloadAbNameList, ignoreInUse);
            }

        }

        public IEnumerator LoadAndUnloadGroupAsync(ICollection<string> loadGroupList, ICollection<string> unloadGroupList, bool ignoreInUse = false, params Object[] parameters)
        {
            (ICollection<string> loadAbNameList, ICollection<string> unloadAbNameList) = ResGroupToAssetBundle(loadGroupList, unloadGroupList);
            if (loadAbNameList != null)
            {
                yield return PreloadABListAsync(loadAbNameList, parameters);
            }
            yield return new WaitForSeconds(2f);
            if (unloadAbNameList != null)
            {
                UnloadABList(unloadAbNameList, ignoreInUse);
            }
        }
        (ICollection<string>, ICollection<string>) ResGroupToAssetBundle(ICollection<string> loadGroupList, ICollection<string> unloadGroupList)
        {
            return (loadGroupList, unloadGroupList);
        }

        public void PreloadABList(ICollection<string> abNameList)
        {
            GC.Collect();
            // preload asset bundle first and then asset, avoid read io misses
            foreach (string abName in abNameList)
            {
                LoadAssetBundle(abName, false);
            }

            foreach (string abName in abNameList)
            {
                PreloadAllAssets(abName, "syncPreload");
            }
        }

        public IEnumerator PreloadABListAsync(ICollection<string> abNameList, params Object[] parameters)
        {
            GC.Collect();
            float preloadABStartTime = Time.time;
            // preload asset bundle first and then asset, avoid read io misses
            foreach (string abName in abNameList)
            {
                LoadAssetBundle(abName, false);
            }
            logger.Log($"[AssetBundleLoader PreloadABListAsync] Load AssetBundle TIme: {Time.time - preloadABStartTime}");
            foreach (string abName in abNameList)
            {
                yield return PreloadAllAssetsAsync(abName, parameters);
            }
        }

        IEnumerator PreloadAllAssetsAsync(string _abName, params Object[] parameters)
        {
            yield break;
        }
        void PreloadAllAssets(string _abName, params Object[] parameters)
        {
        }

        public void UnloadABList(ICollection<string> abNameList, bool ignoreInUse)
        {
            foreach (string abName in abNameList)
            {
                Unload(abName, ignoreInUse);
            }
            GC.Collect();
        }

        public void Unload(string _abName, bool ignoreInUse)
        {
        }

        public string GetScenePath(string sceneStr)
        {
            return null;
        }
    }
}
