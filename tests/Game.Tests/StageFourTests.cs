/*
 * Builds stage four's part zero (bottle, ball and rope) and part three (ball pool) by hand under a
 * StageFourController, starts it and sends the curtain event. Parts one and two are never built by
 * the test: once they appear under partParent, Part<T> finds them and At reaches their clickables
 * by child path. PlayPartZero is the shared opening: it shakes the bottle until the cap comes off,
 * then wipes across the rope. The tips module taken from the container lets tests check which hint
 * the stage shows at each step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageFourTests : StageTest
{
    StageFourController ctrl;
    StageFourPartZero p0;
    StageFourPartThree p3;
    ClickableCollider2D bottle, p3Ball;
    GameObject rope;
    TipsModule tips;
    System.Func<int> completed;

    public StageFourTests()
    {
        BootStage();
        tips = Container.Resolve<TipsModule>();
        var root = Obj("StageFour", active: false);
        ctrl = root.Add<StageFourController>();
        // Kept at 0.1 s, inside the 0.5 s the failure test waits before looking for the rebuilt
        // part.
        ctrl.resetBlackDuration = 0.1f;
        ctrl.partParent = Obj("Parts", root.transform).transform;

        // Part zero: the bottle (a click area), its inside (cap, walls, top) holding the ball, the
        // rope, the bottle mouth and the bottom of the screen.
        p0 = ctrl.partZero = Add<StageFourPartZero>("第零部分", root.transform);
        // With this value, PlayPartZero finds the cap still on after the second click and gone
        // after the third.
        p0.clickTimesBeforeCapOpen = 1;
        p0.rootTrans = p0.transform;
        p0.animator = p0.gameObject.Add<Animator>();
        p0.rootAnimEventHandler = p0.gameObject.Add<AnimEventHandler>();
        bottle = Clickable("瓶子", p0.transform, 0, 2.5f);
        var bottleBox = bottle.GetComponent<BoxCollider2D>();
        bottleBox.isTrigger = true;
        // Each click on the bottle goes to ClickEvt_OnBottleClicked with the bottle's own trigger
        // box.
        bottle.unityEvent.AddListener(() => p0.ClickEvt_OnBottleClicked(bottleBox));
        p0.clickCollider = bottleBox;
        p0.bottleClickable2D = bottle;
        p0.bottleRigid = bottle.gameObject.Add<Rigidbody2D>();
        p0.bottleRigid.bodyType = RigidbodyType2D.Kinematic;
        p0.bottleTransform = bottle.transform;
        p0.bottleSpriteObject = bottle.gameObject.Add<SimpleSpriteObject>();
        p0.bottleClickHint = bottle.gameObject.Add<S4P0BottleClickHint>();
        // 100 s is far longer than any test here runs, so the click hint never starts during a
        // test.
        p0.bottleClickHint.firstWaitDuration = p0.bottleClickHint.continueWaitDuration = 100;
        p0.bottleClickHint.bottleRigid = p0.bottleRigid;
        var inside = Obj("瓶内", p0.transform).transform;
        p0.cap = Obj("盖子", inside, 0, 0.9f);
        p0.cap.Add<BoxCollider2D>().size = new Vector2(2, 0.2f);
        // The side walls at x ±0.6 are 4 tall and centred on y 2.5, so they span y 0.5 to 4.5;
        // together with the top at y 4.4 and the cap at y 0.9, they enclose the ball placed at y
        // 1.25.
        foreach (var (x, y, w, h) in new[] { (-0.6f, 2.5f, 0.2f, 4f), (0.6f, 2.5f, 0.2f, 4f), (0, 4.4f, 2f, 0.2f) })
            Add<BoxCollider2D>("壁", inside, x, y).size = new Vector2(w, h);
        var ball = Obj("球", p0.transform, 0, 1.25f);
        ball.Add<CircleCollider2D>().radius = 0.2f;
        p0.ballRigid = ball.Add<Rigidbody2D>();
        p0.ballCollide = ball.Add<S4P0BallCollide>();
        // The mouth trigger sits just under the cap at y 0.3 and is 2 wide; the screen-bottom
        // trigger at y -12 is 40 wide.
        p0.ballTrigger = Trigger("瓶口", p0.transform, 0, 0.3f, 2);
        p0.partZeroTrigger = Trigger("屏幕下", p0.transform, 0, -12, 40);
        p0.cursorSetter = Add<CursorSetter>("光标", p0.transform);
        p0.cursorSetter.enabled = false;
        p0.cursorTrigger = Add<S4P0CursorRopeWipe>("刀", p0.transform);
        // PlayPartZero cuts the rope with a 120 px wipe done in two steps.
        p0.cursorTrigger.triggerVelX = 1;
        p0.cursorTrigger.particleSystem = p0.cursorTrigger.gameObject.Add<ParticleSystem>();
        p0.ropeGO = rope = Obj("绳子", p0.transform, 2.5f, -1);
        rope.Add<BoxCollider2D>();

        // Part three: the ball pool.
        p3 = ctrl.partThree = Add<StageFourPartThree>("第三部分", root.transform);
        p3.shrinkTargetList = new List<float> { 0.5f };
        p3.startGO = Obj("开始", p3.transform);
        p3.startAnimEventHandler = p3.startGO.Add<AnimEventHandler>();
        p3.rootGO = Obj("泳池", p3.transform);
        p3.animator = p3.rootGO.Add<Animator>();
        p3.rootAnimEventHandler = p3.rootGO.Add<AnimEventHandler>();
        p3.swimmingPoolSO = Add<SimpleSpriteObject>("池", p3.rootGO.transform);
        p3.backgroundSO = Add<SimpleSpriteObject>("背景", p3.rootGO.transform);
        p3Ball = Clickable("黄球", p3.rootGO.transform, 0, 0, p3.ClickEvt_BallClicked);
        p3.ballGO = p3Ball.gameObject;
        p3.ballClickable = p3Ball;
        p3.ballSO = p3.ballGO.Add<SimpleSpriteObject>();
        p3.ballRigid = p3.ballGO.Add<Rigidbody2D>();
        p3.ballRigid.bodyType = RigidbodyType2D.Kinematic;
        p3.ballRigid.gravityScale = 0;
        p3.blueBallList = new List<ClickableCollider2D>();

        ctrl.ScriptEvt_SetOnComplete(OnCompleteParams(out completed));
        Start(root);
        ctrl.ScriptEvt_OnShowCurtainFinished(new StringObjectDictionary());
    }

    /// <summary>
    /// Makes a trigger box of the given width and 0.4 height at x, y and returns a Trigger2DEvent
    /// added to it.
    /// </summary>
    static Trigger2DEvent Trigger(string name, Transform parent, float x, float y, float width)
    {
        var go = Obj(name, parent, x, y);
        var box = go.Add<BoxCollider2D>();
        box.size = new Vector2(width, 0.4f);
        box.isTrigger = true;
        return go.Add<Trigger2DEvent>();
    }

    /// <summary>
    /// Transform.Find takes a slash path relative to the part; if a path is missing, Find returns
    /// null and the GetComponent call throws.
    /// </summary>
    static ClickableCollider2D At(Component part, string path) => part.transform.Find(path).GetComponent<ClickableCollider2D>();

    T Part<T>() where T : Component => ctrl.partParent.GetComponentInChildren<T>();

    void PlayPartZero()
    {
        Click(bottle);
        Wait(2.1f);
        Click(bottle);
        Wait(2);
        Assert.True(p0.cap.activeSelf); // the first shake leaves the cap on
        Click(bottle);
        Wait(3);
        Assert.False(p0.cap.activeSelf);
        Assert.True(p0.animator.ConsumeTrigger("BallOut"));
        // With the ball out, the hint asks for the rope to be cut.
        Assert.Equal("CutRope", tips.TipsStateVar.Value);
        // A fast wipe across the rope cuts it.
        var at = ScreenOf(rope.transform);
        PointerInput.Drag(at - new Vector2(60, 0), at + new Vector2(60, 0), 2);
        PlayerLoop.Run(5);
        Assert.False(rope.activeSelf);
        Wait(4);
    }

    [Fact]
    public void StageFourPlaysItsPartsToOnComplete()
    {
        PlayPartZero();
        var p1 = Part<StageFourPartOne>();
        Assert.False(p0.gameObject.activeSelf);
        var fish = At(p1, "玩具/鱼");
        var ball = At(p1, "球");
        var statue = At(p1, "雕像");
        var model = At(p1, "模型");
        var latterBall = At(p1, "后球");
        PlayerLoop.Run(2);
        Assert.Equal(TipsName.STAGEFOUR_ROLLBALL, tips.TipsStateVar.Value);
        ClipEvent(p1.ballAnimEvtHandler, "FallOnToy");
        Click(fish);
        Assert.True(p1.fishSheepToyAnimator.ConsumeTrigger("ClickFish"));
        ClipEvent(p1.fishSheepToyAnimEventHandler, "FishClicked");
        Assert.True(p1.ballAnimator.GetBool("FishClicked"));
        Click(ball); // not before the ball waits on the pillar
        ClipEvent(p1.ballAnimEvtHandler, "WaitOnPillar");
        Click(ball);
        Assert.True(p1.ballAnimator.ConsumeTrigger("PillarClicked"));
        // The trigger was set only once: a second consume finds nothing.
        Assert.False(p1.ballAnimator.ConsumeTrigger("PillarClicked"));
        Click(statue);
        ClipEvent(p1.statueAnimEvtHandler, "StateTwo");
        Click(latterBall); // the model is not ready yet
        Assert.False(p1.ballAnimator.ConsumeTrigger("StatueClicked"));
        Click(model);
        ClipEvent(p1.modelAnimEvtHandler, "StateTwo");
        Click(latterBall);
        Assert.True(p1.ballAnimator.ConsumeTrigger("StatueClicked"));
        ClipEvent(p1.ballAnimEvtHandler, "Success");
        Wait(1.1f);

        var p2 = Part<StageFourPartTwo>();
        // Unity's == reports a destroyed object as null, so this checks part one is gone once part
        // two is running.
        Assert.True(p1 == null);
        var chart = At(p2, "图表");
        var up = At(p2, "扶梯/左键");
        var down = At(p2, "扶梯/右键");
        Wait(1.1f);
        Click(chart);
        Assert.True(p2.ballAnimator.ConsumeTrigger("ChartModeDown"));
        Click(up);
        ClipEvent(p2.ballAnimEvtHandler, "WaitingForEscalator");
        ClipEvent(p2.escalatorAnimEvtHandler, "Step");
        Click(down); // the buttons are off while the ball rides
        ClipEvent(p2.escalatorAnimEvtHandler, "Step");
        // Two escalator steps with the down press ignored leave EscalatorState at 1.
        Assert.Equal(1, p2.ballAnimator.GetInteger("EscalatorState"));
        ClipEvent(p2.ballAnimEvtHandler, "MoveOutEscalator");
        // Leaving the escalator turns its buttons back on.
        Assert.True(p2.escalatorRightButton.enabled);
        ClipEvent(p2.ballAnimEvtHandler, "Success");
        Wait(1.1f);
        Assert.Equal(TipsName.OFF, tips.TipsStateVar.Value);
        Assert.True(p2 == null);

        Assert.True(p3.gameObject.activeSelf);
        ClipEvent(p3.startAnimEventHandler, "Start");
        PlayerLoop.Run(2);
        Assert.True(p3.animator.ConsumeTrigger("BallFall"));
        Click(p3Ball); // not before the ball is in focus
        Assert.Equal(1f, p3.ballGO.transform.localScale.x);
        ClipEvent(p3.rootAnimEventHandler, "OnBallFocused");
        Click(p3Ball);
        Wait(0.3f);
        // The first click after focus shrinks the ball to 0.5, the one entry in shrinkTargetList;
        // the next click hides it.
        Assert.Equal(0.5f, p3.ballGO.transform.localScale.x, 3);
        Click(p3Ball);
        Assert.False(p3.ballGO.activeSelf);
        Assert.Equal(0, completed());
        // Completion comes only after the 3.1 s wait.
        Wait(3.1f);
        Assert.Equal(1, completed());
    }

    [Fact]
    public void AFailedRoomIsRebuiltFromItsCheckpoint()
    {
        PlayPartZero();
        var first = Part<StageFourPartOne>();
        // A failure early in the room rebuilds part one from the start, without StartFromClock.
        ClipEvent(first.ballAnimEvtHandler, "Fail");
        Wait(0.5f);
        var second = Part<StageFourPartOne>();
        Assert.True(first == null);
        Assert.False(second.ballAnimator.GetBool("StartFromClock"));

        // Once the ball has passed FallingIntoWindowFinished, the next failure rebuilds the room
        // with StartFromClock set.
        ClipEvent(second.ballAnimEvtHandler, "FallingIntoWindowFinished");
        ClipEvent(second.ballAnimEvtHandler, "Fail");
        Wait(0.5f);
        var third = Part<StageFourPartOne>();
        Assert.True(second == null);
        Assert.True(third.ballAnimator.GetBool("StartFromClock"));
    }

    [Fact]
    public void TheVideoPartShowsTheFilmCursorAndEndsWithItsVideo()
    {
        // A single-part video stage: done stays 0 at 0.5 s and is 1 after 1.5 s, so completion
        // waits for the clip to end.
        var stage = Obj("StageFourVideo", active: false).Add<StageFourVideoController>();
        var part = Add<StageFourVideoPart>("视频", stage.transform);
        part.videoEventHandler = part.gameObject.Add<VideoEventHandler>();
        var player = part.videoEventHandler.videoPlayer = part.gameObject.Add<UnityEngine.Video.VideoPlayer>();
        player.clip = UnityEngine.Video.VideoClip.Create("s4", 1);
        stage.stagePartList = new List<StagePart> { part };
        stage.ScriptEvt_SetOnComplete(OnCompleteParams(out var done));
        Start(stage.gameObject);
        // The cursor named Film is set as soon as the part starts.
        Assert.Equal("Film", Cursor.CurrentTexture.name);
        Wait(0.5f);
        Assert.Equal(0, done());
        Wait(1);
        Assert.Equal(1, done());
    }
}
