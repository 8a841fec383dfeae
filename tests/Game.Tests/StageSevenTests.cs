/*
 * Plays stage seven through its four parts with simulated clicks, drags, waits and clip events. It
 * checks that each part switches itself off and the next takes over, until the flowchart's
 * completion block runs. The constructor builds every part inside Build and wires its serialized
 * fields to test-made clickables, draggables and animators. It keeps those objects in fields so
 * input can be aimed at them. PlayPartOne and PlayPartThreeClicks are shared sequences. The two
 * focused tests jump ahead by calling a part's onPartComplete directly, after PlayPartOne has
 * already ended part one.
 */
using System.Collections.Generic;
using Fungus;
using NORVATEC.CompValueSetter;
using NORVATEC.SpriteObject;
using UnityEngine;
using Xunit;

public class StageSevenTests : StageTest
{
    StageSevenController stage;
    ClickableCollider2D prop, hanging, closedCurtain, moonball, shelf, box;
    Draggable2D rotatedProp, bg1, window, openedCurtain, bg3;
    /// <summary>
    /// The three wood clickables, in the order part three wants them tapped; the same list is
    /// handed to the part as its clickableList.
    /// </summary>
    List<ClickableCollider2D> order = new List<ClickableCollider2D>();
    List<ClickableCollider2D> balls = new List<ClickableCollider2D>();
    /// <summary>
    /// Index-matched with balls: ballClips[i] is the animator and event handler for balls[i].
    /// </summary>
    List<AnimEventHandler> ballClips = new List<AnimEventHandler>();
    AnimEventHandler p3Clip, endClip;

