using System;
using System.Reflection;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// What the stage tests share: a camera for pointer input, objects a stage scene would hold, the
/// onComplete parameters a flowchart passes, clip events.
/// </summary>
static class StageKit
{
    public static Camera Cam;
    public static DiContainer Container;

    /// <summary>Boots the main scene as the host does; its container serves the stage objects.</summary>
    public static DiContainer Boot()
    {
        GameHost.SetDataPaths(persistentDataPath: System.IO.Path.Combine(System.IO.Path.GetTempPath(), "stagesA-" + Guid.NewGuid()));
        Container = GameHost.Boot().Container;
        PlayerLoop.Run(2);
        Cam = Array.Find(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.name == "右摄像机");
        var leftScreen = Container.Resolve<LeftScreenController>();
        if (leftScreen.picture == null)
            leftScreen.picture = Renderer("LeftScreenPicture", leftScreen.transform);
        return Container;
    }

    /// <summary>A stage-scene object others get injected, bound as the stage scene's context binds it.</summary>
    public static T Bind<T>(T instance)
    {
        Container.Bind<T>().FromInstance(instance);
        return instance;
    }

    /// <summary>Injects every behaviour under the (still inactive) stage root, then activates it.</summary>
    public static void Start(GameObject root)
    {
        foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            Container.Inject(behaviour);
        root.SetActive(true);
        PlayerLoop.Run(2);
    }

    public static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);

    public static SpriteRenderer Renderer(string name, Transform parent, float x = 0, float y = 0) =>
        Obj(name, parent, x, y).Add<SpriteRenderer>();

    /// <summary>An orthographic camera at the origin, so pointer presses reach 2D colliders.</summary>
    public static Camera MakeCamera()
    {
        var go = new GameObject("TestCamera");
        go.transform.position = new Vector3(0, 0, -10);
        Cam = go.AddComponent<Camera>();
        Cam.orthographic = true;
        Cam.orthographicSize = 5;
        return Cam;
    }

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// A 1x1 box collider with a ClickableCollider2D that calls onClick, as a scene wires it;
    /// hideOnClick gives it a ClickAndDeactive.
    /// </summary>
    public static ClickableCollider2D Clickable(string name, Transform parent, float x, float y, Action onClick = null, bool hideOnClick = false)
    {
        var go = Obj(name, parent, x, y);
        go.Add<BoxCollider2D>().size = Vector2.one;
        if (hideOnClick)
            go.Add<ClickAndDeactive>();
        var clickable = go.Add<ClickableCollider2D>();
        if (onClick != null)
            clickable.unityEvent.AddListener(() => onClick());
        return clickable;
    }

    public static Vector2 ScreenOf(Component c)
    {
        var p = Cam.WorldToScreenPoint(c.transform.position);
        return new Vector2(p.x, p.y);
    }

    public static void Press(Component c, int frames = 3)
    {
        PointerInput.Press(ScreenOf(c));
        PlayerLoop.Step();
        PointerInput.Release(ScreenOf(c));
        PlayerLoop.Run(frames);
    }

    /// <summary>A pointer click on the object, then a few frames.</summary>
    public static void Click(Component c, int frames = 3)
    {
        PointerInput.Click(ScreenOf(c));
        PlayerLoop.Run(frames);
    }

    public static void Seconds(float s) => PlayerLoop.Run(Mathf.CeilToInt(s * 60) + 1);

    /// <summary>The parameters a flowchart's ScriptEvt_SetOnComplete call carries: its block runs on completion.</summary>
    public static StringObjectDictionary OnCompleteParams(out Func<int> timesRun)
    {
        var flowchart = Obj("StageFlowchart").Add<Flowchart>();
        int runs = 0;
        flowchart.AddBlock("OnStageComplete").AddAction(() => runs++);
        timesRun = () => runs;
        var dict = new StringObjectDictionary();
        dict.Set("onComplete", "OnStageComplete");
        dict.Set("flowchart", flowchart);
        return dict;
    }

    /// <summary>A clip event reaching a method of the object, as an animation clip calls it.</summary>
    public static void ClipEvent(Component c, string method) => c.gameObject.SendMessage(method);

    /// <summary>A clip event raised through the object's AnimEventHandler.</summary>
    public static void ClipEvent(AnimEventHandler handler, string evt) => handler.TriggerEventByString(evt);

    /// <summary>Counts the times a script event is raised, as a block waiting on it would run.</summary>
    public static Func<int> Watch(string scriptEvent)
    {
        var block = Obj("Wait " + scriptEvent).Add<Flowchart>().AddBlock(scriptEvent);
        int runs = 0;
        block.AddAction(() => runs++);
        Container.Resolve<ScriptMgr>().RegisterEventBlock(scriptEvent, block);
        return () => runs;
    }

    public static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
}
