/*
 * Plays stage six, where a fish is carried across six pools as the player fills the pool just
 * ahead of it, and then the fish tank is tapped until it breaks. The constructor builds each
 * S6Water pool with its own level transform, full and empty sprites, and a clickable wired to that
 * pool's ClickEvt_OnClick. It also builds the tank and fish clickables, the two animators with
 * their event handlers, two crack objects and the sound lists. Tests drive the fish with "Next"
 * clip events and read each pool's Volume and the animator triggers. The file also holds the
 * OffBed stage test, which plays a separate chain of clips to completion.
 */
using System.Collections.Generic;
using NORVATEC.SpriteObject;
using UnityEngine;
using Xunit;

public class StageSixTests : StageTest
{
    /// <summary>
    /// The six water-up sound names below match this pool count, and the two crack sounds match the
    /// two crack objects.
    /// </summary>
    const int Pools = 6;
    StageSixController stage;
    List<S6Water> water = new List<S6Water>();
    List<ClickableCollider2D> poolClicks = new List<ClickableCollider2D>();
    AnimEventHandler fish, tank;
    ClickableCollider2D tankClick, fishClick;
    List<GameObject> cracks = new List<GameObject>();

    public StageSixTests()
    {
        BootStage(StageStateEnum.StageSix);
        stage = Build(() =>
        {
            var s = Add<StageSixController>("Stage6");
            for (int i = 0; i < Pools; i++)
            {
                // Pools step 1.5 apart from x -4: -4, -2.5, -1, 0.5, 2, 3.5.
                var w = Add<S6Water>("Water" + i, s.transform, i * 1.5f - 4, 0);
                // A filled pool's level is expected to end at local y 0, the second entry, half a
                // second (animMoveDuration) after its click.
                w.posList = new List<float> { -1, 0 };
                w.animMoveDuration = 0.5f;
                w.animDuration = 0.2f;
                w.waterTrans = Obj("Level", w.transform).transform;
                w.waterSprtObj = Add<SimpleSpriteObject>("Full", w.transform);
                w.emptyWaterSprtObj = Add<SimpleSpriteObject>("Empty", w.transform);
                w.clickable = Clickable("Click", w.transform, 0, 0, w.ClickEvt_OnClick);
                water.Add(w);
                poolClicks.Add(w.clickable);
            }
            // The tank clickable calls the last pool's click handler rather than one of its own.
            tankClick = Clickable("Tank", s.transform, 0, 3, water[Pools - 1].ClickEvt_OnClick);
            fishClick = Clickable("Fish", s.transform, 0, -3);
            fish = Animated("FishAnim", s.transform);
            tank = Animated("TankWater", s.transform);
            cracks.Add(Obj("Crack0", s.transform));
            cracks.Add(Obj("Crack1", s.transform));
            s.waterList = water;
            s.waterClickables = poolClicks;
            s.fishTankClickable = tankClick;
            s.fishClickable = fishClick;
            s.fishAnimator = fish.GetComponent<Animator>();
            s.fishAnimEventHandler = fish;
            s.fishTankWaterAnim = tank.GetComponent<Animator>();
            s.fishTankAnimEventHandler = tank;
            s.fishTankCrackSpriteList = cracks;
            s.deactiveGOsAtStart = new List<GameObject>();
            s.waterUpSfxList = new List<string> { "w0", "w1", "w2", "w3", "w4", "w5" };
            s.glassCrackSfxList = new List<string> { "c0", "c1" };
            return s;
        });
        PlayerLoop.Run(2);
    }

    /// <summary>
    /// Fetched on each use from the fish object's Animator.
    /// </summary>
    Animator FishAnimator => fish.GetComponent<Animator>();

