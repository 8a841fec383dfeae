/*
 * Gets scene objects by id, creating them from resources on demand and keeping them in the
 * SceneObjectManager registry, so repeated requests for one id return the same live object.
 * Lookups and removals by instance treat the GameObject's name as its id. Init must be injected
 * before any other call, because every method reaches the registry and creation also goes through
 * the resource manager and factory.
 */
using PELTARO.Game;
using UnityEngine;
using Zenject;

/// <summary>
/// Instance from resources
/// </summary>
public class SceneInstanceManager : Manager
{
    private DebugLogger logger = new DebugLogger(false, "SceneInstance");

    private IResourcesManager resMgr;
    private GOFactory factory;
    private SceneObjectManager sceneObjMgr;

    /// <summary>
    /// Zenject calls this method when it injects the manager, and all three references stay null
    /// until then.
    /// </summary>
    [Inject]
    public void Init(IResourcesManager _resMgr, GOFactory _factory, SceneObjectManager _som)
    {
        this.resMgr = _resMgr;
        this.factory = _factory;
        this.sceneObjMgr = _som;
    }

    /// <summary>
    /// Returns the registered live object if there is one. Otherwise it creates the object under
    /// the optional parent and registers it. It logs and returns null when no asset exists for the
    /// id.
    /// </summary>
    public GameObject Get(string _id, Transform _parentTransform = null)
    {
        if (sceneObjMgr.IfExist(_id))
        {
            return sceneObjMgr.Get(_id);
        }

        if (!resMgr.IfAssetExist(_id))
        {
            logger.LogError($"Cannot find resources. _id: {_id}", "Get", true);
            return null;
        }
        
        var go = factory.Create(_id, _parentTransform);
        // A key can outlive its destroyed object. IfExist is then false, but Register would still
        // reject the key as a duplicate, so the stale entry is removed first.
        if (sceneObjMgr.GetAll().Exists(e => e.id == _id))
        {
            sceneObjMgr.Unregister(_id);
        }
        sceneObjMgr.Register(_id, go);
        return go;
    }
    
    /// <summary>
    /// Null when nothing could be found or created; otherwise the GetComponent result, which can
    /// itself be null.
    /// </summary>
    public T Get<T>(string _id, Transform _parentTransform = null) where T: Component  
    {
        var go = Get(_id, _parentTransform);
        if (go == null)
        {
            return default;
        }

        return go.GetComponent<T>();
    }

    /// <summary>
    /// Destroy GameObject by ID
    /// </summary>
    /// <param name="_id"></param>
    public void Destroy(string _id)
    {
        if (!sceneObjMgr.IfExist(_id))
        {
            return;
        }

        var go = sceneObjMgr.Get(_id);
        GameObject.Destroy(go);
        sceneObjMgr.Unregister(_id);
        // Only this overload calls Unload; the GameObject and Component overloads just destroy and
        // unregister.
        resMgr.Unload(_id);
    }

    public void Destroy(GameObject _instance)
    {
        // Relies on the instance's name equalling its registry id. An instance not registered
        // under its name is destroyed without touching the registry.
        var id = _instance.name;
        if (!sceneObjMgr.IfExist(id))
        {
            GameObject.Destroy(_instance);
            return;
        }

        var go = sceneObjMgr.Get(id);
        // On a mismatch the registered object and its entry are kept; only the passed instance is
        // destroyed.
        if (go == _instance)
        {
            sceneObjMgr.Unregister(id);
        }
        else
        {
            logger.LogError($"input instance is not matching sceneobjectcontroller instance. _instance: {id}", "Destroy", true);
        }

        // try destroy now
        GameObject.Destroy(_instance);
    }

    public void Destroy(Component _comp)
    {
        var go = _comp.gameObject;
        Destroy(go);
    }

    public bool IfExist(string _id)
    {
        return sceneObjMgr.IfExist(_id);
    }

    /// <summary>
    /// True only when the object registered under the instance's name is this very instance, not
    /// merely one with the same name.
    /// </summary>
    public bool IfExist(GameObject _instance)
    {
        var id = _instance.name;
        if (!sceneObjMgr.IfExist(id))
        {
            return false;
        }

        var go = sceneObjMgr.Get(id);
        return go == _instance;
    }

    public bool IfExist<T>(T _instance) where T: Component
    {
        var id = _instance.name;
        if (!sceneObjMgr.IfExist(id))
        {
            return false;
        }

        var com = sceneObjMgr.Get(id).GetComponent<T>();
        return com == _instance;
    }

    /// <summary>
    /// TryRegister keeps any live entry already held under the name, so a second object with that
    /// name is not registered and no error is logged.
    /// </summary>
    public void AddInstance<T>(T _instance) where T : Component
    {
        if (_instance == null)
        {
            return;
        }

        var go = _instance.gameObject;
        if (go == null)
        {
            return;
        }

        var name = go.name;
        sceneObjMgr.TryRegister(name, go);
    }

    public void AddInstance(GameObject _instance)
    {
        if (_instance == null)
        {
            return;
        }

        var name = _instance.name;
        sceneObjMgr.TryRegister(name, _instance);
    }
}
