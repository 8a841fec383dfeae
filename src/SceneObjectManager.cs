using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneObjectManager : Manager
{
    private DebugLogger logger = new DebugLogger(false, "SceneObjectManager");
    /// <summary>
    /// Values may be destroyed objects; Unity's null check then treats them as null, which IfExist
    /// and Get rely on.
    /// </summary>
    private Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Callback when register a scene object
    /// </summary>
    public event System.Action<GameObject> OnRegister;
    
    /// <summary>
    /// Register an object that Scene contains
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="go"></param>
    public void Register(string _id, GameObject go)
    {
        // Rejects any existing key, even one whose object was destroyed; callers unregister first
        // to replace.
        if (dict.ContainsKey(_id))
        {
            logger.LogError("[SceneController Register] Duplicate Regist. id: "+_id, null, true);
            return;
        }
        
        register(_id, go);
    }
    
    /// <summary>
    /// Register only if no object with that id exists
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="go"></param>
    public void TryRegister(string _id, GameObject go)
    {
        // Unlike Register, a key holding a destroyed object counts as free and is overwritten.
        if (IfExist(_id))
        {
            return;
        }
        
        register(_id, go);
    }

    
    private void register(string _id, GameObject go)
    {
        dict[_id] = go;
        // Fires for both Register and TryRegister, but not when a registration is skipped.
        OnRegister?.Invoke(go);
    }

    /// <summary>
    /// Unregister an SceneObject
    /// </summary>
    /// <param name="_id"></param>
    public void Unregister(string _id)
    {
        if (!dict.ContainsKey(_id))
        {
            logger.LogError("[SceneController Register] Does not contains id. id: "+_id, null, true);
            return;
        }

        dict.Remove(_id);
    }

    /// <summary>
    /// Return if an object with given _id exist
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public bool IfExist(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            return false;
        }
        // Null and empty ids always report false.
        return dict.ContainsKey(_id) && dict[_id] != null;
    }

    /// <summary>
    /// Get by ID
    /// </summary>
    /// <param name="_id"></param>
    /// <returns>find by id. null is not found </returns>
    public GameObject Get(string _id)
    {
        if (!dict.ContainsKey(_id))
        {
            return null;
        }

        var go = dict[_id];
        // Entries for destroyed objects are pruned lazily on lookup.
        if (go == null)
        {
            Unregister(_id);
            return null;
        }
        return go;
    }

    public T Get<T>(string _id) where T : UnityEngine.Component
    {
        if (!dict.ContainsKey(_id))
        {
            return default(T);
        }

        var go = dict[_id];
        if (go == null)
        {
            Unregister(_id);
            return default(T);
        }

        return go.GetComponent<T>();
    }

    /// <summary>
    /// Get all
    /// </summary>
    public List<(string id, GameObject go)> GetAll()
    {
        // Snapshot copy, so callers may register or unregister while iterating it; destroyed
        // objects can appear in it.
        return dict.Select(kvp => (id: kvp.Key, go: kvp.Value)).ToList();
    }
}

/// <summary>
/// Names of scene objects, use for SceneObject
/// </summary>
public static class SceneObjectName
{
    public const string MAIN_CAMERA = "MainCamera";
    public const string UI_CAMERA = "UICamera";
    public const string RIGHT_CAMERA = "右摄像机";
    public const string HUD_STAGE_CURTAIN = "StageCurtain";
}
