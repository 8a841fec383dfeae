using System;
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Builds the objects a stage scene would hold for the stage 5 to 8, off-bed and finale tests, and
/// drives them as a player and the clips would.
/// </summary>
static partial class StagesBScene
{
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Go(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>A unit-square clickable; a listener stands for the ClickEvt_ method the scene wires to it.</summary>
    public static ClickableCollider2D Clickable(string name, Transform parent, float x, float y, Action onClick = null)
    {
        var go = Go(name, parent, x, y);
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        var clickable = go.AddComponent<ClickableCollider2D>();
        if (onClick != null)
        {
            clickable.unityEvent.AddListener(() => onClick());
        }
        return clickable;
    }

    /// <summary>A unit-square draggable with its sprite.</summary>
    public static Draggable2D Draggable(string name, Transform parent, float x, float y)
    {
        var go = Go(name, parent, x, y);
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<Draggable2D>();
    }

    /// <summary>An Animator with the AnimEventHandler its clips call.</summary>
    public static AnimEventHandler Animated(string name, Transform parent = null)
    {
        var go = Go(name, parent);
        go.AddComponent<Animator>();
        return go.AddComponent<AnimEventHandler>();
    }

    /// <summary>
    /// Boots the main scene as the host does (data under a fresh temp folder); its container serves
    /// the stage objects. The stage, if given, is the latest one, as the script sets it on entering.
    /// </summary>
    public static DiContainer Main(StageStateEnum? stage = null)
    {
        string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "stagesB-" + Guid.NewGuid().ToString("N"));
        GameHost.SetDataPaths(System.IO.Path.Combine(root, "Data"), System.IO.Path.Combine(root, "Persistent"));
        var container = GameHost.Boot().Container;
        if (stage != null)
        {
            container.Resolve<ProgressModule>().LatestStageEnum = stage.Value;
        }
        return container;
    }

    /// <summary>A clip event, raised as the clip's AnimationEvent calls it.</summary>
    public static void Clip(AnimEventHandler handler, string evt)
    {
        handler.TriggerEventByString(evt);
    }

    public static Camera Cam;

    /// <summary>The main scene's right (gameplay) camera, where pointer presses on a stage go through; sized to hold the test's layout.</summary>
    public static Camera MainCamera()
    {
        Cam = Array.Find(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.name == "右摄像机");
        Cam.transform.position = new Vector3(0, 0, -10);
        Cam.orthographicSize = 9;
        return Cam;
    }

    /// <summary>Builds the stage objects with Awake held back, injects them from the container, then wakes them.</summary>
    public static T Build<T>(DiContainer container, Func<T> build) where T : Component
    {
        T root;
        using (PlayerLoop.DeferAwake())
        {
            root = build();
            foreach (var behaviour in root.transform.root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                container.Inject(behaviour);
            }
        }
        return root;
    }

    public static Vector2 ScreenOf(Component c)
    {
        return Cam.WorldToScreenPoint(c.transform.position);
    }

    public static void Click(Component c)
    {
        PointerInput.Click(ScreenOf(c));
        PlayerLoop.Run(3);
    }

    public static void Drag(Component c, Vector3 toWorld, int steps = 6)
    {
        PointerInput.Drag(ScreenOf(c), Cam.WorldToScreenPoint(toWorld), steps);
        PlayerLoop.Run(steps + 3);
    }

    public static void Wait(float seconds)
    {
        PlayerLoop.Run(Mathf.CeilToInt(seconds * 60) + 2);
    }

    /// <summary>Sets onComplete as the flowchart does (ScriptEvt_SetOnComplete) and tells whether its block ran.</summary>
    public static Func<bool> OnComplete(BaseStageController stage)
    {
        var flowchart = Add<Flowchart>("Flowchart");
        bool ran = false;
        flowchart.AddBlock("StageEnd").AddAction(() => ran = true);
        var param = new StringObjectDictionary();
        param.Set("onComplete", "StageEnd");
        param.Set("flowchart", flowchart);
        stage.ScriptEvt_SetOnComplete(param);
        return () => ran;
    }
}
