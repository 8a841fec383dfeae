/*
 * Drives the tips HUD and the stage titles against a freshly booted container. The tips test walks
 * a tip's life: activation with a state through HUDMgr, the cooldown over frames, click to show
 * and pointer-move to hide, turning off, falling back to the stage's own tip, a fading
 * deactivation, and reloading the state after a save.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

public class TipsTests : GameTest
{
    readonly DiContainer c;

    public TipsTests()
    {
        // xUnit creates a new instance for each test, so every test gets its own booted container.
        c = Boot();
    }

    [Fact]
    public void TipsStateShowsTheStagesTipThroughTheHudAndOffHidesIt()
    {
        var hudMgr = c.Resolve<HUDMgr>();
        var tipsModule = c.Resolve<TipsModule>();
        var tips = c.Resolve<TipsController>();
        // The stage is set first because the content shown is named from the stage plus the state.
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageFour;
        PlayerLoop.Step();

        var param = new StringObjectDictionary();
        param.Set("state", TipsName.STAGEFOUR_ROLLBALL);
        hudMgr.Activate("Tips", param);
        PlayerLoop.Step();
        Assert.Equal("RollBall", tipsModule.TipsStateVar.Value);
        Assert.Equal("Tips_StageFour_RollBall", tips.contentParent.GetComponentInChildren<TipsContent>().name);
        Assert.True(tipsModule.IsInCoolDown);

        // The bubble refills over the tip's duration (10 s), its cooldown mask growing with it.
        PlayerLoop.Run(300);
        Assert.True(tipsModule.IsInCoolDown);
        // After 300 frames, halfway through the cooldown, the mask is about half its height; the
        // range allows for frame timing.
        Assert.InRange(tips.coolDownMask.sizeDelta.y, 45f, 55f);
        // 310 more frames run past the end of the cooldown.
        PlayerLoop.Run(310);
        Assert.False(tipsModule.IsInCoolDown);

        // A click on the bubble shows the tip under the pointer; moving off the tips puts it away.
        var at = tips.bubbleTrans.position;
        PointerInput.Click(new Vector2(at.x, at.y));
        PlayerLoop.Run(3);
        Assert.True(tips.unmaskImage.enabled);
        // Moving to a point away from the tips hides the shown tip again.
        PointerInput.Move(new Vector2(960, 540));
        PlayerLoop.Run(2);
        Assert.False(tips.unmaskImage.enabled);

        tipsModule.TipsStateVar.Value = TipsName.OFF;
        PlayerLoop.Step();
        Assert.Null(tips.contentParent.GetComponentInChildren<TipsContent>());
        Assert.Equal(0f, tipsModule.TipsCooldownVar.Value);
        PlayerLoop.Run(120);
        // Turning tips off removes the content and clears the cooldown, which then stays at zero
        // instead of refilling.
        Assert.Equal(0f, tipsModule.TipsCooldownVar.Value);

        // Without a state the stage's own tip shows.
        tipsModule.TipsStateVar.Value = "Empty";
        PlayerLoop.Step();
        Assert.Equal("Tips_StageFour", tips.contentParent.GetComponentInChildren<TipsContent>().name);

        hudMgr.Deactivate("Tips");
        // Deactivation fades out: the object stays active right after the call and is hidden only
        // after 30 frames, while activating again restores full alpha at once.
        Assert.True(tips.gameObject.activeSelf);
        PlayerLoop.Run(30);
        Assert.False(tips.gameObject.activeSelf);
        hudMgr.Activate("Tips");
        Assert.Equal(1f, tips.GetComponent<CanvasGroup>().alpha);

        // The state survives a save and a new start.
        c.Resolve<GameDataMgr>().Save();
        // Restart boots a new container that must load the saved state.
        Assert.Equal("Empty", Restart().Resolve<TipsModule>().TipsStateVar.Value);
    }

    [Fact]
    public void StageTitlesComeFromTheConfigInChineseAndTranslated()
    {
        var titles = c.Resolve<StageTitleModule>();
        Assert.Equal("第一夜", titles.GetTitleIndex(StageStateEnum.StageOne));
        Assert.Equal("数羊", titles.GetTitle(StageStateEnum.StageOne));

        LocalizationManager.CurrentLanguage = "English (United States)";
        Assert.Equal("Night One", titles.GetTitleIndex(StageStateEnum.StageOne));
        Assert.Equal("Counting Sheep", titles.GetTitle(StageStateEnum.StageOne));
        Assert.Equal("Out of Bed", titles.GetTitle(StageStateEnum.StageOffBed));

        // GameFinished has no configured title, so the lookup throws instead of returning a
        // default.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => titles.GetTitle(StageStateEnum.GameFinished));
    }
}
