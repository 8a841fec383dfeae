/*
 * Keeps per-name lists of inactive GameObjects, built from a configured list of pool settings, so
 * objects can be handed out and taken back instead of being recreated. Init reads the settings,
 * fills two dictionaries keyed by prefabName, and in play mode starts a coroutine that pre-creates
 * amountToBuffer copies of each entry. GetObjectForType reuses the first inactive pooled object or
 * creates a new one through goFactory. PoolObject runs IObjectPooled hooks, deactivates the
 * object, parents it under this object and appends it to its list. Init must run before the other
 * calls, and an object can only be returned if its name equals a configured prefabName.
 */
using System.Collections;
using System.Collections.Generic;
using PELTARO.Game;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

/// <summary>
/// One configuration entry; prefab is excluded from JSON and is filled at runtime by LoadPrefab,
/// which caches it on this shared instance.
/// </summary>
[System.Serializable]
public class PoolSetting
{
    [JsonIgnore]
    public GameObject prefab;
    public string prefabName;
    /// <summary>
    /// Number of copies created at start; zero or less creates none and skips the preload check.
    /// </summary>
    public int amountToBuffer;
}

/// <summary>
/// 对象池模块（可视化配置池对象的预加载数量以及加载路径）
/// </summary>
public class ObjectPool : MonoBehaviour, IInit
{
    /// <summary>
    /// Keyed by prefabName; entries with a null or empty name are left out, and a later entry with
    /// the same name replaces an earlier one.
    /// </summary>
    private Dictionary<string, PoolSetting> objectSettingsDict = new Dictionary<string, PoolSetting>();
    private Dictionary<string, PoolCell> _poolObjects = new Dictionary<string, PoolCell>();
    /// <summary>
    /// A single instance reused for every yield in the start-up coroutine.
    /// </summary>
    private WaitForEndOfFrame wfeof = new WaitForEndOfFrame();

    protected GameObject containerObject;
    /// <summary>
    /// Created empty in Init and only read by PrintCountMap.
    /// </summary>
    private Hashtable countMap;
    /// <summary>
    /// Scratch buffer shared by PoolObject calls; it is cleared at the start of each call.
    /// </summary>
    private List<IObjectPooled> objectPooledList = new List<IObjectPooled>();

    private bool inited = false;

    /// <summary>
    /// 加载对象池使用回调
    /// </summary>
    public event System.Action<GameObject> OnUse;

    public class PoolCell
    {
        public string type;
        public List<GameObject> pool = new List<GameObject>();
    }

    [Inject]
    private IResourcesManager resMgr;
    [Inject]
    private GameConfigMgr gameConfigMgr;
    [Inject]
    private GOFactory goFactory;

    public void Init()
    {
        // In play mode only the first call does work; outside play mode every call rebuilds the
        // dictionaries, replacing each PoolCell with an empty one.
        if (inited && Application.isPlaying)
        {
            return;
        }
        inited = true;
        gameObject.name = "ObjectPool";
        containerObject = gameObject;

        var poolSettings = gameConfigMgr.GetConfig<List<PoolSetting>>(GameConfigNameGeneral.OBJECT_POOL);
        countMap = new Hashtable();
        foreach (var item in poolSettings)
        {
            if (!string.IsNullOrEmpty(item.prefabName))
            {
                objectSettingsDict[item.prefabName] = item;
                PoolCell cell = new PoolCell();
                cell.type = item.prefabName;
                _poolObjects[item.prefabName] = cell;
            }
        }

        if (UnityEngine.Application.isPlaying)
        {
            // Pre-creation runs only in play mode, because coroutines and pooling are skipped in
            // the editor path.
            StartCoroutine(InstantiateGOAtStart());
        }
    }

    IEnumerator InstantiateGOAtStart()
    {
        foreach (var item in objectSettingsDict)
        {
            var objectSettings = item.Value;
            var bufferAmount = objectSettings.amountToBuffer;
            if (bufferAmount > 0)
            {
                // With forceLoad false, the prefab is loaded only if the resource manager reports
                // it preloaded; otherwise it stays null and the next check skips the entry.
                LoadPrefab(objectSettings, false);
            }
            if (objectSettings.prefab == null)
            {
                continue;
            }
            for (int i = 0; i < bufferAmount; i++)
            {
                // Yields before each copy, so an amountToBuffer of 3 spreads creation over three
                // frame ends.
                yield return wfeof; // Give created game objects time to initialize themselves
                // Goes through goFactory by prefabName, not through the cached prefab reference.
                GameObject obj = Instantiate(objectSettings, containerObject.transform);
                PoolObject(obj);
            }
        }
    }

