/*
 * Loads an instance by id through SceneInstanceManager, optionally under a parent found by path;
 * an unresolved parent path passes a null parent.
 */
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneObjectFunc
{
    [Inject] private SceneInstanceManager sceneInstanceMgr;
    [Inject] private SceneObjectByPathMgr sceneObjectByPathMgr;

    public GameObject Load(string target, string parentPath = null)
    {
        if (string.IsNullOrEmpty(parentPath))
        {
            return sceneInstanceMgr.Get(target);
        }
        else
        {
            // An instance already registered under the target id is returned as is, whatever
            // parent is given.
            var parent = sceneObjectByPathMgr.Get(parentPath)?.transform;
            return sceneInstanceMgr.Get(target, parent);
        }
    }
}
