/*
 * Resolves a scene object from a path such as "Root/Child/Leaf". The whole string is first tried
 * as a registry id. Failing that, the first segment is looked up in the registry or among the
 * active scene's root objects, and each later segment is matched one child level down. Only the
 * root object is cached in the registry, under its own name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class SceneObjectByPathMgr : Manager
{
    private DebugLogger logger = new DebugLogger(false, "GetSceneObjectByPath");

    [Inject] private SceneObjectManager sceneObjMgr;
    
    public GameObject Get(string path)
    {
        if (sceneObjMgr == null)
        {
            logger.LogError("SceneObjectController is null", "Get", true);
            return null;
        }

        if (sceneObjMgr.IfExist(path))
        {
            return sceneObjMgr.Get(path);
        }
        
        // split the path by '/' or '\\'
        string[] pathParts = path.Split('/', '\\');
        if (pathParts.Length < 1)
        {
            return null;
        }
    
        // get current scene
        Scene activeScene = SceneManager.GetActiveScene();

        GameObject currSceneObj = null;
        // get the root object
        var rootName = pathParts[0];
        
        // The segments after the root drive the child walk. "UI/Panel/Button" gives ["Panel",
        // "Button"], while a one-segment path gives an empty array, so the root itself is
        // returned.
        var pathEntries = new string[pathParts.Length - 1];
        for (var i = 1; i < pathParts.Length; i++)
        {
            pathEntries[i - 1] = pathParts[i];
        }

        if (sceneObjMgr.IfExist(rootName))
        {
            currSceneObj = sceneObjMgr.Get(rootName);
        }
        else
        {
            var rootGOs = activeScene.GetRootGameObjects();
            // If several roots share the name, the first one returned by GetRootGameObjects is
            // used.
            foreach (var rootGO in rootGOs)
            {
                if (rootGO.name == rootName)
                {
                    currSceneObj = rootGO;
                    break;
                }
            }
        }

        if (currSceneObj == null)
        {
            return null;
        }

        // Caching the root lets later paths that start with it skip the scene scan; an existing
        // live entry is left untouched.
        sceneObjMgr.TryRegister(rootName, currSceneObj);
        
        // get the game object from the path
        return currSceneObj.GetChildByPath(pathEntries);
    }
    
    public T Get<T>(string _id) where T: UnityEngine.Component
    {
        var go = Get(_id);
        if (go == null)
        {
            return default;
        }
        return go.GetComponent<T>();
    }

    public bool IfExist(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            return false;
        }

        // Runs a full Get, so an existence check can also register the path's root as a side
        // effect.
        var go = Get(_id);
        if (go)
        {
            return true;
        }

        return false;
    }
}

public static class SceneObjectByPathExtension
{
    /// <summary>
    /// At each level only the first child with a matching name is taken. If that child lacks the
    /// next segment, the result is null and same-named siblings are never searched.
    /// </summary>
    public static GameObject GetChildByPath(this GameObject sceneObject, string[] pathArray)
    {
        GameObject currSceneObj = sceneObject;
        // get the object the path belongs to
        int arrayLength = pathArray.Length;
        for (int i = 0; i < arrayLength; i++)
        {
            string currPathName = pathArray[i];

            int childCount = currSceneObj.transform.childCount;
            bool found = false;
            for (int j = 0; j < childCount; j++)
            {
                Transform currChild = currSceneObj.transform.GetChild(j);
                if (currChild.name == currPathName)
                {
                    currSceneObj = currChild.gameObject;
                    found = true;
                    break;
                }
            }

            // if not found, return null
            if (!found)
            {
                return null;
            }
        }

        return currSceneObj;
    }
}
