/*
 * Script-driven text reveal: it activates the end-text object, fades in the to-be-continued group,
 * starts the bird ambience, waits 2 s, fades in the wish text, and after 2 s more shows the
 * back-to-title button.
 */
using Fungus;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Zenject;

public class DemoFinaleEndTextAnim : MonoBehaviour
{
    public float txtFadeDuration;
    public GameObject endTextGO;
    public CanvasGroup toBeContinueCanvasGrp;
    public CanvasGroup wishTxtCanVasGrp;
    public CanvasGroup textBlack;
    public Button endBackToTitleBtn;
    
    [Inject] SoundMgr soundMgr;
    public void ScriptEvt_OnTrailerEnded(StringObjectDictionary paramDict)
    {
        endTextGO.SetActive(true);
        var seq = DOTween.Sequence();
        seq.Append(toBeContinueCanvasGrp.DOFade(1,txtFadeDuration));
        seq.AppendCallback(() =>
        {
            soundMgr.PlaySfx("end_amb_birdchirp",0.6f,true);
        });
        seq.AppendInterval(2f);
        seq.Append(wishTxtCanVasGrp.DOFade(1,txtFadeDuration));
        seq.AppendInterval(2f);
        // The button appears 2·txtFadeDuration + 4 s after the event, for example 6 s with a fade
        // duration of 1.
        seq.AppendCallback(() =>
        {
            endBackToTitleBtn.gameObject.SetActive(true);
        });
    }
}
