/*
 * Builds menus from a JSON prefab written into a temp Resources root and runs them through
 * MenuMgr. Showing inits the controller with its params, fades in with the mask up, then calls
 * back. Dismissing drops the menu from the showing list at once, fades, deactivates and forgets
 * it. The top of the stack moves on show and dismiss, and absent menus still call back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

// A menu as a scene's menus are made: a ModularMenuController with its mods; it keeps what it was
// given and the top-of-stack calls it gets.
public class MenuTestMenu : ModularMenuController
{
    /// <summary>
    /// title is the init parameter, or "none" when none was passed.
    /// </summary>
    public string title;
    public int gainTop;
    public int lostTop;

    protected override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);
        title = RetrieveParameter("title", "none");
    }

    protected override void OnGainTop() { gainTop++; }
    protected override void OnLostTop() { lostTop++; }
}

public class MenuTests : GameTest
{
    /// <summary>
    /// The mods point at a fade component on the menu itself and at its Mask child. Both files hold
    /// this JSON, so MenuA and MenuB differ only by name.
    /// </summary>
    const string MenuJson = @"{""name"":""M"",""components"":[
        {""type"":""MenuTestMenu""},
        {""type"":""CanvasGroup""},
        {""type"":""CanvasGroupFadeTransition"",""fields"":{""fadeDuration"":0.5}},
        {""type"":""ShowHideTransitMenuMod"",""fields"":{""transit"":""#:CanvasGroupFadeTransition""}},
        {""type"":""MaskWhenTransitMenuMod"",""fields"":{""maskGO"":""#Mask""}}],
      ""children"":[{""name"":""Mask"",""active"":false}]}";

    /// <summary>
    /// Saved here and put back in Dispose, before the base deletes the folder the test pointed it
    /// at.
    /// </summary>
    readonly string savedRoot = Resources.RootPath;
    readonly MenuMgr menuMgr;
    readonly CursorMgr cursorMgr;

    public MenuTests()
    {
        string root = Path.Combine(Folder, "Resources");
        Directory.CreateDirectory(Path.Combine(root, "Menu"));
        File.WriteAllText(Path.Combine(root, "Menu", "MenuA.prefab.json"), MenuJson);
        File.WriteAllText(Path.Combine(root, "Menu", "MenuB.prefab.json"), MenuJson);
        Resources.RootPath = root;

        var container = new DiContainer();
        container.Bind<MenuMgr>().AsSingle();
        container.Bind<InputMgr>().AsSingle();
        cursorMgr = new GameObject("CursorManager").AddComponent<CursorMgr>();
        container.Bind<CursorMgr>().FromInstance(cursorMgr);
        menuMgr = container.Resolve<MenuMgr>();
    }

    public override void Dispose()
    {
        Resources.RootPath = savedRoot;
        base.Dispose();
    }

    [Fact]
    public void MenuOpensWithParamsModsAndTransitionThenCloses()
    {
        var param = new StringObjectDictionary();
        param.Set("title", "Hello");
        bool shown = false;
        menuMgr.ShowMenu("MenuA", () => shown = true, param);

        var menu = (MenuTestMenu)menuMgr.GetMenuController("MenuA");
        var group = menu.GetComponent<CanvasGroup>();
        var mask = menu.transform.Find("Mask").gameObject;
        Assert.Equal("Hello", menu.title);
        Assert.Equal("MenuA", menu.Name);
        Assert.True(menu.gameObject.activeSelf);
        // During the 0.5 s fade the mask is up and the shown callback has not run; 40 frames see
        // the fade through.
        Assert.True(mask.activeSelf);
        Assert.False(shown);

        PlayerLoop.Run(40);
        Assert.True(shown);
        Assert.Equal(1f, group.alpha);
        Assert.False(mask.activeSelf);
        Assert.True(menuMgr.ShowingMenuContains("MenuA"));

        bool dismissed = false;
        menuMgr.DismissMenu("MenuA", () => dismissed = true);
        // Dismissal removes the menu from the showing list at once, before its fade ends.
        Assert.False(menuMgr.ShowingMenuContains("MenuA"));
        Assert.True(mask.activeSelf);
        PlayerLoop.Run(40);
        Assert.True(dismissed);
        Assert.Equal(0f, group.alpha);
        Assert.False(menu.gameObject.activeSelf);
        Assert.Null(menuMgr.GetMenuController("MenuA"));

        // Shown again, the menu is made afresh.
        menuMgr.ShowMenu("MenuA");
        PlayerLoop.Step();
        // The old object is destroyed, which == null detects through Unity's overload, and the new
        // one got no title param.
        Assert.True(menu == null);
        Assert.Equal("none", ((MenuTestMenu)menuMgr.GetMenuController("MenuA")).title);
    }

    [Fact]
    public void AMenuDismissedAtOnceGivesTheCursorBack()
    {
        cursorMgr.AddState(this, CursorState.None, 1);
        menuMgr.ShowMenu("MenuA");
        PlayerLoop.Run(40);
        // The shown menu makes the cursor visible over the test's None state, and dismissing at
        // once brings the hidden cursor back.
        Assert.True(Cursor.visible);

        ((MenuTestMenu)menuMgr.GetMenuController("MenuA")).DismissImmediately(null);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void TopOfStackMovesAndDismissAllHidesEveryMenuBeforeItsCallback()
    {
        menuMgr.ShowMenu("MenuA");
        menuMgr.ShowMenu("MenuB");
        var a = (MenuTestMenu)menuMgr.GetMenuController("MenuA");
        var b = (MenuTestMenu)menuMgr.GetMenuController("MenuB");
        // Showing B over A takes the top from A: A has gained and lost it once, and B gained it
        // once.
        Assert.Equal((1, 1), (a.gainTop, a.lostTop));
        Assert.Equal((1, 0), (b.gainTop, b.lostTop));
        PlayerLoop.Run(40);

        menuMgr.DismissMenu(b);
        Assert.Equal(2, a.gainTop);
        PlayerLoop.Run(40);

        menuMgr.ShowMenu("MenuB");
        PlayerLoop.Run(40);
        bool allDone = false;
        menuMgr.DismissAllMenu(() => allDone = true);
        // After 40 frames, about one fade, A is still active, so the hides do not all finish
        // together. By 80 frames both are gone and allDone has run.
        PlayerLoop.Run(40);
        Assert.False(allDone);
        Assert.True(a.gameObject.activeSelf);
        PlayerLoop.Run(40);
        Assert.True(allDone);
        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
        Assert.False(menuMgr.ShowingMenuContains("MenuA") || menuMgr.ShowingMenuContains("MenuB"));
    }

    [Fact]
    public void MissingMenusLogAndDismissingOneNotShowingStillCallsBack()
    {
        menuMgr.ShowMenu("NoSuchMenu");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("NoSuchMenu"));
        Assert.Null(menuMgr.GetMenuController("NoSuchMenu"));

        bool done = false;
        // Dismissing a menu that is not showing still runs the callback at once, and so does
        // DismissAllMenu with nothing showing.
        menuMgr.DismissMenu("MenuA", () => done = true);
        Assert.True(done);
        done = false;
        menuMgr.DismissAllMenu(() => done = true);
        Assert.True(done);
    }

    [Fact]
    public void ImageFadeShownDuringAHideStaysShown()
    {
        var go = new GameObject("Bubble");
        var image = go.AddComponent<UnityEngine.UI.Image>();
        var fade = go.AddComponent<ImageDotweenFadeTransitionComp>();
        fade.fadeDuration = 0.5f;
        fade.StartHide();
        PlayerLoop.Run(10);
        // Set to shown midway through a hide, the image must end at alpha 1, so the running hide
        // does not win.
        fade.SetShowed();
        PlayerLoop.Run(40);
        Assert.True(fade.IsShowed());
        Assert.Equal(1f, image.color.a);
    }
}
