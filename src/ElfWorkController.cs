/*
 * Loops two elves across the HUD while a work-light image fades in, until told to stop. ElfWork
 * shows the transition, stores the finish callback and starts ElfMove. ElfMove snaps both elves
 * home and tweens them linearly in parallel, and it restarts itself on completion while
 * workStopped is false. ElfStopWork sets the flag and starts the hide transition; when the hide
 * finishes it kills the current pass and runs the stored callback.
 */
using System;
using PELTARO.Game;
using Fungus;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ElfWorkController : BaseHUDController
{
    enum CmdType
    {
        Start,End,Reset
    }
    public float tweenDuration;
    public float lightTeamFadeDuration;
    public BaseUITransitionComp transit;
    public Image elfWorkingOnLight;
    public RectTransform elfLeft;
    public RectTransform elfRight;
    Sequence seq;
    void Awake()
    {
        // Captured before any tween moves the elves, so every pass and every reset returns them to
        // their scene positions.
        elfLeftOrigPos = elfLeft.anchoredPosition;
        elfRightOrigPos = elfRight.anchoredPosition;
        elfWorkingOnLight.SetAlpha(0);
    }

    public void ScriptEvt_Start(StringObjectDictionary paramDict)
    {
        string onCompleteBlockName = paramDict.Get<string>("onComplete");
        Flowchart flowchart = paramDict.Get<Flowchart>("flowchart");
        // On finish, runs the named Fungus block on the flowchart passed in with the event.
        ElfWork( () =>
        {
            flowchart.ExecuteBlock(onCompleteBlockName);
        });
    }
    public void ScriptEvt_End()
    {
        ElfStopWork();
    }
    public void ScriptEvt_Reset()
    {
        ResetElfPos();
    }
    
    public void ElfWork(Action _onWorkFinished)
    {
        transit.SetShowed();
        workStopped = false;
        onWorkFinished = _onWorkFinished;
        ElfMove();
        elfWorkingOnLight.SetAlpha(0);
        // Restarts from alpha 0 on each start. This fade is outside seq, so stopping work does not
        // kill it.
        elfWorkingOnLight.DOFade(1,lightTeamFadeDuration);
    }

    void ElfMove()
    {
        elfLeft.anchoredPosition = elfLeftOrigPos;
        elfRight.anchoredPosition = elfRightOrigPos;
        // Reassigned on every pass, so ElfStopWork always kills the pass that is currently
        // running.
        seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => elfLeft.anchoredPosition, x => elfLeft.anchoredPosition = x,
            new Vector2(810,-267.85f), tweenDuration).SetEase(Ease.Linear));
        seq.Join(DOTween.To(() => elfRight.anchoredPosition, x => elfRight.anchoredPosition = x,
            new Vector2(-739f,-318.25f), tweenDuration).SetEase(Ease.Linear));
        // Self-restarting loop: with a tweenDuration of 2, a new pass starts every 2 s until
        // workStopped is set.
        seq.OnComplete(() =>
        {
            if(!workStopped) ElfMove();
        });
    }

    Vector2 elfLeftOrigPos;
    Vector2 elfRightOrigPos;
    bool workStopped;
    Action onWorkFinished;

    public void ElfStopWork()
    {
        // Set before the hide starts, so a pass that ends during the hide starts no new one, and
        // the later Kill stops any pass still running.
        workStopped = true;
        transit.StartHide(() =>
        {
            seq?.Kill();
            onWorkFinished?.Invoke();
        });
    }

    /// <summary>
    /// Touches neither the loop nor the transition, so a reset while working is overwritten by the
    /// next pass.
    /// </summary>
    public void ResetElfPos()
    {
        elfWorkingOnLight.SetAlpha(0);
        elfLeft.anchoredPosition = elfLeftOrigPos;
        elfRight.anchoredPosition = elfRightOrigPos;
    }
}
