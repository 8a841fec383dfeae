/*
 * Builds a stage-five scene by hand in the constructor: one StageFiveController with five parts,
 * four S5Part puzzles made by Part<T> plus the photo part S5P5. The tests then drive it with
 * clicks, drags and waits to check the full play-through, tile swaps, the slides and the stick
 * slot. The fields keep the created tiles, draggables and markers so each test can reach them
 * directly. A puzzle is played as Open, then its moves, then Close, in that order. Tests that
 * start on a single part call Begin first, because they never send the curtain event that starts
 * the stage in the full run.
 */
using System.Collections.Generic;
using Fungus;
using NORVATEC.CompValueSetter;
using NORVATEC.SpriteObject;
using PELTARO.Steam;
using UnityEngine;
using Xunit;

public class StageFiveTests : StageTest
{
    StageFiveController stage;
    S5P1 p1;
    S5P2 p2;
    S5P3 p3;
    S5P4 p4;
    S5P5 p5;
    /// <summary>
    /// Kept in build order, not index order: tiles[0] has index 1, tiles[1] index 0 and tiles[2]
    /// index 2 (see the loop at the unit list).
    /// </summary>
    List<ClickableCollider2D> tiles = new List<ClickableCollider2D>();
    ClickableCollider2D turn;
    Draggable2D slideA, slideB, stick, photo;
    HoverStickTarget slot;
    List<Draggable2D> pieces = new List<Draggable2D>();
    Transform orig, left, right;

    /// <summary>
    /// Creates count renderers named name0, name1 and so on under parent; the photo part uses it
    /// for its three-element pal, dog and love lists.
    /// </summary>
    static List<SpriteRenderer> Renderers(string name, Transform parent, int count)
    {
        var list = new List<SpriteRenderer>();
        for (int i = 0; i < count; i++)
        {
            list.Add(Add<SpriteRenderer>(name + i, parent));
        }
        return list;
    }

    /// <summary>
    /// Fills the fields every S5Part shares: a clickable mess with a renderer, the one-mess
    /// transform and animator, and a puzzle sprite object whose transform becomes the parent of
    /// that part's units.
    /// </summary>
    static T Part<T>(Transform stage) where T : S5Part
    {
        var p = Add<T>(typeof(T).Name, stage);
        p.messClickable = Clickable("Mess", p.transform, 0, 6);
        p.messClickable.gameObject.AddComponent<SpriteRenderer>();
        p.messTrans = p.messClickable.transform;
        p.messPointerDownScale = 0.9f;
        p.oneMessTrans = Obj("OneMess", p.transform).transform;
        p.puzzlePO = Add<SimpleSpriteObject>("Puzzle", p.transform, 0, -2);
        p.oneMessAnimator = Animated("OneMessAnim", p.transform).GetComponent<Animator>();
        return p;
    }