    public StageSevenTests()
    {
        // Records StageSeven as the latest stage before any stage object is built or wakes.
        BootStage(StageStateEnum.StageSeven);
        stage = Build(() =>
        {
            var s = Add<StageSevenController>("Stage7");

            var p1 = s.partOne = Add<StageSevenPartOne>("P1", s.transform);
            prop = Clickable("Prop", p1.transform, 0, 3);
            rotatedProp = Draggable("PropRotated", p1.transform, 0, 3);
            // The rotated prop's local x is clamped to [-6, 6]; PlayPartOne expects it to come to
            // rest at exactly 6 after the hanging click.
            var clamp = rotatedProp.gameObject.AddComponent<ClampTransLocalXAdjuster>();
            clamp.minX = -6;
            clamp.maxX = 6;
            hanging = Clickable("Hanging", p1.transform, -6, 3);
            bg1 = Draggable("BG", p1.transform, 0, -3);
            p1.pairList = new List<StageSevenPartOne.ClickPair> { new StageSevenPartOne.ClickPair { orig = prop, rotated = rotatedProp } };
            p1.clickedList = new List<ClickableCollider2D> { hanging };
            p1.draggableBG = bg1;
            // The drag in PlayPartOne ends at x 4.5, just past this value.
            p1.rightX = 4;
            p1.clickUpY = 6;
            p1.bgDragDuration = 0.5f;
            p1.bgDragTargetLength = 20;

            var p2 = s.partTwo = Add<StageSevenPartTwo>("P2", s.transform);
            var windows = Obj("Windows", p2.transform);
            window = Draggable("Window", windows.transform, -6, -1);
            // Together these make a window dropped within 0.5 of local y 2 end at 2. The test
            // drops it at 1.8, which is 0.2 away, and expects 2.
            var stick = window.gameObject.AddComponent<StickToCenterInAreaYAdjuster>();
            stick.centerLocalY = 2;
            stick.areaY = 0.5f;
            window.gameObject.AddComponent<TransWorldPos>();
            closedCurtain = Clickable("右褶皱", p2.transform, -3, 0);
            openedCurtain = Draggable("Opened", p2.transform, -3, 0);
            // After the opened curtain is dragged to x 1, past openedCurtainRightX 0.5, the test
            // expects it to end at targetX 3 a second later.
            var lerp = openedCurtain.gameObject.AddComponent<S7P2LerpToPosX>();
            lerp.origX = -3;
            lerp.targetX = 3;
            lerp.transWorldPos = openedCurtain.gameObject.AddComponent<TransWorldPos>();
            p2.draggable2DList = new List<Draggable2D> { window };
            p2.windowsGO = windows;
            p2.S7P2ClosedCutainSO = Add<SimpleSpriteObject>("ClosedCurtains", p2.transform);
            p2.S7P2ClosedCurtainList = new List<ClickableCollider2D> { closedCurtain };
            p2.S7P2OpenedCurtainList = new List<Draggable2D> { openedCurtain };
            p2.lightOnCurtain = Add<SpriteRenderer>("Light", p2.transform);
            p2.staticWindowClickableList = new List<ClickableCollider2D>();
            p2.openedCurtainRightX = 0.5f;

            var p3 = s.partThree = Add<StageSevenPartThree>("P3", s.transform);
            p3Clip = Animated("P3Anim", p3.transform);
            p3.scaleUpSRList = new List<SpriteRenderer>();
            // Woods sit at x -6, -4 and -2. Each one's SpriteRenderer goes into scaleUpSRList at
            // the same index as the wood in order.
            for (int i = 0; i < 3; i++)
            {
                order.Add(Clickable("Wood" + i, p3.transform, -6 + 2 * i, -4));
                p3.scaleUpSRList.Add(order[i].gameObject.AddComponent<SpriteRenderer>());
            }
            moonball = Clickable("Moonball", p3.transform, 2, -4);
            shelf = Clickable("Shelf", p3.transform, 4, -4);
            bg3 = Draggable("BG3", p3.transform, 0, -1);
            p3.animator = p3Clip.GetComponent<Animator>();
            p3.clickableList = order;
            p3.bgDraggable2D = bg3;
            p3.failGO = Obj("Fail", p3.transform);
            p3.moonballColli = moonball;
            p3.shelfColli = shelf;
            p3.moonballScaleSR = Add<SpriteRenderer>("MoonballScale", p3.transform);
            p3.shelfScaleSR = Add<SpriteRenderer>("ShelfScale", p3.transform);
            p3.rightX = 4;
            p3.bgDragDuration = 0.5f;
            p3.bgDragTargetLength = 20;
            // The failure test waits one second (this duration) and expects the animator speed to
            // have reached maxAnimatorSpeedUp, 3.
            p3.animatorSpeedUpDuration = 1;
            p3.maxAnimatorSpeedUp = 3;

            var p4 = s.partFour = Add<StageSevenPartFour>("P4", s.transform);
            var clickGO = Obj("Balls", p4.transform);
            p4.colorAnimatorList = new List<Animator>();
            // Two balls at (-7, 1) and (-7, 3) under clickGO. The same index links a ball, its
            // clip handler and its colour animator.
            for (int i = 0; i < 2; i++)
            {
                balls.Add(Clickable("Ball" + i, clickGO.transform, -7, 1 + 2 * i));
                ballClips.Add(Animated("BallAnim" + i, p4.transform));
                p4.colorAnimatorList.Add(ballClips[i].GetComponent<Animator>());
            }
            endClip = Animated("End", p4.transform);
            // The box is a child of the end clip, so it can only be clicked once the end object is
            // active.
            box = Clickable("Box", endClip.transform, 7, 3);
            p4.colorClickableList = balls;
            p4.animEventHandlerList = ballClips;
            p4.endAnimator = endClip.GetComponent<Animator>();
            p4.endAnimEvtHandler = endClip;
            p4.clickGO = clickGO;
            p4.boxClickable = box;
            return s;
        });
        // Two frames let Start run on the freshly woken objects before any input.
        PlayerLoop.Run(2);
    }

    /// <summary>
    /// Clicking the prop shows its rotated copy, which is dragged right past rightX. Clicking
    /// hanging then keeps the background undraggable until, about a second later, the rotated prop
    /// has settled at the clamp's 6. The background is then dragged and bgDragDuration is waited
    /// out.
    /// </summary>
    void PlayPartOne()
    {
        Click(prop);
        Assert.True(rotatedProp.gameObject.activeSelf);
        Drag(rotatedProp, new Vector3(4.5f, 3, 0));
        Click(hanging);
        Assert.False(bg1.DragEnabled);
        Wait(1);
        Assert.Equal(6f, rotatedProp.transform.localPosition.x, 3);
        Assert.True(bg1.DragEnabled);
        Drag(bg1, new Vector3(0, -4.8f, 0));
        Wait(0.5f);
    }

    void PlayPartThreeClicks()
    {
        // Each click must set the trigger named from its position: i = 0 gives "1To2", i = 1
        // "2To3", i = 2 "3To4".
        for (int i = 0; i < order.Count; i++)
        {
            Click(order[i]);
            Assert.True(p3Clip.GetComponent<Animator>().ConsumeTrigger($"{i + 1}To{i + 2}"));
        }
    }

