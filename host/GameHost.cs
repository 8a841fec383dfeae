using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Does the Unity player's part for the game's main scene: data paths, the project context with
/// ProjectInstaller, the main scene "Game" (its SceneContext with SceneInstaller and the objects the
/// installer looks up), then the frames. Tests boot through Boot the way the start does.
/// </summary>
public static class GameHost
{
    public const string MainSceneName = "Game";
    public const int DefaultFrames = 600;
    /// <summary>What ScriptMgr logs when MainController runs the entry script.</summary>
    public const string EntryScriptLog = "[ScriptMgr Execute] Game.Enter";

    public class BootResult
    {
        public ProjectContext Project;
        public SceneContext Scene;
        public SceneInstaller Installer;
        /// <summary>The main scene's container (child of the project's).</summary>
        public DiContainer Container => Scene.Container;
        /// <summary>The exceptions logged while booting (the boot threw when there is any).</summary>
        public List<string> Exceptions = new List<string>();
        public bool EntryScriptReached => Debug.Messages.Any(m => m.message.StartsWith(EntryScriptLog));
    }

    /// <summary>
    /// Sets the data paths (defaults under the working folder) where given.
    /// </summary>
    public static void SetDataPaths(string dataPath = null, string persistentDataPath = null)
    {
        Application.dataPath = dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Data");
        Application.persistentDataPath = persistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    /// <summary>
    /// Boots the game into its main scene and steps the first frame, in which the scene is built,
    /// MainController initialises everything and runs the entry script. The caller resets the
    /// loop and sets the data paths first. sceneContent, if given, adds more objects to the main
    /// scene while it is built (injected by the SceneContext like the rest of the scene).
    /// </summary>
    public static BootResult Boot(Action sceneContent = null)
    {
        var result = new BootResult();
        int firstMessage = Debug.Messages.Count;
        RunInitializeOnLoadMethods(load => load != RuntimeInitializeLoadType.AfterSceneLoad);
        result.Project = ProjectContext.Create(ScriptableObject.CreateInstance<ProjectInstaller>());
        SceneManager.RegisterScene(MainSceneName, () =>
        {
            BuildMainScene(result);
            sceneContent?.Invoke();
        });
        SceneManager.LoadScene(MainSceneName);
        PlayerLoop.Step();
        RunInitializeOnLoadMethods(load => load == RuntimeInitializeLoadType.AfterSceneLoad);
        result.Exceptions.AddRange(Debug.Messages.Skip(firstMessage).Where(m => m.type == LogType.Exception).Select(m => m.message));
        return result;
    }

    /// <summary>
    /// The main scene's objects that SceneInstaller finds in the hierarchy or by scene-object id:
    /// the two cameras, the split screen, the left screen, the HUD pieces (from their prefabs under
    /// Resources/HUD), the cursor and the video image.
    /// </summary>
    static void BuildMainScene(BootResult result)
    {
        var mainCamera = SceneObject("MainCamera").AddComponent<Camera>();
        mainCamera.gameObject.tag = "MainCamera";
        var rightCamera = SceneObject("右摄像机").AddComponent<Camera>();
        // Drawn over the full-screen main camera on the right part.
        rightCamera.depth = 1;
        var splitLine = HUD("分割图片");
        foreach (var name in new[] { "BlackCurtain", "StageCurtain", "RightBlackCurtain", "左上方对话底", "Tips", "CursorManager" })
        {
            HUD(name);
        }

        var twoCameraControl = new GameObject("TwoCameraControl").AddComponent<TwoCameraControl>();
        twoCameraControl.leftCamera = mainCamera;
        twoCameraControl.rightCamera = rightCamera;
        twoCameraControl.splitLineTrans = splitLine.GetComponent<RectTransform>();

        var leftScreen = new GameObject("LeftScreenController").AddComponent<LeftScreenController>();
        leftScreen.picture = new GameObject("Picture").AddComponent<SpriteRenderer>();
        leftScreen.picture.transform.SetParent(leftScreen.transform, false);
        leftScreen.contentParent = new GameObject("Content").transform;
        leftScreen.contentParent.SetParent(leftScreen.transform, false);

        var video = new GameObject("Video", typeof(RectTransform)).AddComponent<RawImage>();
        video.gameObject.SetActive(false); // VideoEventHandler shows it while a video plays

        // The scene is built inside a deferred-Awake scope: the SceneContext (first by execution
        // order) installs and injects everything after this builder returns.
        var contextGO = new GameObject("SceneContext");
        result.Scene = contextGO.AddComponent<SceneContext>();
        result.Installer = contextGO.AddComponent<SceneInstaller>();
        result.Installer.rawImage = video;
        result.Scene.Installers.Add(result.Installer);
    }

    static GameObject HUD(string name)
    {
        var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("HUD/" + name));
        go.name = name;
        return go;
    }

    /// <summary>
    /// A scene object registered under its name by the game's SceneObjectAutoReg, as the scene's
    /// objects are.
    /// </summary>
    static GameObject SceneObject(string id, params Type[] components)
    {
        var go = new GameObject(id, components);
        go.AddComponent<SceneObjectAutoReg>().id = id;
        return go;
    }

    /// <summary>
    /// Unity runs the game's [RuntimeInitializeOnLoadMethod] methods around the first scene load;
    /// the engine stand-in does not, so the host does.
    /// </summary>
    static void RunInitializeOnLoadMethods(Func<RuntimeInitializeLoadType, bool> when)
    {
        foreach (var type in typeof(SceneInstaller).Assembly.GetTypes())
        {
            foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (attribute != null && when(attribute.loadType))
                {
                    method.Invoke(null, null);
                }
            }
        }
    }
}