    [Fact]
    public void WaterCarriesTheFishToTheTankWhichBreaksAndTheStageCompletes()
    {
        var done = OnComplete(stage);
        // Pool 0 starts full with the fish in it; about two seconds later the fish asks for
        // "Next".
        Assert.Equal(1, water[0].Volume);
        Wait(2);
        Assert.True(FishAnimator.ConsumeTrigger("Next"));
        ClipEvent(fish, "Next");

        for (int i = 1; i < Pools; i++)
        {
            Click(poolClicks[i]);
            Assert.Equal(1, water[i].Volume);
            Assert.True(FishAnimator.ConsumeTrigger("Next"));
            // From the third pool on, filling pool i drains pool i - 2. For example, filling pool
            // 2 leaves pool 0 at volume 0.
            if (i >= 2)
            {
                Assert.Equal(0, water[i - 2].Volume);
            }
            Wait(0.5f);
            Assert.Equal(0f, water[i].waterTrans.localPosition.y, 3);
            // The last pool gets no "Next"; the fish instead adds water to the tank, which drains
            // pool 4.
            if (i < Pools - 1)
            {
                ClipEvent(fish, "Next");
            }
        }
        ClipEvent(fish, "AddWaterToFishTank");
        Assert.Equal(0, water[Pools - 2].Volume);
        ClipEvent(fish, "ReachFishTank");

        // Three tank taps: the first shows crack 0, the second swaps it for crack 1, and the third
        // brings up the tank water clip.
        Click(tankClick);
        Assert.True(cracks[0].activeSelf);
        Click(tankClick);
        Assert.False(cracks[0].activeSelf);
        Assert.True(cracks[1].activeSelf);
        Click(tankClick);
        Assert.True(tank.gameObject.activeSelf);
        ClipEvent(tank, "WaitForClick");
        Click(fishClick);
        Assert.True(tank.GetComponent<Animator>().ConsumeTrigger("FishClicked"));
        ClipEvent(tank, "Complete");
        // Completion is only checked after a 60-second wait; the last test shows it is still false
        // straight after the tank's "Complete".
        Wait(60);
        Assert.True(done());
    }

    [Fact]
    public void MovesBeforeTheFishIsReadyOnTheOccupiedPoolOrOffTargetDoNotAdvance()
    {
        // Before the fish's first "Next" event, clicking a pool fills nothing.
        Click(poolClicks[1]);
        Assert.Equal(0, water[1].Volume);

        Wait(2);
        FishAnimator.ConsumeTrigger("Next");
        ClipEvent(fish, "Next");
        // Pool 0 already holds the fish, so clicking it leaves its volume at 1.
        Click(poolClicks[0]);
        Assert.Equal(1, water[0].Volume);

        // An off-target pool fills and drains the previous one, but it sets no "Next" for the
        // fish.
        Click(poolClicks[3]);
        Assert.Equal(1, water[3].Volume);
        Assert.Equal(0, water[0].Volume);
        Assert.False(FishAnimator.IsTriggerSet("Next"));

        // Filling the pool ahead of the fish drains the off-target pool and does set "Next".
        Click(poolClicks[1]);
        Assert.Equal(1, water[1].Volume);
        Assert.Equal(0, water[3].Volume);
        Assert.True(FishAnimator.IsTriggerSet("Next"));
    }

    [Fact]
    public void CompletionWaitsForBothTheEndingTrackAndTheTankClip()
    {
        var done = OnComplete(stage);
        Wait(2);
        ClipEvent(fish, "Next");
        for (int i = 1; i < Pools; i++)
        {
            Click(poolClicks[i]);
            ClipEvent(fish, "Next");
        }
        ClipEvent(fish, "ReachFishTank");
        // Runs cracks.Count + 1 = 3 taps: one per crack, then the break.
        for (int i = 0; i <= cracks.Count; i++)
        {
            Click(tankClick);
        }
        ClipEvent(tank, "Complete");
        // Even sent twice, "Complete" does not finish the stage before the wait.
        ClipEvent(tank, "Complete");
        Assert.False(done());
        Wait(60);
        Assert.True(done());
    }
}

