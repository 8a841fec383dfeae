/*
 * Builds stage one by hand under a StageOneGameController: an hourglass, a sheep group, a tree,
 * four animals each with a body and a clock to click, the music scroller and the end scene. It
 * then plays the stage through the clocks, the hourglass, the tree and the melody.
 * PlayToTheSheetMusic is the shared opening, up to the point where the animal bodies take notes.
 * The two tests then play the twelve-note Melody correctly, or with wrong notes first. The
 * dictionaries key each animal's puzzle, body clickable and clock clickable by its type.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StageOneTests : StageTest
{
    StageOneGameController ctrl;
    StageOneHourGlass hourGlass;
    StageOneSheepGenerator sheep;
    Animator treeAnimator;
    ClickableCollider2D scroller, stand;
    GameObject endStageGO;
    readonly Dictionary<StageOneAnimalEnum, StageOnePuzzle> animals = new Dictionary<StageOneAnimalEnum, StageOnePuzzle>();
    readonly Dictionary<StageOneAnimalEnum, ClickableCollider2D> clocks = new Dictionary<StageOneAnimalEnum, ClickableCollider2D>();
    readonly Dictionary<StageOneAnimalEnum, ClickableCollider2D> bodies = new Dictionary<StageOneAnimalEnum, ClickableCollider2D>();
    System.Func<int> completed;

    static readonly StageOneAnimalEnum F = StageOneAnimalEnum.Frog, D = StageOneAnimalEnum.Dog,
        B = StageOneAnimalEnum.Bird, C = StageOneAnimalEnum.Cat;
    /// <summary>
    /// The twelve notes the bodies must be clicked in; a wrong note starts the line over.
    /// </summary>
    static readonly StageOneAnimalEnum[] Melody = { F, F, D, F, F, D, F, D, B, C, C, D };

    public StageOneTests()
    {
        BootStage();
        var root = Obj("StageOne", active: false);
        ctrl = root.Add<StageOneGameController>();
        // Completion follows about a second after the bark event; the end test sees it after a 1.1
        // s wait.
        ctrl.endDelaySeconds = 1;
        ctrl.puzzleList = new List<StageOnePuzzle>();

        hourGlass = Add<StageOneHourGlass>("沙漏", root.transform);
        hourGlass.duration = 0.1f;
        hourGlass.hourGlassdefaultGO = Obj("默认", hourGlass.transform);
        var jump = Obj("跳", hourGlass.transform, active: false).Add<StageOneHourGlassJump>();
        jump.anim = jump.gameObject.Add<Animator>();
        hourGlass.hourGlassJumpGO = jump.gameObject;
        stand = Clickable("立", hourGlass.transform, 0, -3, hourGlass.ClickEvt_HourGlassClicked);
        stand.gameObject.SetActive(false);
        jump.hourGlassStandGO = hourGlass.hourGlassStandGO = stand.gameObject;
        var down = Obj("倒", hourGlass.transform, active: false);
        hourGlass.hourGlassDownGO = down;
        ctrl.hourGlassDownAnimEventHandler = down.Add<AnimEventHandler>();

        sheep = Add<StageOneSheepGenerator>("羊群", root.transform);
        Obj("羊", sheep.transform);
        var tree = Obj("树", root.transform);
        treeAnimator = ctrl.treeAnimator = tree.Add<Animator>();
        tree.Add<StageOneTreeAnim>();

        float x = -3;
        // Places Cat, Frog, Dog and Bird at x -3, -1, 1 and 3, with each clock above its animal at
        // y 3.
        foreach (var type in new[] { C, F, D, B })
        {
            var go = Obj(type.ToString(), root.transform, x, 0);
            var animator = go.Add<Animator>();
            StageOnePuzzle puzzle = type == C ? go.Add<StageOneCat>() : type == F ? go.Add<StageOneFrog>()
                : type == D ? (StageOnePuzzle)go.Add<StageOneDog>() : go.Add<StageOneBird>();
            StageOneAnimalBaseAnim anim = type == C ? go.Add<StageOneCatAnim>() : type == F ? go.Add<StageOneFrogAnim>()
                : type == D ? (StageOneAnimalBaseAnim)go.Add<StageOneDogAnim>() : go.Add<StageOneBirdAnim>();
            anim.barkAudioFiles = new List<string> { "bark" };
            // The animator goes into the field named animator on the puzzle's runtime type, found
            // by reflection.
            puzzle.GetType().GetField("animator").SetValue(puzzle, animator);
            puzzle.animalType = type;
            var body = Clickable(type + "身体", go.transform, 0, 0, puzzle.UIEvt_OnAnimalClick);
            puzzle.animalCollider = body.GetComponent<Collider2D>();
            // Bodies start disabled; by the end of the melody the frog's collider is disabled
            // again.
            puzzle.animalCollider.enabled = false;
            // A clock click sends OnClockClicked to its puzzle.
            var clock = Clickable(type + "钟", root.transform, x, 3, () => puzzle.SendMessage("OnClockClicked"));
            ctrl.puzzleList.Add(animals[type] = puzzle);
            bodies[type] = body;
            clocks[type] = clock;
            x += 2;
        }

        scroller = Clickable("乐谱", root.transform, 0, -2, ctrl.UIEvt_OnClickScroller);
        scroller.gameObject.SetActive(false);
        ctrl.scrollerAnim = scroller.gameObject.Add<Animator>();
        ctrl.scrollerAnimEventHandler = scroller.gameObject.Add<AnimEventHandler>();
        ctrl.scrollerCollider = scroller.GetComponent<BoxCollider2D>();
        ctrl.scrollerCollider.enabled = false;
        ctrl.blueMask = Add<SpriteRenderer>("蓝色遮罩", root.transform);
        endStageGO = ctrl.endStageGO = Obj("终场", root.transform, active: false);
        var endAnim = endStageGO.Add<StageOneEndStageAnim>();
        endAnim.endStageAnimator = endStageGO.Add<Animator>();
        endAnim.stageMoveAS = endStageGO.Add<AudioSource>();

        Bind(ctrl);
        Bind(hourGlass);
        Bind(sheep);
        ctrl.ScriptEvt_SetOnComplete(OnCompleteParams(out completed));
        Start(root);
    }

    void PlayToTheSheetMusic()
    {
        // Cat is tapped twice, so these four taps cover only three animals and the jump stays
        // hidden until Bird's clock is tapped.
        foreach (var type in new[] { C, C, F, D })
            Click(clocks[type]);
        Assert.False(hourGlass.hourGlassJumpGO.activeSelf); // a clock tapped twice counts once
        Click(clocks[B]);
        Assert.True(hourGlass.hourGlassJumpGO.activeSelf);
        ClipEvent(hourGlass.hourGlassJumpGO.transform, "AnimEvt_OnJumpAnimationFinished");
        // Four taps on the standing hourglass, 0.6 s apart, bring out the down state.
        for (int i = 0; i < 4; i++)
        {
            Click(stand);
            Wait(0.6f);
        }
        Assert.True(hourGlass.hourGlassDownGO.activeSelf);
        ClipEvent(ctrl.hourGlassDownAnimEventHandler, "Down");
        Assert.True(treeAnimator.ConsumeTrigger("grow"));
        ClipEvent(treeAnimator, "AnimEvt_OnTreeGrowFinished");
        // Every animal must get ToTree and finish its own jump before the scroller appears.
        foreach (var animal in animals.Values)
        {
            Assert.True(animal.GetComponent<Animator>().ConsumeTrigger("ToTree"));
            ClipEvent(animal, "AnimEvt_OnAnimalStartToMove");
            ClipEvent(animal, $"AnimEvt_{animal.animalType}JumpTreeFinished");
        }
        // After 2.6 s no sheep remain and the scroller is shown.
        Wait(2.6f);
        Assert.Equal(0, sheep.transform.childCount);
        Assert.True(scroller.gameObject.activeSelf);
        ClipEvent(ctrl.scrollerAnimEventHandler, "Stop");
        Click(scroller);
        Wait(1.5f);
    }

    [Fact]
    public void StageOnePlaysFromTheClocksThroughTheMelodyToOnComplete()
    {
        PlayToTheSheetMusic();
        foreach (var note in Melody)
            Click(bodies[note]);
        Wait(1);
        Assert.True(endStageGO.activeSelf);
        Assert.False(bodies[F].GetComponent<Collider2D>().enabled);

        ClipEvent(endStageGO.transform, "AnimEvt_OnAnimalsStartToBark");
        foreach (var animal in animals.Values)
            Assert.True(animal.GetComponent<Animator>().ConsumeTrigger("Bark"));
        Assert.Equal(0, completed());
        Wait(1.1f);
        Assert.Equal(1, completed());
    }

    [Fact]
    public void AWrongNoteRestartsTheMelody()
    {
        PlayToTheSheetMusic();
        var menu = (S1MusicScrollerMenu)Container.Resolve<MenuMgr>().GetMenuController("S1MusicScrollerMenu");
        // D is not the first note (F), so the dog is only previewed and no line is started.
        Click(bodies[D]); // a wrong first note only previews the dog
        Assert.False(menu.lineGO.activeSelf);
        Assert.True(menu.previewGOList[(int)D].activeSelf);
        // Eleven correct notes fill note slots 0 to 10.
        for (int i = 0; i < 11; i++)
            Click(bodies[Melody[i]]);
        Assert.True(menu.noteGOList[10].activeSelf);
        // The twelfth note should be D; F clears the line, and a full correct melody afterwards
        // still reaches the end scene.
        Click(bodies[F]); // wrong last note: back to the start
        Assert.False(menu.noteGOList[0].activeSelf);
        foreach (var note in Melody)
            Click(bodies[note]);
        Wait(1);
        Assert.True(endStageGO.activeSelf);
    }
}