    GameObject Instantiate(PoolSetting poolSetting, Transform _transform)
    {
        return goFactory.Create(poolSetting.prefabName, _transform);
    }

    /// <summary>
    /// 根据类型获取对象池里的对象
    /// </summary>
    public GameObject GetObjectForType(string objectType,
                                       Transform parent = null,
                                       bool onlyPooled = false)
    {
        // 根据传进来的 _type = "Bullet" 可以在 pool 里面找到所有 Bullet 类型的 prefab.
        objectSettingsDict.TryGetValue(objectType, out PoolSetting settings);
        // This forces the prefab to load and returns null for unconfigured names, so settings is
        // non-null in the steps below.
        GameObject prefab = GetPrefabForType(objectType);
        if (prefab == null)
        {
            return null;
        }
        
        // Outside play mode each call creates a fresh object, bypassing the pool, activation and
        // OnUse.
        if (!UnityEngine.Application.isPlaying)
        {
            return Instantiate(settings, parent);
        }

        if (!_poolObjects.ContainsKey(objectType))
        {
            UnityEngine.Debug.LogError($"not configured for type : {objectType}");
            return null;
        }
        List<GameObject> poolCell = _poolObjects[objectType].pool;

        for (int i = 0; i < poolCell.Count; i++)
        {
            GameObject obj = poolCell[i];

            // Takes the first inactive entry. Entries that were re-activated elsewhere are skipped
            // and stay in the list.
            if (!obj.activeSelf)
            {
                // Removing at i is safe here because the method returns straight after.
                poolCell.RemoveAt(i);
                obj.transform.SetParent(parent);
                // Scale and rotation are reset to the prefab's values; position is left as it was.
                obj.transform.localScale = prefab.transform.localScale;
                obj.transform.localRotation = prefab.transform.localRotation;

                obj.SetActive(true);

                OnUse?.Invoke(obj);

                return obj;
            }
        }

        // With no inactive entry, a new object is created; it joins the list only when later
        // passed to PoolObject.
        var newObj = Instantiate(settings, parent);

        newObj.SetActive(true);

        OnUse?.Invoke(newObj);

        return newObj;
    }

    public GameObject GetPrefabForType(string objectType)
    {
        if (!objectSettingsDict.ContainsKey(objectType))
        {
            UnityEngine.Debug.LogError($"not configured for type : {objectType}");
            return null;
        }

        PoolSetting settings = objectSettingsDict[objectType];
        LoadPrefab(settings, true);

        return settings.prefab;
    }

    /// <summary>
    /// 对象放回对象池
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        // The object's name is the lookup key, so an object renamed after creation cannot be
        // returned.
        if (!objectSettingsDict.ContainsKey(obj.name))
        {
            UnityEngine.Debug.LogError($"Not configured for type: {obj.name}");
            return;
        }

        PoolSetting settings = objectSettingsDict[obj.name];

        // Default behaviour
        objectPooledList.Clear();
        obj.GetComponentsInChildren<IObjectPooled>(objectPooledList);

        // Hooks run before the object is deactivated and reparented.
        for (int i = objectPooledList.Count - 1; i > -1; i--)
        {
            objectPooledList[i].OnObjectPooled();
        }

        obj.SetActive(false);

        if (obj.transform.parent != containerObject.transform)
        {
            obj.transform.SetParent(containerObject.transform);
        }

