/*
 * Boots the whole game and works the pause menu as a player would: Escape opens it, and its
 * buttons are pressed by path. One long test walks volumes, language, fullscreen, and a resolution
 * that is confirmed and one that is reverted. It then checks saving on close and a progress reset
 * whose event waits for the menus to go. Last come prefs restored after a restart and quitting
 * from over the title menu.
 */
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
        // Invokes onClick directly, so the button need not be on screen or hit by a pointer.
        Find<Button>(root, path).onClick.Invoke();
    }

    /// <summary>Escape in play: the pause menu (OptionMenu) opens over whatever shows.</summary>
    static OptionMenu PressEscapeForMenu(MenuMgr menuMgr)
    {
        Input.TapKey(KeyCode.Escape);
        PlayerLoop.Run(30);
        return (OptionMenu)menuMgr.GetMenuController("OptionMenu");
    }

    [Fact]
    public void OptionsChangeTheirPrefsResolutionConfirmsOrRevertsAndThePrefsAreSaved()
    {
        var c = Boot();
        var menuMgr = c.Resolve<MenuMgr>();
        var prefs = c.Resolve<PlayerPrefManager>();
        var timeMgr = c.Resolve<TimeMgr>();
        int pauseShown = 0, pauseHidden = 0;
        timeMgr.OnPauseMenuShow += () => pauseShown++;
        timeMgr.OnPauseMenuHide += () => pauseHidden++;
        var menu = PressEscapeForMenu(menuMgr);
        Assert.True(menuMgr.ShowingMenuContains("OptionMenu"));
        // Opening the pause menu raises TimeMgr's show event once.
        Assert.Equal((1, 0), (pauseShown, pauseHidden));

        // The exit button stays hidden unless the menu opens over the title menu.
        Assert.False(menu.exitBtn.gameObject.activeSelf);

        Click(menu, "Panel/BGMSlider/Left");
        Click(menu, "Panel/BGMSlider/Left");
        Click(menu, "Panel/SFXSlider/Left");
        // Two Left clicks on BGM and one on SFX must land on 0.8 and 0.9.
        Assert.Equal(0.8f, prefs.BGMVolume, 3);
        Assert.Equal(0.9f, prefs.SFXVolume, 3);

        Click(menu, "Panel/LanguageRight");
        Assert.Equal("English (United States)", LocalizationManager.CurrentLanguage);
        Assert.Equal("English", menu.languageText.text);

        Click(menu, "Panel/FullscreenRight");
        PlayerLoop.Step();
        // The fullscreen change reaches Screen only after a frame.
        Assert.False(Screen.fullScreen);
        Assert.Equal("No", menu.fullscreenText.text);

        // A new resolution waits for the back button, then is confirmed in the countdown panel.
        var start = Screen.currentResolution;
        Click(menu, "Panel/ResolutionRight");
        // ResolutionRight only changes the label; the chosen resolution is found by matching that
        // label in width*height form.
        var chosen = prefs.AvailableScreenResList.First(r => menu.resolutionText.text == $"{r.width}*{r.height}");
        Assert.NotEqual(start.width, chosen.width);
        Assert.Equal("Confirm", Find<Image>(menu, "Panel/Back").sprite.name);
        // While a new resolution waits, Back shows the Confirm sprite; pressing it applies the
        // size and opens the countdown panel.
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
        // Cancel restores the last confirmed resolution, chosen, and its label, while the menu
        // stays open.
        Click(menu, "ResolutionConfirmPanel/Cancel");
        Assert.Equal(chosen.width, Screen.width);
        Assert.Equal($"{chosen.width}*{chosen.height}", menu.resolutionText.text);
        Assert.True(menuMgr.ShowingMenuContains("OptionMenu"));

        // Escape closes the menu, saves the prefs, and the menu is made afresh for the next show,
        // where one press acts once.
        Input.TapKey(KeyCode.Escape);
        PlayerLoop.Run(30);
        Assert.False(menuMgr.ShowingMenuContains("OptionMenu"));
        // Closing destroys the menu, so the reference turns Unity-null, and the hide event runs
        // once. In the new menu one FullscreenRight turns fullscreen back on, so its buttons act
        // once per press.
        Assert.True(menu == null);
        Assert.Equal((1, 1), (pauseShown, pauseHidden));
        menu = PressEscapeForMenu(menuMgr);
        Click(menu, "Panel/FullscreenRight");
        Assert.True(prefs.Fullscreen);

        // Reset progress: game data and its script variables are cleared and the reset event runs
        // once every menu is gone.
        var progress = c.Resolve<ProgressModule>();
        progress.LatestStageEnum = StageStateEnum.StageTwo;
        var lampShade = c.Resolve<VarDictMgr>().Get<bool>(TipsMsg.SCRIPTKEY_TRIGGEREDFROMLAMPSHADE);
        lampShade.Value = true;
        var flowchart = new GameObject("Game").AddComponent<Flowchart>();
        var block = flowchart.AddBlock("OnReset");
        bool resetEvent = false;
        block.AddAction(() => resetEvent = true);
        c.Resolve<ScriptMgr>().RegisterEventBlock("PauseMenu_OnResetProgress", block);
        Click(menu, "Panel/Reset");
        Assert.True(menu.confirmMenuGO.activeSelf);
        Assert.Equal("Reset your game progress?", menu.confirmTxt.text);
        Click(menu, "ConfirmMenu/Confirm");
        // Confirm clears progress and the lamp-shade variable at once. The registered reset block
        // only runs after the 30 frames in which the menus close.
        Assert.NotEqual(StageStateEnum.StageTwo, progress.LatestStageEnum);
        Assert.False(lampShade.Value);
        Assert.False(resetEvent);
        PlayerLoop.Run(30);
        Assert.True(resetEvent);
        Assert.False(menuMgr.ShowingMenuContains("OptionMenu"));

        // After a restart the prefs come back from the save.
        c = Restart();
        prefs = c.Resolve<PlayerPrefManager>();
        Assert.Equal(0.8f, prefs.BGMVolume, 3);
        Assert.Equal(0.9f, prefs.SFXVolume, 3);
        Assert.Equal("English (United States)", prefs.Language);
        Assert.True(prefs.Fullscreen);
        // The saved resolution is both read back and applied to the screen on boot.
        Assert.Equal(chosen.width, prefs.Resolution.width);
        Assert.Equal(chosen.width, Screen.width);

        // Over the title menu the exit button shows, and its confirm quits.
        menuMgr = c.Resolve<MenuMgr>();
        menuMgr.ShowMenu("TitleMenu");
        menu = PressEscapeForMenu(menuMgr);
        Click(menu, "Panel/Exit");
        Click(menu, "ConfirmMenu/Confirm");
        // Confirming exit asks the player loop to quit.
        Assert.True(PlayerLoop.QuitRequested);
    }
}
