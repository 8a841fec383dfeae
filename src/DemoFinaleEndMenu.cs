/*
 * End menu of the demo finale. Opening resets both texts to transparent and hides the
 * back-to-title button. The show transition then fades the texts in one after the other, starts
 * the bird ambience, and only then reveals the button and reports completion. The hide transition
 * fades the ambience and both texts out, and the button's dismiss handler hands this menu back to
 * the menu manager.
 */
using System;
using PELTARO.Game;
using PELTARO.Game.Menu;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DemoFinaleEndMenu : BaseMenuController
{
    
    
    [Inject] SoundMgr soundMgr;
    [Inject] MenuMgr menuMgr;
    protected override void OnStartShow()
    {
        // Resets the state that ShowTransition animates from, so each showing fades in from zero
        // again.
        endBackToTitleBtn.gameObject.SetActive(false);
        toBeContinueCanvasGrp.alpha = 0;
        wishTxtCanVasGrp.alpha = 0;
    }

    /// <summary>
    /// Completion is reported after 2·txtFadeDuration + 4 s; a fade duration of 1 gives 6 s before
    /// the button appears.
    /// </summary>
    protected override void ShowTransition(Action _onShowTransitionFinished)
    {
        var seq = DOTween.Sequence().SetId(this);
        seq.Append(toBeContinueCanvasGrp.DOFade(1,txtFadeDuration));
        seq.AppendCallback(() =>
        {
            soundMgr.PlaySfx("end_amb_birdchirp",0.6f,true);
        });
        seq.AppendInterval(2f);
        seq.Append(wishTxtCanVasGrp.DOFade(1,txtFadeDuration));
        seq.AppendInterval(2f);
        seq.AppendCallback(() =>
        {
            endBackToTitleBtn.gameObject.SetActive(true);
            _onShowTransitionFinished?.Invoke();
        });
    }

    protected override void HideTransition(Action _onHideTransitionFinished)
    {
        // Starts at once, alongside the text fades, and lasts 1 s whatever txtFadeDuration is.
        soundMgr.FadeSfxVolume("end_amb_birdchirp",0,1.0f);
        var seq = DOTween.Sequence().SetId(this);
        seq.Append(toBeContinueCanvasGrp.DOFade(0,txtFadeDuration));
        // Join runs both fades together, so the hide lasts one txtFadeDuration rather than two.
        seq.Join(wishTxtCanVasGrp.DOFade(0,txtFadeDuration));
        seq.AppendCallback(() =>
        {
            _onHideTransitionFinished?.Invoke();
        });
        
    }

    public void UIEvt_Dismiss()
    {
        // Hidden first so the button cannot be clicked again while the menu is being dismissed.
        endBackToTitleBtn.gameObject.SetActive(false);
        menuMgr.DismissMenu(this);
    }
    void OnDestroy()
    {
        DOTween.Kill(this);
    }
    public float txtFadeDuration;
    public CanvasGroup toBeContinueCanvasGrp;
    public CanvasGroup wishTxtCanVasGrp;
    public Button endBackToTitleBtn;
}