    public StageFiveTests()
    {
        // Set before the stage boots; the achievement assertions read
        // PELTAROSteamSDK.Instance.Achievements.
        SteamInit.Initialized = true;
        BootStage(StageStateEnum.StageFive);
        stage = Build(() =>
        {
            var s = Add<StageFiveController>("Stage5");
            p1 = Part<S5P1>(s.transform);
            p1.messStartScale = 0.5f;
            p1.unitRefList = new List<S5P1.UnitRef>();
            // Units are listed with indices 1, 0, 2. The full run clicks tiles[0] then tiles[1],
            // swapping indices 1 and 0, and the part closes; the swap test shows that swapping 1
            // and 2 instead does not solve.
            foreach (int index in new[] { 1, 0, 2 })
            {
                var tile = Clickable("Tile" + index, p1.puzzlePO.transform, 0, 0);
                tiles.Add(tile);
                p1.unitRefList.Add(new S5P1.UnitRef { index = index, unitTrans = tile.transform, selectedUnitGO = Obj("Selected", tile.transform) });
            }
            p1.cancelClickable2D = Clickable("Cancel", p1.transform, 6, -7);
            var line = Add<SimpleAnimByRef>("Line", p1.transform);
            line.spriteRefList = new List<Sprite>();
            p1.lineSimpleAnim = line;

            p2 = Part<S5P2>(s.transform);
            turn = Clickable("Turn", p2.puzzlePO.transform, 0, 0);
            // One unit at rotation 3; a single click on it in the full run is enough for Close to
            // succeed.
            p2.unitRefList = new List<S5P2.UnitRef> { new S5P2.UnitRef { unitTrans = turn.transform, rotation = 3 } };

            p3 = Part<S5P3>(s.transform);
            p3.snakeHeadClickable = Clickable("SnakeHead", p3.transform, 6, -7);
            p3.snakeHeadClickable.gameObject.AddComponent<SpriteRenderer>();
            p3.snakeHeadAnimator = p3.snakeHeadClickable.gameObject.AddComponent<Animator>();
            p3.additionalUnitSR = Add<SpriteRenderer>("Extra", p3.transform);
            slideA = Draggable("A", p3.puzzlePO.transform, 0, 0);
            slideB = Draggable("B", p3.puzzlePO.transform, 0, 0);
            // slideA sits at pos 1 and slideB at pos 3. In the slide test a click on slideB leaves
            // its x at 0, while a click on slideA moves it to y 2.66, so only a unit next to the
            // gap moves.
            p3.unitRefList = new List<S5P3.UnitRef>
            {
                new S5P3.UnitRef { unitTrans = slideA.transform, index = 4, pos = 1 },
                new S5P3.UnitRef { unitTrans = slideB.transform, index = 3, pos = 3 },
            };

            p4 = Part<S5P4>(s.transform);
            stick = Draggable("Stick", p4.puzzlePO.transform, -5, 0);
            stick.gameObject.AddComponent<TransWorldPos>();
            stick.gameObject.AddComponent<HoverStickAdjuster>();
            // A kinematic body ignores gravity, so the stick stays where it is dragged, and it
            // gives the trigger collider on the slot a rigidbody to report contacts with.
            stick.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            slot = Add<HoverStickTarget>("Slot", p4.puzzlePO.transform, 3, 0);
            slot.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            p4.unitRefList = new List<S5P4.UnitRef> { new S5P4.UnitRef { unitTrans = stick.transform } };
            p4.targetList = new List<HoverStickTarget> { slot };

            p5 = Add<S5P5>("P5", s.transform);
            p5.photoPartTargetList = new List<S5PhotoPartDraggableTarget>();
            p5.photoPartList = new List<SpriteRenderer>();
            // Two photo pieces: i = 0 puts the piece at x -6 and its target at x -1, i = 1 the
            // piece at x 6 and its target at x 1, all at y 5; each target has radius 0.5 and is
            // tied to its own piece.
            for (int i = 0; i < 2; i++)
            {
                var piece = Draggable("Piece" + i, p5.transform, 12 * i - 6, 5);
                var target = Add<S5PhotoPartDraggableTarget>("Target" + i, p5.transform, 2 * i - 1, 5);
                target.draggable2D = piece;
                target.radius = 0.5f;
                target.transWorldPos = piece.gameObject.AddComponent<TransWorldPos>();
                pieces.Add(piece);
                p5.photoPartTargetList.Add(target);
                p5.photoPartList.Add(piece.GetComponent<SpriteRenderer>());
            }
            // Markers for the photo's rest point and its two sides, at x 0, -4 and 4 on y -4; the
            // photo itself starts at the rest point.
            p5.photoOrigX = orig = Obj("Orig", p5.transform, 0, -4).transform;
            p5.photoLeftX = left = Obj("Left", p5.transform, -4, -4).transform;
            p5.photoRightX = right = Obj("Right", p5.transform, 4, -4).transform;
            p5.photoDragTargetZone = 0.1f;
            p5.leaveStartAlpha = 0.2f;
            photo = p5.photoDraggable = Draggable("Photo", p5.transform, 0, -4);
            p5.photoPos = photo.gameObject.AddComponent<TransWorldPos>();
            p5.photoClampAdjuster = photo.gameObject.AddComponent<ClampTransXAdjuster>();
            p5.cloth = Add<SpriteRenderer>("Cloth", p5.transform);
            p5.fullPhoto = Add<SpriteRenderer>("FullPhoto", p5.transform);
            p5.sad = Add<SpriteRenderer>("Sad", p5.transform);
            p5.yellowSprite = Add<SpriteRenderer>("Yellow", p5.transform);
            p5.palSpriteList = Renderers("Pal", p5.transform, 3);
            p5.dogSpriteList = Renderers("Dog", p5.transform, 3);
            p5.loveSpriteList = Renderers("Love", p5.transform, 3);
            p5.waterInTheEnd = Obj("Water", p5.transform);
            p5.waterTrans = p5.waterInTheEnd.transform;
            p5.waterTransMoveTarget = Obj("WaterTop", p5.transform, 0, 5).transform;

            s.stagePartList = new List<StagePart> { p1, p2, p3, p4, p5 };
            return s;
        });
        PlayerLoop.Run(2);
    }

    /// <summary>The mess fades in; a click on it shows the puzzle, which takes input once faded in.</summary>
    void Open(S5Part p)
    {
        Wait(1.1f);
        Click(p.messClickable);
        Wait(1.6f);
    }

    /// <summary>The solved puzzle fades, the one-mess clip plays and its Complete event ends the part.</summary>
    static void Close(S5Part p)
    {
        Wait(3.5f);
        // Holds only after the part's puzzle has been solved; an unsolved part leaves the Play
        // trigger unset and this assertion fails.
        Assert.True(p.oneMessAnimator.ConsumeTrigger("Play"));
        ClipEvent(p.oneMessAnimator.GetComponent<AnimEventHandler>(), "Complete");
        Wait(0.6f);
    }

    static void Begin(StagePart p)
    {
        p.gameObject.SetActive(true);
        p.OnPartStart();
    }

