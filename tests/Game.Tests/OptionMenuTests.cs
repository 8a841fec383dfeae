using System.Linq;
using Fungus;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionMenuTests : GameTest
{
    static T Find<T>(Component root, string path) where T : Component
    {
        return root.transform.Find(path).GetComponent<T>();
    }

    static void Click(Component root, string path)
    {
        Find<Button>(root, path).onClick.Invoke();
    }

    [Fact]
    public void OptionsChangeTheirPrefsResolutionConfirmsOrRevertsAndThePrefsAreSaved()
    {
        var c = Boot();
        var menuMgr = c.Resolve<MenuMgr>();
        var prefs = c.Resolve<PlayerPrefManager>();
        menuMgr.ShowMenu("OptionMenu");
        var menu = (OptionMenu)menuMgr.GetMenuController("OptionMenu");
        PlayerLoop.Run(30);

        Assert.False(menu.exitBtn.gameObject.activeSelf);

        Click(menu, "Panel/BGMSlider/Left");
        Click(menu, "Panel/BGMSlider/Left");
        Click(menu, "Panel/SFXSlider/Left");
        Assert.Equal(0.8f, prefs.BGMVolume, 3);
        Assert.Equal(0.9f, prefs.SFXVolume, 3);

        Click(menu, "Panel/LanguageRight");
        Assert.Equal("English (United States)", LocalizationManager.CurrentLanguage);
        Assert.Equal("English", menu.languageText.text);

        Click(menu, "Panel/FullscreenRight");
        PlayerLoop.Step();
        Assert.False(Screen.fullScreen);
        Assert.Equal("No", menu.fullscreenText.text);

        // A new resolution waits for the back button, then is confirmed in the countdown panel.
        var start = Screen.currentResolution;
        Click(menu, "Panel/ResolutionRight");
        var chosen = prefs.AvailableScreenResList.First(r => menu.resolutionText.text == $"{r.width}*{r.height}");
        Assert.NotEqual(start.width, chosen.width);
        Assert.Equal("Confirm", Find<Image>(menu, "Panel/Back").sprite.name);
        Click(menu, "Panel/Back");
        Assert.True(menu.resolutionConfirmPanel.gameObject.activeSelf);
        Assert.Equal(chosen.width, Screen.width);
        PlayerLoop.Step();
        Click(menu, "ResolutionConfirmPanel/Confirm");
        Assert.False(menu.resolutionConfirmPanel.gameObject.activeSelf);
        Assert.Equal("Back", Find<Image>(menu, "Panel/Back").sprite.name);

        // Another one is reverted by cancel.
        Click(menu, "Panel/ResolutionRight");
        Click(menu, "Panel/Back");
        Assert.NotEqual(chosen.width, Screen.width);
        PlayerLoop.Step();
        Click(menu, "ResolutionConfirmPanel/Cancel");
        Assert.Equal(chosen.width, Screen.width);
        Assert.Equal($"{chosen.width}*{chosen.height}", menu.resolutionText.text);
        Assert.True(menuMgr.ShowingMenuContains("OptionMenu"));

        // Escape closes the menu and saves the prefs.
        Input.TapKey(KeyCode.Escape);
        PlayerLoop.Run(30);
        Assert.False(menuMgr.ShowingMenuContains("OptionMenu"));
        Assert.False(menu.gameObject.activeSelf);

        // Reset progress: game data is cleared and the reset event runs once every menu is gone.
        var progress = c.Resolve<ProgressModule>();
        progress.LatestStageEnum = StageStateEnum.StageTwo;
        var flowchart = new GameObject("Game").AddComponent<Flowchart>();
        var block = flowchart.AddBlock("OnReset");
        bool resetEvent = false;
        block.AddAction(() => resetEvent = true);
        c.Resolve<ScriptMgr>().RegisterEventBlock("PauseMenu_OnResetProgress", block);
        menuMgr.ShowMenu("OptionMenu");
        PlayerLoop.Run(30);
        Click(menu, "Panel/Reset");
        Assert.True(menu.confirmMenuGO.activeSelf);
        Assert.Equal("Reset your game progress?", menu.confirmTxt.text);
        Click(menu, "ConfirmMenu/Confirm");
        Assert.NotEqual(StageStateEnum.StageTwo, progress.LatestStageEnum);
        Assert.False(resetEvent);
        PlayerLoop.Run(30);
        Assert.True(resetEvent);
        Assert.False(menuMgr.ShowingMenuContains("OptionMenu"));

        // After a restart the prefs come back from the save.
        prefs = Restart().Resolve<PlayerPrefManager>();
        Assert.Equal(0.8f, prefs.BGMVolume, 3);
        Assert.Equal(0.9f, prefs.SFXVolume, 3);
        Assert.Equal("English (United States)", prefs.Language);
        Assert.False(prefs.Fullscreen);
        Assert.Equal(chosen.width, prefs.Resolution.width);
        Assert.Equal(chosen.width, Screen.width);
    }
}
