/*
 * Puts the right-side black curtain into a shown or hidden state through a UI transition
 * component. Init sets the state at once, while Show and Hide animate it and can override the
 * transition's duration first. The script-event wrappers read "continue" and "duration" from their
 * parameters and call the continue action only after the transition's completion callback runs.
 */
using System;
using PELTARO.Game;
using UnityEngine;
using UnityEngine.UI;

public class RightBlackCurtainController : BaseHUDController
{
    public override void Init(StringObjectDictionary paramDict)
    {
        base.Init(paramDict);
        // A missing dictionary or missing "state" both give "Hide"; any value other than "Show"
        // hides.
        string state = paramDict?.Get<string>("state", "Hide");
        if (state == "Show")
        {
            transit.SetShowed();
        }
        else
        {
            transit.SetHided();
        }
    }
    public BaseUITransitionComp transit;
    
    public void Show(Action onComplete = null, float duration = -1f)
    {
        // A negative duration keeps the transition's current duration; the override applies only
        // if the transition supports setting one.
        if (duration >= 0)
        {
            if (transit is IUITransitionSetDuration durationTransit)
            {
                durationTransit.SetDuration(duration);
            }
        }
        
        transit.StartShow(onComplete);
        
    }
    
    public void Hide(Action onComplete = null, float duration = -1f)
    {
        // Same duration rule as Show.
        if (duration >= 0)
        {
            if (transit is IUITransitionSetDuration durationTransit)
            {
                durationTransit.SetDuration(duration);
            }
        }
        transit.StartHide(onComplete);
    }
    
    public void ScriptEvt_Show(StringObjectDictionary paramDict)
    {
        
        // The "continue" action is read inside the callback, so it is looked up only when the show
        // finishes. A missing "duration" gives -1, which keeps the current duration.
        Show(
            () =>
            {
                paramDict.Get<Action>("continue")?.Invoke();
            },
            duration : paramDict.Get("duration", -1f)
        );
    }
    public void ScriptEvt_Hide(StringObjectDictionary paramDict)
    {
        Hide(
            () =>
            {
                paramDict.Get<Action>("continue")?.Invoke();
            },
            duration : paramDict.Get("duration", -1f)
        );
        
        
    }
}
