/*
 * Resolves asset ids to paths and loads them, synchronously through a supplied LoadAssetFunc or
 * asynchronously through Unity's Resources.LoadAsync. A subclass must call Init first; Init fills
 * the id-to-path table and the list of search directories from the configs. Synchronous lookups
 * try the mapped path first, then each directory joined with the id. Each candidate is tried under
 * the edition, base edition and bare prefixes, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace PELTARO.Game
{
    public class SimpleResourcesLoader : IResourcesLoader
    {
        /// <summary>
        /// Tried second by the synchronous loader, and the only prefix LoadAsync uses.
        /// </summary>
        protected string baseEditionName = "";
        /// <summary>
        /// The prefix the synchronous loader tries first.
        /// </summary>
        protected string editionName = "";

        private LoadAssetFunc loadAssetFunc;

        /// <summary>
        /// Maps an asset id to a relative path; hand-written entries take precedence over generated
        /// ones.
        /// </summary>
        private Dictionary<string, string> idPathDict = new Dictionary<string, string>();
        /// <summary>
        /// Directories searched by joining each one with the id; the list stays empty until Init
        /// runs.
        /// </summary>
        private List<string> pathList = new List<string>();

        /// <summary>
        /// Must run before any load, or loadAssetFunc is unset. A duplicate id inside
        /// _config.pairList makes Dictionary.Add throw. Generated pairs only fill ids not already
        /// present, so an id found in both configs keeps the _config path.
        /// </summary>
        protected void Init(ResourcesManagerConfig _common, ResourcesLoadConfig _config,
            ResourcesLoadGeneratedConfig _genConfig, LoadAssetFunc _func)
        {
            baseEditionName = _common.baseEditionName;
            editionName = _common.editionName;

            // 加载ResourcesLoad
            foreach (ResourcesLoadIDPathPair pair in _config.pairList)
            {
                idPathDict.Add(pair.id, pair.path);
            }
            // 加载自动生成的配置
            foreach (ResourcesLoadIDPathPair pair in _genConfig.pairList)
            {
                if (!idPathDict.ContainsKey(pair.id))
                {
                    idPathDict.Add(pair.id, pair.path);
                }
            }

            // Keeps the generated list object itself rather than a copy of its entries.
            pathList = _genConfig.pathList;

            loadAssetFunc = _func;
        }

        #region Sync

        /// <summary>
        /// Returns null when every candidate fails. A mapped id that fails to load still falls
        /// through to the directory search. For example, "Btn" with pathList ["UI", "Common"] tries
        /// UI joined with Btn, then Common joined with Btn.
        /// </summary>
        public T Load<T>(string _id) where T : UnityEngine.Object
        {
            T res = null;
            if (idPathDict.ContainsKey(_id))
            {
                res = load<T>(idPathDict[_id]);
                if (res != null)
                {
                    return res;
                }
            }

            for (int i = 0; i < pathList.Count; i++)
            {
                res = load<T>(Path.Combine(pathList[i], _id));
                if (res != null)
                {
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// For example, editionName "v2", baseEditionName "base" and path "UI/Btn" try v2/UI/Btn,
        /// then base/UI/Btn, then UI/Btn, and the first non-null result wins.
        /// </summary>
        private T load<T>(string _path) where T : UnityEngine.Object
        {
            T result = loadAssetFunc.Load<T>(Path.Combine(editionName, _path));
            if (result == null)
            {
                result = loadAssetFunc.Load<T>(Path.Combine(baseEditionName, _path));
            }

            if (result == null)
            {
                result = loadAssetFunc.Load<T>(_path);
            }

            return result;
        }

        #endregion


        /// <summary>
        /// Returns the ManualAsyncOpt at once. Unlike Load, it bypasses loadAssetFunc and
        /// editionName and prefixes only baseEditionName.
        /// </summary>
        public AsyncOpt LoadAsync<T>(string _id, Action<string, T> _onAssetLoaded, Action<string> _onAssetLoadFailed) where T : Object
        {
            ManualAsyncOpt customBundleRequest = new ManualAsyncOpt();
            Object result = null;
            AsyncOperationConcurrent concurrent = new AsyncOperationConcurrent();

            ResourceRequest r = null;
            if (idPathDict.ContainsKey(_id))
            {
                r = ResourceLoadAsync<T>(idPathDict[_id]);
            }

            if (r == null)
            {
                for (int i = 0; i < pathList.Count; i++)
                {
                    r = ResourceLoadAsync<T>(Path.Combine(pathList[i], _id));
                    if (r != null)
                    {
                        break;
                    }
                }
            }

            // A request that completes with a null asset still calls the success callback with null,
            // then the failure callback; one that loads its asset calls the success callback alone.
            if (r != null)
            {
                concurrent.Add(r);
                Action onAssetLoadFailed = FailToLoadResourcesAndReturnNull_FuncGen(_id, customBundleRequest, _onAssetLoadFailed);
                r.completed += OnAsyncOperationComplete_FuncGen(_id, customBundleRequest, result, _onAssetLoaded,
                    concurrent, () => { if (r.asset == null) onAssetLoadFailed(); });
            }
            else
            {
                // With no request, the failure callback runs synchronously, so it fires and IsDone
                // is already true before LoadAsync returns.
                FailToLoadResourcesAndReturnNull_FuncGen(_id, customBundleRequest, _onAssetLoadFailed)();
            }

            return customBundleRequest;
        }

        private ResourceRequest ResourceLoadAsync<T>(string _path) where T : Object
        {
            return Resources.LoadAsync<T>(Path.Combine(baseEditionName, _path));
        }

        /// <summary>
        /// The callback sets IsDone before invoking the loaded callback, then runs
        /// _afterConcurrentIsDone once IsDone is true.
        /// </summary>
        protected Action<AsyncOperation> OnAsyncOperationComplete_FuncGen<T>(string _id, ManualAsyncOpt _customBundleRequest,
            UnityEngine.Object _result, Action<string, T> _onAssetLoaded, AsyncOperationConcurrent _concurrent = null,
            Action _afterConcurrentIsDone = null) where T : UnityEngine.Object
        {
            void OnCompletedFunc(AsyncOperation asyncOperation)
            {
                // The handler must be attached only to a ResourceRequest, because the as-cast
                // yields null for any other operation.
                _result = (asyncOperation as ResourceRequest).asset;
                _customBundleRequest.IsDone = true;
                // An asset that is not of type T reaches the callback as null through the as-cast.
                _onAssetLoaded?.Invoke(_id, _result as T);
                if (_concurrent != null)
                {
                    if (_concurrent.IsDone)
                    {
                        _afterConcurrentIsDone?.Invoke();
                    }
                }
            }

            return OnCompletedFunc;
        }

        /// <summary>
        /// IsDone is set before the callback, so the callback already sees the request as finished.
        /// </summary>
        protected Action FailToLoadResourcesAndReturnNull_FuncGen(string _id, ManualAsyncOpt _customBundleRequest, Action<string> _assetLoadFailed)
        {
            return delegate
            {
                _customBundleRequest.IsDone = true;
                _assetLoadFailed?.Invoke(_id);
            };
        }

        /// <summary>
        /// Runs a full synchronous Load for any Object type, so it costs as much as a real load and
        /// follows the same lookup order.
        /// </summary>
        public bool IfAssetExist(string _name)
        {
            return Load<UnityEngine.Object>(_name) != null;
        }
    }
}