/// <summary>
/// Plays the off-bed stage: feet to the ground, the medicine and glass clip, then a room that
/// scrolls with the pointer until the hand shows and the glass can be put down.
/// </summary>
public class OffBedTests : StageTest
{
    [Fact]
    public void OffBedPlaysThroughItsClipsToTheRoomAndCompletes()
    {
        BootStage();
        ClickableCollider2D med = null, glass = null, mirror = null;
        AnimEventHandler foot = null, medAndGlass = null, room = null;
        var stage = Build(() =>
        {
            var s = Add<OffBedController>("OffBed");
            foot = Animated("FootToGround", s.transform);
            medAndGlass = Animated("MedAndGlass", s.transform);
            room = Animated("Room", s.transform);
            med = Clickable("Med", medAndGlass.transform, -2, 0, s.ClickEvt_OnMedClicked);
            glass = Clickable("Glass", medAndGlass.transform, 2, 0, s.ClickEvt_OnGlassClicked);
            mirror = Clickable("GlassInMirror", room.transform, 0, 0, s.ClickEvt_OnGlassInMirrorClicked);
            var view = Add<ViewBoundsControl>("View", s.transform);
            view.content = room.transform;
            view.range = 0.1f;
            view.moveSpeed = 2;
            // A flat curve at 1, so scroll speed does not change with how far into the range the
            // pointer is.
            view.rangeToSpeedRatioCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            s.viewBoundControl = view;
            s.footToGroundGO = foot.gameObject;
            s.footToGroundAnimator = foot.GetComponent<Animator>();
            s.footToGroundAnimEventHandler = foot;
            s.medAndGlassGO = medAndGlass.gameObject;
            s.medAndGlassAniamtor = medAndGlass.GetComponent<Animator>();
            s.medAndGlassAnimEventHandler = medAndGlass;
            s.medGO = med.gameObject;
            s.glassGO = glass.gameObject;
            s.roomGO = room.gameObject;
            s.roomAnimator = room.GetComponent<Animator>();
            s.roomAnimEventHandler = room;
            // Together these two add up to a second, which the 1.5-second wait before the room
            // appears covers.
            s.waitAfterTakeMedAndWater = 0.5f;
            s.medWaterToRoomBlackFadeDuration = 0.5f;
            s.glassAppearContentX = 1;
            s.drinkWaterSfxContentX = 2;
            return s;
        });
        var done = OnComplete(stage);
        PlayerLoop.Run(2);
        Assert.True(foot.gameObject.activeSelf);
        Assert.False(medAndGlass.gameObject.activeSelf);

        ClipEvent(foot, "Finished");
        Assert.False(foot.gameObject.activeSelf);
        // The medicine is clicked twice, but the test checks "TakeMed" only once.
        Click(med);
        Click(med);
        Click(glass);
        var animator = medAndGlass.GetComponent<Animator>();
        Assert.True(animator.ConsumeTrigger("TakeMed"));
        Assert.True(animator.ConsumeTrigger("TakeGlass"));
        // Each of the two finished events hides only its own object; the room stays hidden until
        // the wait.
        ClipEvent(medAndGlass, "TakeGlassFinished");
        Assert.False(glass.gameObject.activeSelf);
        ClipEvent(medAndGlass, "TakeMedFinished");
        Assert.False(med.gameObject.activeSelf);
        Assert.False(room.gameObject.activeSelf);

        Wait(1.5f);
        Assert.True(room.gameObject.activeSelf);
        Assert.False(medAndGlass.gameObject.activeSelf);

        // The pointer at the right screen's right edge scrolls the room left, at its left edge
        // right, until the hand shows.
        var roomAnimator = room.GetComponent<Animator>();
        Input.SetMousePosition(new Vector3(Screen.width * 0.99f, Screen.height / 2f));
        PlayerLoop.Run(30);
        Assert.True(room.transform.localPosition.x < 0);
        Input.SetMousePosition(new Vector3(Screen.width * 0.51f, Screen.height / 2f));
        PlayerLoop.Run(30);
        Assert.False(roomAnimator.GetBool("ShowHand"));
        PlayerLoop.Run(60);
        Assert.True(roomAnimator.GetBool("ShowHand"));
        // Moving the pointer to the corner for a frame stops any scrolling before the mirror
        // click.
        Input.SetMousePosition(Vector3.zero);
        PlayerLoop.Step();
        Click(mirror);
        Assert.True(room.GetComponent<Animator>().ConsumeTrigger("PutGlass"));
        Assert.False(done());
        ClipEvent(room, "手放杯子结束");
        // Completion comes from the room clip's final event, not from the mirror click.
        Assert.True(done());
    }
}
