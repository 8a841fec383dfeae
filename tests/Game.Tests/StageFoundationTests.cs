/*
 * Checks the building blocks the stages share: a multi-part controller that runs one part at a
 * time and reports completion after the last, clickable colliders, a sorting-order setter,
 * collision and trigger streams, and a list sprite object's alpha. Each test builds its own
 * objects; the constructor only makes the camera that screen-space clicks go through.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageFoundationTests : StageTest
{
    /// <summary>
    /// Adds nothing to MultiPartStageController; the test runs the base behaviour through this
    /// type.
    /// </summary>
    class TwoPartStage : MultiPartStageController { }

    public StageFoundationTests()
    {
        MakeCamera();
    }

    [Fact]
    public void MultiPartStageRunsItsPartsInOrderThenOnComplete()
    {
        // Built inactive so the part list and the completion callback are set before the stage
        // wakes.
        var stage = Obj("Stage", active: false).Add<TwoPartStage>();
        var first = Add<StagePart>("Part1", stage.transform);
        var second = Add<StagePart>("Part2", stage.transform);
        stage.stagePartList = new List<StagePart> { first, second };
        stage.ScriptEvt_SetOnComplete(OnCompleteParams(out var completed));
        stage.gameObject.SetActive(true);
        PlayerLoop.Run(2);

        Assert.True(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        // onPartComplete is called directly as the part's delegate: the first part hides, the
        // second shows, and the completion count stays 0 until the second part completes.
        first.onPartComplete();
        Assert.False(first.gameObject.activeSelf);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(0, completed());
        second.onPartComplete();
        Assert.Equal(1, completed());
    }

    [Fact]
    public void ClickableColliderTurnsAPressAndReleaseIntoAClick()
    {
        var clickable = Clickable("Button", null, 1, 1);
        var hidden = Clickable("Hidden", null, -2, 0, hideOnClick: true);
        int clicks = 0, hiddenClicks = 0;
        clickable.ClickStream.Subscribe(_ => clicks++);
        hidden.ClickStream.Subscribe(_ => hiddenClicks++);
        PlayerLoop.Step();

        Click(clickable);
        Assert.Equal(1, clicks);
        // A click 200 px to the right misses the button and adds nothing.
        PointerInput.Click(ScreenOf(clickable) + new Vector2(200, 0));
        PlayerLoop.Run(3);
        Assert.Equal(1, clicks);

        // A disabled clickable ignores a full press and release.
        clickable.SetEnabled(false);
        Click(clickable);
        Assert.Equal(1, clicks);

        // With the pointer-down option the press is the click, and the release clicks no more.
        var onDown = Clickable("OnDown", null, 3, 1);
        onDown.onPointerDown = true;
        int downClicks = 0;
        onDown.ClickStream.Subscribe(_ => downClicks++);
        Click(onDown);
        Assert.Equal(1, downClicks);

        // A click handler on the object (ClickAndDeactive) runs before the stream: hidden, still counted.
        Click(hidden);
        Assert.Equal(1, hiddenClicks);
        Assert.False(hidden.gameObject.activeSelf);
    }

    [Fact]
    public void OrderSetterSkipsAnEmptySlotAndOffsetsFromTheBaseOrders()
    {
        var phone = Obj("Phone", active: false);
        var screen = Add<SpriteRenderer>("Screen", phone.transform);
        screen.sortingOrder = 5;
        var extra = Add<SpriteRenderer>("Extra");
        var setter = phone.Add<SpriteRendererOrderSetter>();
        // The null entry is skipped; extra is not under phone and its base order is 0.
        setter.additional = new List<SpriteRenderer> { null, extra };
        phone.SetActive(true);

        // Offsets add to each renderer's base order: screen 5 + 2 = 7, extra 0 + 2 = 2.
        // ApplyOffset(0) then returns 5 and 0, so offsets do not accumulate.
        setter.ApplyOffset(2);
        Assert.Equal(new[] { 7, 2 }, new[] { screen.sortingOrder, extra.sortingOrder });
        setter.ApplyOffset(0);
        Assert.Equal(new[] { 5, 0 }, new[] { screen.sortingOrder, extra.sortingOrder });
    }

    [Fact]
    public void CollisionAndTriggerStreamsFollowThePhysics()
    {
        // The ball (radius 0.25, starting at y 2) falls through the zone trigger, which spans y
        // -0.5 to 0.5, and then lands on the ground, whose top is at y -1.5. That gives the
        // expected order: enter, exit, then the ground collision.
        var ground = Obj("Ground", null, 0, -2);
        ground.Add<BoxCollider2D>().size = new Vector2(10, 1);
        var zone = Obj("Zone", null, 0, 0);
        var zoneBox = zone.Add<BoxCollider2D>();
        zoneBox.size = new Vector2(4, 1);
        zoneBox.isTrigger = true;
        var triggers = zone.Add<TriggerStream>();
        var ball = Obj("Ball", null, 0, 2);
        ball.Add<CircleCollider2D>().radius = 0.25f;
        ball.Add<Rigidbody2D>();
        var collisions = ball.Add<CollisionStream>();
        var hits = new List<string>();
        collisions.CollisionEnterStream.Subscribe(c => hits.Add(c.gameObject.name));
        triggers.TriggerEnterStream.Subscribe(c => hits.Add("enter " + c.name));
        triggers.TriggerExitStream.Subscribe(c => hits.Add("exit " + c.name));

        Wait(2);

        Assert.Equal(new[] { "enter Ball", "exit Ball", "Ground" }, hits);
    }

    [Fact]
    public void ListSpriteObjectReadsWhiteWithNoRendererAndFadesItsRenderers()
    {
        var sprites = Add<ListSpriteObject>("Sprites");
        // With only a null entry, Alpha reads 1.
        sprites.spriteRendererList.Add(null);
        Assert.Equal(1f, sprites.Alpha);

        var renderer = Add<SpriteRenderer>("Renderer");
        sprites.spriteRendererList.Add(renderer);
        // Fades the list's renderers to alpha 0 over 0.5 s; after a 1 s wait the added renderer is
        // fully transparent.
        sprites.DOAlpha(0f, 0.5f);
        Wait(1);
        Assert.Equal(0f, renderer.color.a);
    }
}