    [Fact]
    public void AllFourPartsPlayToTheEndAndTheStageCompletes()
    {
        // The completion listener is set before play, so the block can be seen running at the end.
        var done = OnComplete(stage);
        PlayPartOne();
        Assert.False(stage.partOne.gameObject.activeSelf);

        Drag(window, new Vector3(-6, 1.8f, 0));
        Assert.Equal(2f, window.transform.localPosition.y, 3);
        Wait(1);
        // activeInHierarchy passes whether the window itself or its parent windows object was
        // switched off.
        Assert.False(window.gameObject.activeInHierarchy);
        Click(closedCurtain);
        Assert.False(stage.partTwo.lightOnCurtain.gameObject.activeSelf);
        Drag(openedCurtain, new Vector3(1, 0, 0));
        Wait(1);
        Assert.Equal(3f, openedCurtain.transform.localPosition.x, 3);
        Assert.False(stage.partTwo.gameObject.activeSelf);

        PlayPartThreeClicks();
        // The animator's clip events enable the moonball and then the shelf clickable; each click
        // only counts after its event.
        ClipEvent(p3Clip, "EnableBallClickable");
        Click(moonball);
        ClipEvent(p3Clip, "EnableShelfClickable");
        Click(shelf);
        var animator = p3Clip.GetComponent<Animator>();
        Assert.True(animator.ConsumeTrigger("12To13"));
        Assert.True(animator.ConsumeTrigger("13To14"));
        ClipEvent(p3Clip, "DragBG");
        Drag(bg3, new Vector3(0, -4.8f, 0));
        Wait(0.5f);
        Assert.False(stage.partThree.gameObject.activeSelf);

        // Each ball needs two clicks: one to start it, and one after its clip reports it in the
        // answer area. Its "Clicked" event then finishes it.
        for (int i = 0; i < balls.Count; i++)
        {
            Click(balls[i]);
            ClipEvent(ballClips[i], "IntoAnswerArea");
            Click(balls[i]);
            ClipEvent(ballClips[i], "Clicked");
        }
        Wait(2.5f);
        Assert.False(balls[0].gameObject.activeSelf);
        Assert.True(endClip.gameObject.activeSelf);
        Click(box);
        Assert.True(endClip.GetComponent<Animator>().ConsumeTrigger("Leave"));
        // The box click only sets "Leave"; completion waits for the end clip's "Complete" event.
        Assert.False(done());
        ClipEvent(endClip, "Complete");
        Assert.True(done());
    }

    [Fact]
    public void TappingOutOfOrderFailsUntilTheRestartClip()
    {
        PlayPartOne();
        stage.partTwo.onPartComplete();
        var animator = p3Clip.GetComponent<Animator>();
        // Tapping wood 2 straight after wood 0 skips wood 1 and sets "Failed".
        Click(order[0]);
        Click(order[2]);
        Assert.True(animator.ConsumeTrigger("Failed"));
        // While failed, the correct next wood sets nothing.
        Click(order[1]);
        Assert.False(animator.IsTriggerSet("2To3"));
        Wait(1);
        Assert.Equal(3f, animator.speed, 3);

        // The restart clip event brings the speed back to 1 from its sped-up 3.
        ClipEvent(p3Clip, "Restart");
        Assert.Equal(1f, animator.speed);
        // Consumes the "1To2" left set by the click before the failure, so the check in
        // PlayPartThreeClicks must be met by a new click.
        animator.ConsumeTrigger("1To2");
        PlayPartThreeClicks();
    }

    [Fact]
    public void ABallClickedOutsideTheAnswerAreaOnlyPausesAndResumes()
    {
        PlayPartOne();
        // Ending parts two and three directly brings the balls of part four into play without
        // playing those parts.
        stage.partTwo.onPartComplete();
        stage.partThree.onPartComplete();
        var ballAnimator = ballClips[0].GetComponent<Animator>();
        Click(balls[0]);
        Assert.True(ballAnimator.ConsumeTrigger("Clicked"));
        // Without the "IntoAnswerArea" event, a second click pauses the ball's animator (speed 0)
        // and a third resumes it, setting no new trigger.
        Click(balls[0]);
        Assert.Equal(0f, ballAnimator.speed);
        Click(balls[0]);
        Assert.Equal(1f, ballAnimator.speed);
        Assert.False(ballAnimator.IsTriggerSet("Clicked"));
        ClipEvent(ballClips[0], "Clicked");
        Wait(3);
        // Even after "Clicked" and three seconds, the end clip stays hidden, because this ball
        // never reached the answer area.
        Assert.False(endClip.gameObject.activeSelf);
    }
}
