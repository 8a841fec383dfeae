/*
 * Checks that TimeMgr pauses by token: time stays at zero while any pausing object is held,
 * continuing an object that never paused changes nothing, and a candidate registered with order
 * 200 overrides the pause.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TimeMgrTests : GameTest
{
    [Fact]
    public void PauseHoldsUntilEveryTokenContinuesAndHighestOrderWins()
    {
        var time = Boot().Resolve<TimeMgr>();
        var changes = new List<float>();
        time.Evt_OnTimeScaleChanged += changes.Add;
        object menu = new object();
        object dialog = new object();

        time.Pause(menu);
        time.Pause(dialog);
        PlayerLoop.Step();
        Assert.Equal(0f, time.TimeScale);
        Assert.Equal(0f, time.deltaTime);

        time.Continue(menu);
        Assert.Equal(0f, time.TimeScale);
        time.Continue(dialog);
        Assert.Equal(1f, time.TimeScale);
        // The event fires only on real changes: one 0 for the two pauses and one 1 when the last
        // token continues.
        Assert.Equal(new[] { 0f, 1f }, changes);

        object slowMotion = new object();
        // This candidate outranks the pause, so 0.5 wins while the menu pause is still held.
        time.RegisterTimeScaleCandidate(new OrderedValueProcessor<float>.ValueCandidate(slowMotion, 200, 0.5f));
        time.Pause(menu);
        Assert.Equal(0.5f, time.TimeScale);
        time.UnregisterTimeScaleCandidate(slowMotion);
        Assert.Equal(0f, time.TimeScale);
        // An object that never paused does not lift the menu's pause.
        time.Continue(new object());
        Assert.Equal(0f, time.TimeScale);
    }
}
