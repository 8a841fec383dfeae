/*
 * Loads a prefab by id and instantiates it through the DI container under the given transform,
 * naming the new object after the id.
 */
using PELTARO.Game;
using UnityEngine;
using Zenject;

public class GOFromResFactory : IFactory<string, Transform, GameObject>
{
    IResourcesManager resMgr;
    DiContainer container;

    public GOFromResFactory(IResourcesManager resMgr, DiContainer container)
    {
        this.resMgr = resMgr;
        this.container = container;
    }

    public GameObject Create(string id, Transform _trans)
    {
        var prefab = resMgr.Load<GameObject>(id);
        if (prefab == null)
        {
            // An unknown id returns null, so callers must check the result.
            return null;
        }
        var go = container.InstantiatePrefab(prefab, _trans);
        go.name = id;
        return go;
    }
}