        if (!_poolObjects.ContainsKey(obj.name))
        {
            UnityEngine.Debug.LogError($"Not configured in settings type: {obj.name}");
            return;
        }
        // There is no duplicate check, so pooling the same object twice adds two entries.
        _poolObjects[obj.name].pool.Add(obj);
    }

    /// <summary>
    /// 打印 countMap
    /// </summary>
    void PrintCountMap()
    {
        foreach (DictionaryEntry pair in countMap)
        {
            UnityEngine.Debug.Log("key: " + pair.Key + " value: " + pair.Value);
        }
    }

    /// <summary>
    /// 从对象池拿出不同的物体
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="_compList">泛型T的列表</param>
    /// <param name="_targetIndex">列表的目标索引</param>
    /// <param name="_prefabName">prefab名字</param>
    /// <param name="parent">产生出来的父节点</param>
    /// <returns>不同类型的物体</returns>
    public T GetComponentOrAddToListIfNotEnough<T>(List<T> _compList, int _targetIndex, string _prefabName, Transform parent = null) where T : Component
    {
        T _t;
        // Example: with Count 2 and _targetIndex 4, three objects are fetched for indices 2, 3 and
        // 4, and the component at index 4 is returned.
        if (_targetIndex < _compList.Count)
        {
            _t = _compList[_targetIndex];
        }
        else
        {
            var go = GetObjectForType(_prefabName, parent);
            if (go == null)
            {
                Debug.LogError($"[ObjectPool GetComponentOrAddToListIfNotEnough] go is null, prefab not loaded, prefabName: {_prefabName}");
                return null;
            }
            var targetCount = _compList.Count;
            do
            {
                // GetComponent may return null when the prefab lacks T, and that null is still
                // added to the list.
                _t = go.GetComponent<T>();
                _compList.Add(_t);
                targetCount++;
                if (targetCount <= _targetIndex)
                {
                    go = GetObjectForType(_prefabName, parent);
                }
            } while (targetCount <= _targetIndex);
        }
        return _t;
    }

    /// <summary>
    /// 从对象池拿出不同的物体
    /// </summary>
    /// <param name="_goList">物体列表</param>
    /// <param name="_targetIndex">列表的目标索引</param>
    /// <param name="_prefabName">prefab名字</param>
    /// <returns>不同类型的物体</returns>
    public GameObject GetGameObjectOrAddToListIfNotEnough(List<GameObject> _goList, int _targetIndex, string _prefabName, Transform parent)
    {
        GameObject _go;
        if (_targetIndex < _goList.Count)
        {
            _go = _goList[_targetIndex];
        }
        else
        {
            // Unlike the generic version, a null from GetObjectForType is added to the list as is.
            // With Count 0 and _targetIndex 0, one object is added.
            var targetCount = _goList.Count;
            do
            {
                _go = GetObjectForType(_prefabName, parent);
                _goList.Add(_go);

                targetCount++;
            } while (targetCount <= _targetIndex);
        }
        return _go;
    }

    /// <summary>
    /// 将对象池物体放回对象池并从列表中移除
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="_compList">泛型T的列表</param>
    /// <param name="_removeAfter">从哪个索引开始删除</param>
    public void PoolComponentAndRemoveFromList<T>(List<T> _compList, int _removeAfter) where T : Component
    {
        // Pools from the end down to _removeAfter inclusive; with Count 5 and _removeAfter 2,
        // indices 4, 3 and 2 are returned and 0 and 1 are kept.
        for (var i = _compList.Count - 1; i >= _removeAfter; i--)
        {
            PoolObject(_compList[i].gameObject);
            _compList.RemoveAt(i);
        }
    }

    /// <summary>
    /// 将对象池物体放回对象池并从列表中移除
    /// </summary>
    /// <param name="_goList">物体列表</param>
    /// <param name="_removeAfter">从哪个索引开始删除</param>
    public void PoolGameObjectAndRemoveFromList(List<GameObject> _goList, int _removeAfter)
    {
        for (var i = _goList.Count - 1; i >= _removeAfter; i--)
        {
            // Same backward walk as the component version, so removals never shift the indices
            // still to be visited.
            PoolObject(_goList[i].gameObject);
            _goList.RemoveAt(i);
        }
    }

    void LoadPrefab(PoolSetting poolSetting, bool forceLoad)
    {
        // Once a prefab is cached on the setting, it is never loaded again; forceLoad true loads
        // it even if the asset was not preloaded.
        if (poolSetting.prefab == null)
        {
            if (forceLoad || resMgr.IfAssetPreloaded(poolSetting.prefabName))
            {
                poolSetting.prefab = resMgr.Load<GameObject>(poolSetting.prefabName);
            }
        }
    }
}

/// <summary>
/// Implemented by components that need resetting when their object is returned to the pool.
/// </summary>
public interface IObjectPooled
{
    void OnObjectPooled();
}
