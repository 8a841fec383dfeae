/*
 * Drives the prologue scene on a test stage. The constructor builds a hidden root that holds the
 * controller, the first shot and the elf-tip animation, and assigns their fields by hand. It then
 * registers the controller as a scene instance, sets watches on two script events and starts the
 * root. The tests advance time with Wait and PlayerLoop, fire animation clip events by name and
 * click colliders, then check which events fired and how often. PlayTheElfTips plays the whole tip
 * sequence and is shared by both lamp-order tests. The last two tests build their own objects for
 * the three-days content and the elf work loop.
 */
using System;
using NORVATEC.SpriteObject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PrologueTests : StageTest
{
    PrologueGameController ctrl;
    PrologueFirstShot firstShot;
    KeElfTipAnim keElf;
    /// <summary>
    /// Each collider's click callback calls the controller directly, so Click on it stands in for
    /// player input.
    /// </summary>
    ClickableCollider2D lampShade, lampLine;
    /// <summary>
    /// Each function returns how many times its watched event has been raised so far, so the tests
    /// compare counts before and after an action.
    /// </summary>
    Func<int> tipsStart, gamePlayEnd;

    public PrologueTests()
    {
        BootStage();
        // The root stays inactive until Start(root) at the end of the constructor, after every
        // field below has been assigned.
        var root = Obj("序幕", active: false);
        ctrl = root.Add<PrologueGameController>();
        var eyes = Obj("眼睛", root.transform);
        eyes.Add<SpriteRenderer>();
        ctrl.elfEyes = eyes.Add<SimpleSpriteObject>();
        // The elf starts hidden at (3, 0); the first test expects the tips to show it and the
        // second expects it to stay hidden.
        ctrl.elfGo = Obj("ke精灵", root.transform, 3, 0, active: false);
        ctrl.elfGo.Add<Rigidbody2D>();
        ctrl.elfGo.Add<Animator>();
        ctrl.lampOnAudioSource = root.Add<AudioSource>();
        ctrl.lampOffAudioSource = root.Add<AudioSource>();
        lampShade = Clickable("灯罩", root.transform, 0, 2, ctrl.OnLampShadeClicked);
        ctrl.lampShadeGO = Obj("灯罩图", root.transform);
        // Pulling the line calls both OnLampLineClicked and End; the tests show that the end event
        // is raised at once only if the tips have already played, and otherwise when they finish.
        lampLine = Clickable("拉绳", root.transform, 1, 1, () => { ctrl.OnLampLineClicked(); ctrl.End(); });

        firstShot = Add<PrologueFirstShot>("第一个镜头", root.transform);
        firstShot.lamp = Obj("灯", firstShot.transform);
        firstShot.everythingElse = Obj("其他", firstShot.transform);
        firstShot.animator = firstShot.gameObject.Add<Animator>();

        keElf = Add<KeElfTipAnim>("Ke精灵提示", root.transform);
        keElf.gameObject.Add<Animator>();
        keElf.cutAudioSource = keElf.gameObject.Add<AudioSource>();
        keElf.bubbleAudioSource = keElf.gameObject.Add<AudioSource>();

        // Registered so that code looking the controller up through the scene instance manager
        // finds this instance.
        Container.Resolve<SceneInstanceManager>().AddInstance(ctrl);
        // The watches are set before Start, so events raised during start-up are counted as well.
        tipsStart = Watch("Prologue_TipsAnimStart");
        gamePlayEnd = Watch("PrologueGamePlayEnd");
        Start(root);
    }

    /// <summary>
    /// Steps the tip animation through move-up, talk, ellipsis, bubble throw, bubble move, end talk
    /// and move-down in that order. It checks that the move-up continuation and both bubble events
    /// each fire exactly once, and that the tip object is gone two frames after its last clip
    /// event.
    /// </summary>
    void PlayTheElfTips()
    {
        var animator = keElf.GetComponent<Animator>();
        int continued = 0;
        // The continuation passed here only runs once the move-up clip event arrives, which the
        // next assertion checks.
        keElf.ScriptEvt_OnElfMoveUp(Continue(() => continued++));
        ClipEvent(keElf, "AnimEvt_OnElfMoveUpFinished");
        Assert.Equal(1, continued);
        keElf.ScriptEvt_OnElfTalkFinished();
        keElf.ScriptEvt_OnEllipsisFinished();
        var thrown = Watch("Prologue_ThrowLightBubbleEnd");
        ClipEvent(keElf, "AnimEvt_OnLightBubbleThrowFinished");
        keElf.ScriptEvt_StartMoveBubble();
        var moved = Watch("Prologue_MoveLightBubbleEnd");
        ClipEvent(keElf, "AnimEvt_OnBubbleMoveFinished");
        Assert.Equal((1, 1), (thrown(), moved()));
        keElf.ScriptEvt_OnEndBubbleTalk();
        // ConsumeTrigger reads and clears MoveDown, proving that ending the bubble talk set it.
        Assert.True(animator.ConsumeTrigger("MoveDown"));
        ClipEvent(keElf, "AnimEvt_OnElfMoveDownFinished");
        // The destroy takes effect a frame later; Unity's == null is then true for the destroyed
        // component.
        PlayerLoop.Run(2);
        Assert.True(keElf == null);
    }

    [Fact]
    public void TheProloguePlaysFromItsFirstShotToItsEnd()
    {
        int continued = 0;
        // StartHi hides the lamp at once, and after 1.6 s the rest of the shot is shown.
        firstShot.ScriptEvt_StartHi(Continue(() => continued++));
        Assert.False(firstShot.lamp.activeSelf);
        Wait(1.6f);
        Assert.True(firstShot.everythingElse.activeSelf);
        ctrl.ScriptEvt_FadeInElfEyes(Continue(() => continued++));
        Wait(1.1f);
        // After 1.1 s both continuations have run (2) and the eyes are fully faded in (alpha 1).
        Assert.Equal((2, 1f), (continued, ctrl.elfEyes.Alpha));

        // Clicking the shade starts the tips once and hides the shade image.
        Click(lampShade);
        Assert.Equal(1, tipsStart());
        Assert.False(ctrl.lampShadeGO.activeSelf);
        PlayTheElfTips();
        Assert.True(ctrl.elfGo.activeSelf);
        // The prologue has not ended yet, because the line has not been pulled.
        Assert.Equal(0, gamePlayEnd());

        Click(lampLine);
        // tipsStart stays at 1, so pulling the line after the tips does not start them again.
        Assert.Equal((1, 1), (tipsStart(), gamePlayEnd()));
    }

    [Fact]
    public void PullingTheLampLineFirstEndsThePrologueWhenTheTipsEnd()
    {
        Click(lampLine);
        Assert.Equal((1, 0), (tipsStart(), gamePlayEnd()));
        Click(lampShade); // the shade no longer answers once the line is pulled
        // The shade image is still shown, which confirms the click on the shade had no effect.
        Assert.True(ctrl.lampShadeGO.activeSelf);
        PlayTheElfTips();
        // In this order the elf is never shown.
        Assert.False(ctrl.elfGo.activeSelf);
        Assert.Equal(1, gamePlayEnd());
    }

    [Fact]
    public void TheThreeDaysContentShowsTheClockAndAClickRaisesItsEvent()
    {
        // The second argument reaches the content's face animator as a trigger of the same name,
        // and the day counter starts at 0.
        var leftScreen = Container.Resolve<LeftScreenController>();
        leftScreen.Set("LeftScreenContent_ThreeDays", "按闹钟");
        var content = leftScreen.contentParent.GetComponentInChildren<LeftScreenContent_ThreeDays>();
        Assert.True(content.faceAnimator.ConsumeTrigger("按闹钟"));
        Assert.Equal(0, content.animator.GetInteger("天数"));

        var menuMgr = Container.Resolve<MenuMgr>();
        // A flowchart block registered for ThreeDays_OnClockShow opens the clock menu, so the
        // AnimEvt_ShowClock clip event reaches the menu through the script manager.
        var showClock = Obj("ThreeDaysFlowchart").Add<Fungus.Flowchart>().AddBlock("ShowClock");
        showClock.AddAction(() => menuMgr.ShowMenu("ThreeDaysClockMenu", null));
        Container.Resolve<ScriptMgr>().RegisterEventBlock("ThreeDays_OnClockShow", showClock);
        var clockClicked = Watch("ThreeDays_OnClockClick");
        ClipEvent(content, "AnimEvt_ShowClock");
        Wait(1.5f);
        var menu = (ThreeDaysClockMenu)menuMgr.GetMenuController("ThreeDaysClockMenu");
        Assert.True(menu.gameObject.activeSelf);
        // The click goes to the button's world position through the pointer input, and three
        // frames let the event system deliver it.
        var at = menu.buttonGO.transform.position;
        PointerInput.Click(new Vector2(at.x, at.y));
        PlayerLoop.Run(3);
        Assert.Equal(1, clockClicked());
        // The menu hides itself within 1.5 s of the click.
        Wait(1.5f);
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void TheElvesWorkInALoopUntilTheScriptEndsIt()
    {
        var elf = Obj("精灵工作", active: false).Add<ElfWorkController>();
        elf.tweenDuration = 1;
        var transit = elf.gameObject.Add<CanvasGroupFadeTransition>();
        transit.fadeDuration = 0.5f;
        elf.transit = transit;
        elf.elfWorkingOnLight = Add<Image>("灯光", elf.transform);
        elf.elfLeft = new GameObject("左", typeof(RectTransform)).GetComponent<RectTransform>();
        elf.elfRight = new GameObject("右", typeof(RectTransform)).GetComponent<RectTransform>();
        Start(elf.gameObject);
        // OnCompleteParams hands back a counter of completion calls, read through done().
        elf.ScriptEvt_Start(OnCompleteParams(out var done));
        Wait(0.5f);
        // With a tween duration of 1, at 0.5 s the left elf is mid-walk at x 380 to 430. At 1.2 s
        // the walk has restarted, so x is back in 100 to 250.
        Assert.InRange(elf.elfLeft.anchoredPosition.x, 380, 430);
        Wait(0.7f); // the walk starts over
        Assert.InRange(elf.elfLeft.anchoredPosition.x, 100, 250);
        // End does not complete at once: with a 0.5 s fade the completion counter is still 0, and
        // it reaches 1 after 0.6 s.
        elf.ScriptEvt_End();
        Assert.Equal(0, done());
        Wait(0.6f);
        Assert.Equal(1, done());
        // Once ended, the loop no longer moves the elf.
        var stoppedAt = elf.elfLeft.anchoredPosition;
        Wait(1);
        Assert.Equal(stoppedAt, elf.elfLeft.anchoredPosition);
    }
}
