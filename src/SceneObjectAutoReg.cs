/*
 * Registers its GameObject in the SceneObjectManager under a chosen id, or under its own name when
 * the id is empty, and removes that entry on destroy only if it still owns it.
 */
using UnityEngine;
using Zenject;

public class SceneObjectAutoReg : MonoBehaviour
{
    public string id;
    
    /// <summary>
    /// Filled by Zenject field injection. It stays null when the component was not created or
    /// injected through a container, a case Register logs.
    /// </summary>
    [Inject]
    private SceneObjectManager sceneObjMgr;

    private void Start()
    {
        if (string.IsNullOrEmpty(id))
        {
            id = this.name;
        }
        
        Register(id, false);
    }

    public void Register(string _id, bool _replace)
    {
        if (string.IsNullOrEmpty(_id))
        {
            return;
        }

        if (sceneObjMgr == null)
        {
            Debug.LogError("Critical Error: No SceneObjectManager");
            return;
        }
        // Stored before the existence check, so OnDestroy later tests ownership of this key even
        // when registration was skipped.
        this.id = _id;
        if (sceneObjMgr.IfExist(id))
        {
            if (!_replace)
            {
                return;
            }
            sceneObjMgr.Unregister(id);
        }
        sceneObjMgr.TryRegister(_id, this.gameObject);
    }

    /// <summary>
    /// Unregisters by id only while this object owns that id; another object's entry is kept.
    /// </summary>
    private void OnDestroy()
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        if (sceneObjMgr == null || sceneObjMgr.Get(id) != gameObject)
        {
            return;
        }
        sceneObjMgr.Unregister(id);
    }

    
}

public static class SceneObjectExtensions
{
    public static void AddSceneObjectComp(this GameObject go, string _id)
    {
        var com = go.GetComponent<SceneObjectAutoReg>();
        if (com == null)
        {
            // Creating the component through the project container fills its injected field.
            // Register with replace then runs before Start, and Start's later Register(id, false)
            // finds the id already taken and returns.
            com = ProjectContext.Instance.Container.InstantiateComponent<SceneObjectAutoReg>(go);
        }
        com.Register(_id, true);
    }
}
