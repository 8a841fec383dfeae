/*
 * Plays the curtain-and-elf ending. A script event restarts the curtain-shake animation and stores
 * the continue callback. An animation event at the end of the shake turns off the animator and
 * runs a tweened elf walk-in with footsteps, followed by a fading overlay. The stored callback is
 * invoked only when that tween completes, so ScriptEvt_Start must run before the animation event
 * fires. The sequence is tagged with this component so that OnDestroy can kill it.
 */
using System;
using DG.Tweening;
using PELTARO.Game;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DemoFinaleEndAnim : BaseHUDController
{
    public void Start()
    {
        // Both start hidden; DoElfAnim shows them only when the shake has finished.
        elf.gameObject.SetActive(false);
        elfFadeGO.gameObject.SetActive(false);
    }

    [Inject] SoundMgr soundMgr;
    Action continueAction;
    public void ScriptEvt_Start(StringObjectDictionary paramDict)
    {
        curtainElfAnimator.enabled = true;
        // Layer -1 with normalized time 0 restarts the state from its beginning, even if it is
        // already playing.
        curtainElfAnimator.Play("幕布抖动",-1,0);
        // Stored because the callback is used later by the animation event, not here.
        continueAction = paramDict.Get<Action>("continue");
    }
    
    /// <summary>
    /// 接收animation事件
    /// </summary>
    public void AnimEvt_OnCurtainShakeFinished()
    {
        curtainElfAnimator.enabled = false;
        DoElfAnim().OnComplete(() =>
        {
            continueAction?.Invoke();
        });
    }
    
    public RectTransform elf;
    public Image elfFadeGO;
    public Animator curtainElfAnimator;
    /// <summary>
    /// Builds the walk-in. A 1.0 s slide to (75,-450) and a 0.5 s pause are followed by four 0.1 s
    /// hops with 0.01 s gaps, ending at (150,-450). After a 0.5 s pause the elf swaps for the
    /// overlay, and after another 0.5 s the overlay fades over 0.3 s. Completion therefore comes
    /// about 3.23 s after the start.
    /// </summary>
    Tween DoElfAnim()
    {
        elf.gameObject.SetActive(true);
        // The id lets DOTween.Kill(this) in OnDestroy stop this sequence.
        var seq = DOTween.Sequence().SetId(this);
        seq.Append(DOTween.To(() => elf.anchoredPosition, x => elf.anchoredPosition = x,
            new Vector2(75, -450), 1.0f));
        seq.AppendInterval(0.5f);
        
        seq.Append(DOTween.To(() => elf.anchoredPosition, x => elf.anchoredPosition = x,
            new Vector2(90, -350), 0.1f));
        seq.AppendInterval(0.01f);
        // Footsteps play on the hops that land back at y -450, the second and fourth.
        seq.Append(DOTween.To(() => elf.anchoredPosition, x => elf.anchoredPosition = x,
            new Vector2(110, -450), 0.1f).OnStart(() =>
            soundMgr.PlaySfx("end_elfshow_footstep",0.8f))
        );
        seq.AppendInterval(0.01f);
        seq.Append(DOTween.To(() => elf.anchoredPosition, x => elf.anchoredPosition = x,
            new Vector2(135, -415), 0.1f));
        seq.AppendInterval(0.01f);
        seq.Append(DOTween.To(() => elf.anchoredPosition, x => elf.anchoredPosition = x,
            new Vector2(150, -450), 0.1f).OnStart(() =>
            soundMgr.PlaySfx("end_elfshow_footstep",0.8f))
        );
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            elf.gameObject.SetActive(false);
            // The first slide starts from wherever the elf sits, so this reset fixes the starting
            // point for the next run.
            elf.anchoredPosition = new Vector2(0, -450);
            elfFadeGO.gameObject.SetActive(true);
        });
        seq.AppendInterval(0.5f);
        seq.Append(elfFadeGO.DOFade(0,0.3f));
        seq.AppendCallback(() =>
        {
            elfFadeGO.gameObject.SetActive(false);
            // Restores the overlay's alpha while it is hidden so the next run shows it opaque
            // again. This tween lies outside the sequence, so completion does not wait for it.
            elfFadeGO.DOFade(1.0f,0.1f);
        });
        
        return seq;
    }
    
    void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
