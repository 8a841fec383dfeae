/*
 * Plays the demo finale through its script and animation events on a booted stage. The curtain
 * shake moves the split screen and runs the trailer sprites. The elf animation runs after its
 * curtain event, and the end texts fade in with the back-to-title button. Last, DemoFinaleEndMenu
 * shows the same ending and closes when that button is clicked. Each event gets a continue
 * callback, and the waits bracket when it fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DemoFinaleTests : StageTest
{
    [Fact]
    public void FinaleMovesTheScreensShowsItsEndTextsAndMenuWhichCloses()
    {
        var container = BootStage();
        var sprites = new List<Sprite>();
        // Seven sprites; after the trailer the renderer must be left on the last one, sprites[6].
        for (int i = 0; i < 7; i++)
        {
            sprites.Add(Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f));
        }
        DemoFinaleEndAnim endAnim = null;
        DemoFinaleEndTextAnim endText = null;
        var finale = Build(() =>
        {
            var f = Add<DemoFinaleController>("DemoFinale");
            f.stageTrailerSprites = sprites;
            f.trailerSprite = Add<SpriteRenderer>("Trailer", f.transform);
            f.trailerCurtainDuration = 0.1f;
            endAnim = Add<DemoFinaleEndAnim>("EndAnim", f.transform);
            endAnim.elf = Add<RectTransform>("Elf", endAnim.transform);
            endAnim.elfFadeGO = Add<Image>("ElfFade", endAnim.transform);
            endAnim.curtainElfAnimator = Add<Animator>("CurtainElf", endAnim.transform);
            endText = Add<DemoFinaleEndTextAnim>("EndText", f.transform);
            endText.txtFadeDuration = 0.5f;
            endText.endTextGO = Obj("EndTexts", endText.transform);
            endText.endTextGO.SetActive(false);
            endText.toBeContinueCanvasGrp = Add<CanvasGroup>("ToBeContinue", endText.endTextGO.transform);
            endText.wishTxtCanVasGrp = Add<CanvasGroup>("Wish", endText.endTextGO.transform);
            endText.textBlack = Add<CanvasGroup>("Black", endText.endTextGO.transform);
            endText.endBackToTitleBtn = Add<Button>("BackToTitle", endText.endTextGO.transform);
            endText.endBackToTitleBtn.gameObject.SetActive(false);
            endText.toBeContinueCanvasGrp.alpha = 0;
            endText.wishTxtCanVasGrp.alpha = 0;
            return f;
        });
        PlayerLoop.Run(2);
        // The trailer renderer starts hidden until the curtain event.
        Assert.False(finale.trailerSprite.gameObject.activeSelf);
        var split = container.Resolve<TwoCameraControl>();
        var left = container.Resolve<LeftScreenController>();
        float ratio = split.leftScreenRatioVar.Value;

        bool trailerDone = false;
        // After 2 s the split ratio has moved and the trailer shows but has not finished; by 5 s
        // the continue callback has run.
        finale.ScriptEvt_AfterCurtainShaked(Continue(() => trailerDone = true));
        Wait(2);
        Assert.NotEqual(ratio, split.leftScreenRatioVar.Value);
        Assert.True(finale.trailerSprite.gameObject.activeSelf);
        Assert.False(trailerDone);
        Wait(3);
        Assert.True(trailerDone);
        Assert.Same(sprites[6], finale.trailerSprite.sprite);
        Assert.NotNull(left.picture.sprite);

        bool elfDone = false;
        endAnim.ScriptEvt_Start(Continue(() => elfDone = true));
        // The start event plays the curtain shake state. The test then sends the finish animation
        // event by hand so the elf appears.
        Assert.Equal("幕布抖动", endAnim.curtainElfAnimator.LastPlayedState);
        endAnim.AnimEvt_OnCurtainShakeFinished();
        Wait(1);
        Assert.True(endAnim.elf.gameObject.activeSelf);
        Wait(3);
        Assert.True(elfDone);
        Assert.False(endAnim.elf.gameObject.activeSelf);

        // With txtFadeDuration at 0.5, 5.5 s after the trailer ends the wish text is fully shown
        // and the back button is active.
        endText.ScriptEvt_OnTrailerEnded(new StringObjectDictionary());
        Wait(5.5f);
        Assert.Equal(1f, endText.wishTxtCanVasGrp.alpha, 3);
        Assert.True(endText.endBackToTitleBtn.gameObject.activeSelf);

        var menus = container.Resolve<MenuMgr>();
        bool shown = false;
        menus.ShowMenu("DemoFinaleEndMenu", () => shown = true);
        Wait(7);
        Assert.True(shown);
        var menu = (DemoFinaleEndMenu)menus.GetMenuController("DemoFinaleEndMenu");
        Assert.Equal(1f, menu.wishTxtCanVasGrp.alpha, 3);
        Assert.True(menu.endBackToTitleBtn.gameObject.activeSelf);
        var at = menu.endBackToTitleBtn.transform.position;
        // The click goes through pointer input at the button's position rather than onClick, so it
        // must hit the button on screen.
        PointerInput.Click(new Vector2(at.x, at.y));
        Wait(2);
        Assert.False(menus.ShowingMenuContains("DemoFinaleEndMenu"));
    }
}
