/*
 * Runs HUD pieces on a private container holding SceneObjectManager and HUDMgr. HUDMgr activates
 * prefabs from Resources/HUD with optional params and forwards script events. CursorMgr picks the
 * cursor from stacked states by priority. TwoCameraControl tweens the split between two cameras,
 * and LeftScreenController shows a sprite or a fading content child.
 */
using System;
using UnityEngine;
using Xunit;
using Zenject;

public class HudTests : GameTest
{
    readonly DiContainer container = new DiContainer();

    public HudTests()
    {
        container.Bind<SceneObjectManager>().AsSingle();
        container.Bind<HUDMgr>().AsSingle();
    }

    GameObject MakeHud(string name)
    {
        return container.InstantiatePrefab(Resources.Load<GameObject>("HUD/" + name), null);
    }

    [Fact]
    public void HudPieceShowsWithItsParamsRunsScriptEventsAndDeactivates()
    {
        var go = MakeHud("RightBlackCurtain");
        var group = go.GetComponent<CanvasGroup>();
        var hudMgr = container.Resolve<HUDMgr>();
        PlayerLoop.Step();

        var param = new StringObjectDictionary();
        param.Set("state", "Show");
        // The state parameter Show brings the curtain in at alpha 1 at once.
        hudMgr.Activate("RightBlackCurtain", param);
        Assert.True(go.activeSelf);
        Assert.Equal(1f, group.alpha);

        bool continued = false;
        var hideParam = new StringObjectDictionary();
        hideParam.Set("continue", (Action)(() => continued = true));
        hideParam.Set("duration", 1f);
        // The event is sent with the ScriptEvt_ prefix. 30 frames fall short of the 1 s duration
        // and 70 pass it, by which time continue has run and alpha is 0.
        go.GetComponent<IHUDController>().SendMsg("ScriptEvt_Hide", hideParam);
        PlayerLoop.Run(30);
        Assert.False(continued);
        PlayerLoop.Run(40);
        Assert.True(continued);
        Assert.Equal(0f, group.alpha);

        hudMgr.Deactivate("RightBlackCurtain");
        Assert.False(go.activeSelf);

        // Without params the curtain starts hidden.
        hudMgr.Activate("RightBlackCurtain");
        Assert.True(go.activeSelf);
        Assert.Equal(0f, group.alpha);

        // Both failures only log: SendMsg names the missing method with its ScriptEvt_ prefix, and
        // the unknown HUD name is logged.
        go.GetComponent<IHUDController>().SendMsg("NoSuchEvent");
        hudMgr.Activate("NoSuchHud");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("ScriptEvt_NoSuchEvent"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("NoSuchHud"));
    }

    [Fact]
    public void HighestPriorityCursorWinsAndTheLatestAmongEquals()
    {
        var cursorMgr = MakeHud("CursorManager").GetComponent<CursorMgr>();
        object menu = new object(), tip = new object(), stage = new object();
        PlayerLoop.Step();
        Assert.Equal("Normal", Cursor.CurrentTexture.name);

        // Trace: None at 10 beats both 5s and hides the cursor. Without it, the later of the equal
        // 5s, menu's Normal, wins, and without that Scissors shows. Adding again for stage
        // replaces its entry, so Film at 1 shows. With no states left, Normal returns.
        cursorMgr.AddState(stage, CursorState.Scissors, 5);
        cursorMgr.AddState(tip, CursorState.None, 10);
        cursorMgr.AddState(menu, CursorState.Normal, 5);
        Assert.False(Cursor.visible);

        cursorMgr.RemoveState(tip);
        Assert.True(Cursor.visible);
        Assert.Equal("Normal", Cursor.CurrentTexture.name);

        cursorMgr.RemoveState(menu);
        Assert.Equal("Scissors", Cursor.CurrentTexture.name);
        cursorMgr.AddState(stage, CursorState.Film, 1);
        Assert.Equal("Film", Cursor.CurrentTexture.name);
        cursorMgr.RemoveState(stage);
        Assert.Equal("Normal", Cursor.CurrentTexture.name);
    }

    [Fact]
    public void SplitRatioTweensTheCamerasAndTheLeftScreenShowsItsContent()
    {
        var go = new GameObject("TwoCamera");
        // Wired while inactive so the cameras and startRatio are in place when the component
        // enables; the right camera's rect then starts at x 0.3.
        go.SetActive(false);
        var left = new GameObject("Left").AddComponent<Camera>();
        var right = new GameObject("Right").AddComponent<Camera>();
        var control = go.AddComponent<TwoCameraControl>();
        control.leftCamera = left;
        control.rightCamera = right;
        control.startRatio = 0.3f;
        go.SetActive(true);
        Assert.Equal(0.3f, right.rect.x, 3);

        control.To(TwoCameraControl.TargetEnum.ToCenter, 1f);
        PlayerLoop.Run(30);
        Assert.InRange(control.leftScreenRatioVar.Value, 0.31f, 0.49f);
        PlayerLoop.Run(40);
        Assert.Equal(0.5f, control.leftScreenRatioVar.Value, 3);
        Assert.Equal(1f, left.rect.width, 3);
        Assert.Equal(0.5f, right.rect.width, 3);

        Assert.False(control.GetNewViewport(new Vector2(Screen.width * 0.25f, 10)).Item1);
        // A point at 0.75 of the width lies in the right camera's half starting at 0.5, and maps
        // to (0.75 − 0.5) / 0.5 = 0.5 in its viewport; a point at 0.25 is outside.
        var (inside, viewport) = control.GetNewViewport(new Vector2(Screen.width * 0.75f, Screen.height * 0.5f));
        Assert.True(inside);
        Assert.Equal(0.5f, viewport.x, 3);

        control.ToLeftSmall();
        PlayerLoop.Run(70);
        Assert.Equal(control.leftSmallRatio, control.leftScreenRatioVar.Value, 3);

        var screenGO = new GameObject("LeftScreen");
        var picture = new GameObject("Picture").AddComponent<SpriteRenderer>();
        picture.transform.SetParent(screenGO.transform);
        var screen = container.InstantiateComponent<LeftScreenController>(screenGO);
        screen.picture = picture;
        screen.contentParent = screenGO.transform;

        // A plain sprite name goes straight onto picture. With a content name first, a
        // LeftScreenContent child is made that fades its own picture in to alpha 1.
        screen.Set("11_趴着抱头");
        Assert.Equal("11_趴着抱头", picture.sprite.name);

        screen.Set("LeftScreenFade", "2_正面轻微皱眉");
        var content = screenGO.GetComponentInChildren<LeftScreenContent>();
        Assert.Equal("2_正面轻微皱眉", content.picture.sprite.name);
        PlayerLoop.Run(40);
        Assert.Equal(1f, content.picture.color.a);
        screen.Set("LeftScreenFade", "22_趴着看手机");
        Assert.Same(content, screenGO.GetComponentInChildren<LeftScreenContent>());
        Assert.Equal("22_趴着看手机", content.picture.sprite.name);

        screen.Set("11_趴着抱头");
        // Going back to a plain sprite removes the content child; the step lets the destroy take
        // effect.
        PlayerLoop.Step();
        Assert.Null(screenGO.GetComponentInChildren<LeftScreenContent>());
    }
}
