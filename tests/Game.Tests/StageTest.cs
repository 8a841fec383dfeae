using System;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// What the stage tests share: the main scene booted as the host does, the right (gameplay) camera
/// for pointer input, the objects a stage scene would hold, the parameters a flowchart passes, clip
/// events, and a player's clicks and drags.
/// </summary>
public abstract class StageTest : GameTest
{
    protected DiContainer Container;
    protected Camera Cam;

    /// <summary>
    /// Boots the main scene; its container serves the stage objects. The stage, if given, is the
    /// latest one, as the script sets it on entering. Pointer presses go through the right camera,
    /// sized to hold the test's layout.
    /// </summary>
    protected DiContainer BootStage(StageStateEnum? latestStage = null)
    {
        Container = Boot();
        if (latestStage != null)
        {
            Container.Resolve<ProgressModule>().LatestStageEnum = latestStage.Value;
        }
        Cam = Container.Resolve<SceneObjectManager>().Get<Camera>(SceneObjectName.RIGHT_CAMERA);
        Cam.transform.position = new Vector3(0, 0, -10);
        Cam.orthographicSize = 9;
        return Container;
    }

    /// <summary>An orthographic camera at the origin, so pointer presses reach 2D colliders without the main scene.</summary>
    protected Camera MakeCamera()
    {
        var go = new GameObject("TestCamera");
        go.transform.position = new Vector3(0, 0, -10);
        Cam = go.AddComponent<Camera>();
        Cam.orthographic = true;
        Cam.orthographicSize = 5;
        return Cam;
    }

    /// <summary>A stage-scene object others get injected, bound as the stage scene's context binds it.</summary>
    protected T Bind<T>(T instance)
    {
        Container.Bind<T>().FromInstance(instance);
        return instance;
    }

    /// <summary>Injects every behaviour under the (still inactive) stage root, then activates it.</summary>
    protected void Start(GameObject root)
    {
        Inject(root);
        root.SetActive(true);
        PlayerLoop.Run(2);
    }

    /// <summary>Builds the stage objects with Awake held back, injects them from the container, then wakes them.</summary>
    protected T Build<T>(Func<T> build) where T : Component
    {
        T root;
        using (PlayerLoop.DeferAwake())
        {
            root = build();
            Inject(root.transform.root.gameObject);
        }
        return root;
    }

    private void Inject(GameObject root)
    {
        foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Container.Inject(behaviour);
        }
    }

    protected static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    protected static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);

    /// <summary>
    /// A unit-square clickable; a listener stands for the ClickEvt_ method the scene wires to it;
    /// hideOnClick gives it a ClickAndDeactive.
    /// </summary>
    protected static ClickableCollider2D Clickable(string name, Transform parent, float x, float y, Action onClick = null, bool hideOnClick = false)
    {
        var go = Obj(name, parent, x, y);
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        if (hideOnClick)
        {
            go.AddComponent<ClickAndDeactive>();
        }
        var clickable = go.AddComponent<ClickableCollider2D>();
        if (onClick != null)
        {
            clickable.unityEvent.AddListener(() => onClick());
        }
        return clickable;
    }

    /// <summary>A unit-square draggable with its sprite.</summary>
    protected static Draggable2D Draggable(string name, Transform parent, float x, float y)
    {
        var go = Obj(name, parent, x, y);
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<Draggable2D>();
    }

    /// <summary>An Animator with the AnimEventHandler its clips call.</summary>
    protected static AnimEventHandler Animated(string name, Transform parent = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<Animator>();
        return go.AddComponent<AnimEventHandler>();
    }

    protected Vector2 ScreenOf(Component c) => Cam.WorldToScreenPoint(c.transform.position);

    /// <summary>A pointer press on the object, a frame, the release, then a few frames.</summary>
    protected void Press(Component c)
    {
        PointerInput.Press(ScreenOf(c));
        PlayerLoop.Step();
        PointerInput.Release(ScreenOf(c));
        PlayerLoop.Run(3);
    }

    /// <summary>A pointer click on the object, then a few frames.</summary>
    protected void Click(Component c)
    {
        PointerInput.Click(ScreenOf(c));
        PlayerLoop.Run(3);
    }

    /// <summary>A pointer drag from the object to a world point, then a few frames.</summary>
    protected void Drag(Component c, Vector3 toWorld, int steps = 6)
    {
        PointerInput.Drag(ScreenOf(c), Cam.WorldToScreenPoint(toWorld), steps);
        PlayerLoop.Run(steps + 3);
    }

    protected static void Wait(float seconds) => PlayerLoop.Run(Mathf.CeilToInt(seconds * 60) + 1);

    /// <summary>The parameters a flowchart's ScriptEvt_SetOnComplete call carries: its block runs on completion.</summary>
    protected static StringObjectDictionary OnCompleteParams(out Func<int> timesRun)
    {
        var flowchart = Add<Flowchart>("StageFlowchart");
        int runs = 0;
        flowchart.AddBlock("OnStageComplete").AddAction(() => runs++);
        timesRun = () => runs;
        var param = new StringObjectDictionary();
        param.Set("onComplete", "OnStageComplete");
        param.Set("flowchart", flowchart);
        return param;
    }

    /// <summary>Sets onComplete as the flowchart does (ScriptEvt_SetOnComplete) and tells whether its block ran.</summary>
    protected static Func<bool> OnComplete(BaseStageController stage)
    {
        stage.ScriptEvt_SetOnComplete(OnCompleteParams(out var timesRun));
        return () => timesRun() > 0;
    }

    /// <summary>The parameters of a script call that goes on (its continue callback) when the call is done.</summary>
    protected static StringObjectDictionary Continue(Action onContinue)
    {
        var param = new StringObjectDictionary();
        param.Set("continue", onContinue);
        return param;
    }

    /// <summary>A clip event reaching a method of the object, as an animation clip calls it.</summary>
    protected static void ClipEvent(Component c, string method) => c.gameObject.SendMessage(method);

    /// <summary>A clip event raised through the object's AnimEventHandler.</summary>
    protected static void ClipEvent(AnimEventHandler handler, string evt) => handler.TriggerEventByString(evt);

    /// <summary>Counts the times a script event is raised, as a block waiting on it would run.</summary>
    protected Func<int> Watch(string scriptEvent)
    {
        var block = Add<Flowchart>("Wait " + scriptEvent).AddBlock(scriptEvent);
        int runs = 0;
        block.AddAction(() => runs++);
        Container.Resolve<ScriptMgr>().RegisterEventBlock(scriptEvent, block);
        return () => runs;
    }
}

static class GameObjectExtensions
{
    public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();
}