    [Fact]
    public void FivePuzzlesAndThePhotoPlayToTheEndAndTheStageCompletes()
    {
        // Stays false until two seconds after the water shows at the very end.
        var done = OnComplete(stage);
        Assert.False(p1.gameObject.activeSelf);
        // Before this event the first part is inactive; the event is what starts it.
        stage.ScriptEvt_OnShowCurtainFinished(new StringObjectDictionary());
        Open(p1);
        Click(tiles[0]);
        Click(tiles[1]);
        Close(p1);
        Assert.False(p1.gameObject.activeSelf);

        Open(p2);
        Click(turn);
        Close(p2);

        Open(p3);
        Click(slideA);
        Close(p3);
        // Here the slide part is solved with a single move; the slide test, which uses many more
        // moves, checks the achievement is then not granted.
        Assert.Contains("Challenge_S5MinSteps", PELTAROSteamSDK.Instance.Achievements);

        Open(p4);
        Drag(stick, slot.transform.position, 24);
        // The stick snaps to the slot's x of 3.
        Assert.Equal(3f, stick.transform.localPosition.x, 3);
        Close(p4);

        Assert.True(p5.gameObject.activeSelf);
        Drag(pieces[0], new Vector3(-1, 5, 0));
        Drag(pieces[1], new Vector3(1, 5, 0));
        // Once both pieces are dropped on their targets, dragging is switched off.
        Assert.False(pieces[0].enabled);
        Wait(7.5f);
        Assert.True(p5.sad.gameObject.activeSelf);
        // The photo goes to a side and back three times, left, right, right, with 7.5 s after
        // each, before the water shows.
        foreach (var target in new[] { left, right, right })
        {
            Drag(photo, target.position);
            Drag(photo, orig.position);
            Wait(7.5f);
        }
        Assert.True(p5.waterInTheEnd.activeSelf);
        Assert.False(done());
        Wait(2);
        Assert.True(done());
    }

    [Fact]
    public void SwapsSelectCancelAndOnlyTheRightOrderSolves()
    {
        Begin(p1);
        Open(p1);
        Click(tiles[0]);
        Assert.True(p1.unitRefList[0].selectedUnitGO.activeSelf);
        Click(p1.cancelClickable2D);
        Assert.False(p1.unitRefList[0].selectedUnitGO.activeSelf);

        Click(tiles[0]);
        Click(tiles[2]);
        Wait(0.6f);
        // tiles[0] and tiles[2] (indices 1 and 2) have swapped, and tiles[0] now sits at x 2.66.
        Assert.Equal(2.66f, tiles[0].transform.localPosition.x, 3);
        Wait(3.5f);
        // Even after the full close time the Play trigger is unset, since this swap leaves the
        // order wrong.
        Assert.False(p1.oneMessAnimator.IsTriggerSet("Play"));
        // The part still takes a new selection after a swap that did not solve.
        Click(tiles[1]);
        Assert.True(p1.unitRefList[1].selectedUnitGO.activeSelf);
    }

    [Fact]
    public void SlidesOnlyIntoTheGapAResetPutsThemBackAndMoreThanSixStepsEarnNothing()
    {
        Begin(p3);
        Open(p3);
        Click(slideB);
        Wait(0.3f);
        // slideB is not next to the gap, so its click moves nothing.
        Assert.Equal(0f, slideB.transform.localPosition.x, 3);
        Click(slideA);
        Wait(0.3f);
        Assert.Equal(2.66f, slideA.transform.localPosition.y, 3);

        // The snake head resets the slides: 0.7 s later slideB stands at x -2.66.
        Click(p3.snakeHeadClickable);
        Wait(0.7f);
        Assert.Equal(-2.66f, slideB.transform.localPosition.x, 3);
        // Six more moves of slideB and a final move of slideA solve the part, but with too many
        // steps to earn the min-steps achievement.
        for (int i = 0; i < 6; i++)
        {
            Click(slideB);
            Wait(0.3f);
        }
        Click(slideA);
        Close(p3);
        Assert.DoesNotContain("Challenge_S5MinSteps", PELTAROSteamSDK.Instance.Achievements);
    }

    [Fact]
    public void AStickOffItsSlotOrTurnedDoesNotSolveUntilPlacedAndTurnedBack()
    {
        // Set before Begin so the stick starts turned.
        p4.unitRefList[0].rotation = 3;
        Begin(p4);
        Open(p4);
        // Dropped away from the slot, the stick has no position.
        Drag(stick, new Vector3(-5, 4, 0));
        Assert.Null(p4.unitRefList[0].pos);
        Drag(stick, slot.transform.position, 24);
        // On the slot, pos is 0, the slot's index in targetList.
        Assert.Equal(0, p4.unitRefList[0].pos);
        Wait(3.5f);
        // Placed but still turned, so the part is not solved.
        Assert.False(p4.oneMessAnimator.IsTriggerSet("Play"));
        // One click turns the stick from rotation 3 to 0, and then the part closes.
        Click(stick);
        Wait(0.6f);
        Assert.Equal(0, p4.unitRefList[0].rotation);
        Close(p4);
    }
}
