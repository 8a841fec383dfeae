/*
 * Loads the Plugins or Game scene in single mode, which replaces the loaded scenes, from a
 * coroutine. An optional IScenePathGetter can map the scene name to a path; a missing getter, or a
 * null or empty path, falls back to loading by name.
 */
using System;
using System.Collections;
using PELTARO;
using UnityEngine.SceneManagement;
using PELTARO.Game;

public class SceneLoadManager : SingletonClass<SceneLoadManager>
{
    public const string PLUGINS_SCENE_NAME = "Plugins";
    public const string GAME_SCENE_NAME = "Game";

    IScenePathGetter scenePathGetter;

    public void Init(IScenePathGetter _scenePathGetter)
    {
        scenePathGetter = _scenePathGetter;
    }

    public string SetLoadingSceneTarget { get; set; }

    public IEnumerator LoadGameSceneAsync()
    {
        yield return LoadSceneAsync(GAME_SCENE_NAME);
    }

    public IEnumerator LoadPluginsSceneAsync()
    {
        yield return LoadSceneAsync(PLUGINS_SCENE_NAME);
    }

    IEnumerator LoadSceneAsync(string sceneStr)
    {
        string scenePath = scenePathGetter?.GetScenePath(sceneStr);
        if (string.IsNullOrEmpty(scenePath))
        {
            // Yielding the AsyncOperation resumes the caller's coroutine only after the load
            // completes.
            yield return SceneManager.LoadSceneAsync(sceneStr, LoadSceneMode.Single);
        }
        else
        {
            yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Single);
        }
    }
}
