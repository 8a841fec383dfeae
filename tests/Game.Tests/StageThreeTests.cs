/*
 * Builds stage three's controller under an inactive root: one sheep container with three burst
 * objects, two items inside it, a last item and an eye. The last item and the eye start with their
 * clickables disabled. Start injects everything, then activates the root. The tests burst the
 * sheep with three presses and clear the items, the last item and the eye to completion. They also
 * check that an extra press does nothing, and that a sheep left alone shrinks back one stage at a
 * time. Short intervals keep every wait to about a second.
 */
using System.Collections.Generic;
using NORVATEC.SpriteObject;
using UnityEngine;
using Xunit;

public class StageThreeTests : StageTest
{
    StageThreeGameController ctrl;
    StageThreeGameController.Container sheep;
    List<ClickableCollider2D> items = new List<ClickableCollider2D>();
    ClickableCollider2D lastItem, eye;
    SpriteObject lastItemSO;
    Animator rotationAnimator;

    public StageThreeTests()
    {
        BootStage();
        // Built inactive so no behaviour wakes until Start has injected it.
        var root = Obj("StageThree", active: false);
        ctrl = root.Add<StageThreeGameController>();
        // The shrink test relies on these: half a second after a press the sheep drops one burst
        // stage, then another after 0.1 seconds.
        ctrl.sheepBoomInterval = 0.1f;
        ctrl.sheepClickWaitDuration = 0.5f;
        // The rotation test waits 1.1 seconds, just over this, before expecting "Rotate".
        ctrl.animIdleSec = 1;
        ctrl.rotationSpriteList = new List<string> { "2_正面轻微皱眉", "11_趴着抱头" };
        rotationAnimator = ctrl.rotationAnimator = root.Add<Animator>();

        var sheepClickable = Clickable("羊", root.transform, 0, 3);
        ctrl.sheepCollisionStream = sheepClickable.gameObject.Add<CollisionStream>();
        sheep = new StageThreeGameController.Container
        {
            clickable2d = sheepClickable,
            go = sheepClickable.gameObject,
            endSR = Add<SpriteRenderer>("End", sheepClickable.transform),
            boomRigid = sheepClickable.gameObject.Add<Rigidbody2D>(),
            boomSfx = "scene3_sheep_boom",
            disappearGORootTrans = Obj("Disappear", root.transform).transform,
            boomGOList = new List<GameObject>(),
            endBoomSpriteList = new List<Sprite> { NewSprite(), NewSprite() },
            containedGOList = new List<GameObject>(),
            clickSfxList = new List<string> { "c0", "c1", "c2" },
        };
        // No gravity, so the sheep stays where the presses aim.
        sheep.boomRigid.gravityScale = 0;
        for (int i = 0; i < 3; i++)
            sheep.boomGOList.Add(Obj("Boom" + i, sheepClickable.transform));
        ctrl.containerList = new List<StageThreeGameController.Container> { sheep };

        for (int i = 0; i < 2; i++)
        {
            // Items sit at x -2 and 2 and hide when clicked. Their zero-gravity bodies let the
            // burst's fling show up as a velocity.
            var item = Clickable("物品" + i, root.transform, -2 + 4 * i, -1, hideOnClick: true);
            item.gameObject.Add<Rigidbody2D>().gravityScale = 0;
            sheep.containedGOList.Add(item.gameObject);
            items.Add(item);
        }
        ctrl.items = items;
        lastItem = Clickable("最后的物品", root.transform, 0, -3, hideOnClick: true);
        lastItem.enabled = false;
        ctrl.lastItems = new List<ClickableCollider2D> { lastItem };
        eye = Clickable("眼睛", root.transform, 3, 3);
        eye.enabled = false;
        ctrl.eyeItem = eye;
        var soGO = Obj("LastItemSprite", root.transform, -4, 4);
        // Starts fully transparent; the main test expects alpha 1 within 0.4 seconds of the last
        // item going.
        soGO.Add<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        ctrl.lastItemSpriteObj = lastItemSO = soGO.Add<SimpleSpriteObject>();

        ctrl.ScriptEvt_SetOnComplete(OnCompleteParams(out completed));
        Start(root);
    }

    System.Func<int> completed;

    [Fact]
    public void StageThreePlaysFromTheSheepToTheEye()
    {
        ctrl.ScriptEvt_StartRotation();
        Wait(1.1f);
        Assert.True(rotationAnimator.ConsumeTrigger("Rotate"));

        for (int i = 0; i < 3; i++)
            Press(sheep.clickable2d);
        Wait(0.5f);
        Assert.False(sheep.go.activeSelf);

        Click(eye); // not clickable before the last item goes
        Assert.Equal(0, completed());
        foreach (var item in items)
            Click(item);
        Click(lastItem);
        Assert.True(lastItem.gameObject.activeSelf); // not clickable until half a second after the items
        Wait(0.6f);
        Click(lastItem);
        Assert.False(lastItem.gameObject.activeSelf);
        Wait(0.4f);
        Assert.Equal(1f, lastItemSO.Alpha, 3);
        Assert.Equal(0, completed());

        Click(eye);
        PlayerLoop.Run(3);
        Assert.Equal(1, completed());
    }

    [Fact]
    public void ABurstSheepClickedAgainDoesNotBurstAgain()
    {
        // A force multiplier of 1 makes the burst give the first item a non-zero velocity.
        ctrl.forceMultiplier = 1;
        for (int i = 0; i < 3; i++)
            Press(sheep.clickable2d);
        Wait(0.1f);
        var flung = items[0].GetComponent<Rigidbody2D>().velocity;
        Assert.NotEqual(Vector2.zero, flung);

        Press(sheep.clickable2d); // the burst sprites still show
        Wait(0.5f);
        Assert.False(sheep.go.activeSelf);
        // The velocity is unchanged, so the fourth press flung nothing.
        Assert.Equal(flung, items[0].GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void ASheepLeftAloneShrinksBackAStageAtATime()
    {
        // After two presses the third burst object shows; 0.5 seconds later the second, and 0.1
        // seconds after that the first.
        Press(sheep.clickable2d);
        Press(sheep.clickable2d);
        Assert.True(sheep.boomGOList[2].activeSelf);
        Wait(0.5f);
        Assert.True(sheep.boomGOList[1].activeSelf);
        Wait(0.1f);
        Assert.True(sheep.boomGOList[0].activeSelf);
        Assert.True(sheep.go.activeSelf);
    }
}
