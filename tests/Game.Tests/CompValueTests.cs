/*
 * Drives writes to TransWorldPos through the adjusters on the same object and checks the world
 * positions that come out: a local-X clamp with a Y freeze, the adjuster list built on activation,
 * hover sticking onto trigger targets, and a pull toward a centre height. A target is only picked
 * up after PlayerLoop.Step, so each test steps once before it expects sticking.
 */
using NORVATEC.CompValueSetter;
using UnityEngine;
using Xunit;

public class CompValueTests : GameTest
{
    [Fact]
    public void AdjustersClampInPriorityOrderFromTheStart()
    {
        var parent = new GameObject("parent");
        parent.transform.position = new Vector3(10f, 0f, 0f);
        var go = new GameObject("dragged");
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(3f, 2f, 0f);
        var clamp = go.AddComponent<ClampTransLocalXAdjuster>();
        clamp.minX = -1f;
        clamp.maxX = 1f;
        go.AddComponent<FreezePosAdjuster>().y = true;
        var pos = go.AddComponent<TransWorldPos>();
        // Local (3, 2) under a parent at x 10 is world (13, 2); the local x is clamped to the
        // maximum of 1, giving world x 11, so the adjusters already act when the object turns
        // active, with no write.
        go.SetActive(true);

        Assert.Equal(new Vector3(11f, 2f, 0f), go.transform.position);

        // World x -20 is local -30 and clamps to -1, giving world 9; y stays frozen at 2 and z
        // passes through as 4.
        pos.Value = new Vector3(-20f, 7f, 4f);
        Assert.Equal(new Vector3(9f, 2f, 4f), go.transform.position);

        // With auto off the clamp no longer limits writes, so x reaches -20, while the freeze
        // still holds y at 2.
        clamp.auto = false;
        pos.Value = new Vector3(-20f, 7f, 4f);
        Assert.Equal(new Vector3(-20f, 2f, 4f), go.transform.position);
    }

    [Fact]
    public void AnEmptySlotAndAWriteBeforeAwakeLeaveEachAdjusterOnce()
    {
        var go = new GameObject("unit");
        go.SetActive(false);
        go.AddComponent<FreezePosAdjuster>().y = true;
        var pos = go.AddComponent<TransWorldPos>();
        // A null slot and a write made while the object is inactive must not leave the list with a
        // null or with the freeze twice.
        pos.adjusterList.Add(null);
        pos.Value = new Vector3(1f, 2f, 0f);
        go.SetActive(true);

        Assert.Single(pos.adjusterList);
        pos.Value = new Vector3(3f, 5f, 0f);
        // y ends at 0, the start height, and not at 2 from the write made before activation.
        Assert.Equal(new Vector3(3f, 0f, 0f), go.transform.position);
    }

    [Fact]
    public void HoverStickSnapsOntoTheTouchedTargetOnlyWithinItsRadius()
    {
        var targetGO = new GameObject("target");
        targetGO.transform.position = new Vector3(5f, 5f, 0f);
        targetGO.AddComponent<BoxCollider2D>().isTrigger = true;
        var target = targetGO.AddComponent<HoverStickTarget>();

        var go = new GameObject("unit");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var stick = go.AddComponent<HoverStickAdjuster>();
        stick.stickRadius = 1f;
        var pos = go.AddComponent<TransWorldPos>();

        // No target has been touched yet, so the write passes through unchanged.
        pos.Value = new Vector3(4.5f, 5.2f, -1f);
        Assert.Equal(new Vector3(4.5f, 5.2f, -1f), go.transform.position);
        PlayerLoop.Step();
        Assert.Same(target, stick.curTarget);

        // Offset from the target is (-0.4, 0.3), length 0.5, inside the radius of 1, so x and y
        // snap to the target while z keeps -2.
        pos.Value = new Vector3(4.6f, 5.3f, -2f);
        Assert.Equal(new Vector3(5f, 5f, -2f), go.transform.position);
        // Offset (0.5, 1.5) has length about 1.58, beyond the radius, so the position is kept as
        // written.
        pos.Value = new Vector3(5.5f, 6.5f, -2f);
        Assert.Equal(new Vector3(5.5f, 6.5f, -2f), go.transform.position);

        // After moving far away, a step must clear the adjuster's target and remove the adjuster
        // from the target's list.
        pos.Value = new Vector3(20f, 20f, 0f);
        PlayerLoop.Step();
        Assert.Null(stick.curTarget);
        Assert.Empty(target.curAdjusterList);
    }

    [Fact]
    public void HoverStickMovesToASecondTargetAndSnapsBackOntoTheFirst()
    {
        HoverStickTarget Target(float x)
        {
            var targetGO = new GameObject("target");
            targetGO.transform.position = new Vector3(x, 5f, 0f);
            targetGO.AddComponent<BoxCollider2D>().isTrigger = true;
            return targetGO.AddComponent<HoverStickTarget>();
        }
        var first = Target(5f);
        var second = Target(6.5f);
        var go = new GameObject("unit");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var stick = go.AddComponent<HoverStickAdjuster>();
        stick.stickRadius = 0.5f;
        var pos = go.AddComponent<TransWorldPos>();

        pos.Value = new Vector3(5f, 5f, 0f);
        PlayerLoop.Step();
        pos.Value = new Vector3(5.75f, 5f, 0f);
        // The unit now lies between the targets at 5 and 6.5, and the step must switch it to the
        // second target.
        PlayerLoop.Step();
        Assert.Same(second, stick.curTarget);
        pos.Value = new Vector3(20f, 20f, 0f);
        PlayerLoop.Step();

        pos.Value = new Vector3(5.2f, 5f, 0f);
        PlayerLoop.Step();
        Assert.Same(first, stick.curTarget);
        // Offset (0.2, 0.1) from the first target has length about 0.22, inside the radius of 0.5,
        // so the unit snaps to (5, 5).
        pos.Value = new Vector3(5.2f, 5.1f, -1f);
        Assert.Equal(new Vector3(5f, 5f, -1f), go.transform.position);
    }

    [Fact]
    public void StickToCenterPullsYOnlyInsideItsBand()
    {
        var parent = new GameObject("parent");
        parent.transform.position = new Vector3(0f, 1f, 0f);
        var go = new GameObject("paper");
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        var stick = go.AddComponent<StickToCenterInAreaYAdjuster>();
        stick.centerLocalY = 2f;
        stick.areaY = 0.5f;
        go.SetActive(true);

        // The centre is local y 2 under a parent at y 1, so world y 3; 3.4 is 0.4 away, inside the
        // band of 0.5, so y is pulled to 3, while 3.6 is 0.6 away and stays.
        Assert.Equal(new Vector3(4f, 3f, 0f), stick.Adjust(new Vector3(4f, 3.4f, 0f)));
        Assert.Equal(new Vector3(4f, 3.6f, 0f), stick.Adjust(new Vector3(4f, 3.6f, 0f)));
        // Adjust only returns a position; the object itself still sits at world y 1, two below the
        // centre, so it is outside the band.
        Assert.False(stick.IsInArea());
    }
}
