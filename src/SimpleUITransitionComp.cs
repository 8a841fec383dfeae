/*
 * Wraps a subclass's Show, Hide and force-finish hooks in a shared state machine that tracks
 * showing, showed, hiding and hided and raises matching start and end events. StartShow and
 * StartHide set the in-progress state and fire start events. They then store a one-shot completion
 * closure in a field and hand it to the subclass. That closure sets the final state, fires end
 * events and the caller's callback, then clears itself. The force calls pass the stored closure so
 * a subclass can complete early.
 */
using System;
using UnityEngine;

public abstract class SimpleUITransitionComp : BaseUITransitionComp
{
    /// <summary>
    /// Holds the pending show completion until it runs; before any StartShow or after completion it
    /// is null, and ForceCallFinishShow then passes null.
    /// </summary>
    System.Action showEndAction;
    System.Action hideEndAction;

    TransitionState state;
    
    protected SimpleUITransitionComp() : base()
    {
    }

    public override event Action OnTransitionStartEvent;
    public override event Action OnTransitionEndEvent;
    public override event Action OnShowStartEvent;
    public override event Action OnShowEndEvent;
    public override event Action OnHideStartEvent;
    public override event Action OnHideEndEvent;

    public override void StartShow(System.Action _onShowFinished = null) 
    {
        state = TransitionState.Showing;
        OnTransitionStartEvent?.Invoke();
        OnShowStartEvent?.Invoke();
         
        showEndAction = () =>
        {
            state = TransitionState.Showed;
            OnTransitionEndEvent?.Invoke();
            OnShowEndEvent?.Invoke();
            _onShowFinished?.Invoke();
            // Clearing here means a later forced finish hands the subclass null instead of
            // replaying the end events.
            showEndAction = null;
        };
        
        Show(showEndAction);
    }

    public override void StartHide(System.Action _onHideFinished = null)
    {
        state = TransitionState.Hiding;
        OnTransitionStartEvent?.Invoke();
        OnHideStartEvent?.Invoke();
        
        hideEndAction = () =>
        {
            state = TransitionState.Hided;
            OnTransitionEndEvent?.Invoke();
            OnHideEndEvent?.Invoke();
            _onHideFinished?.Invoke();
            hideEndAction = null;
        };
        
        Hide(hideEndAction);
    }

    public override void ForceCallFinishShow()
    {
        ForceFinishShow(showEndAction);
    }
    
    public override void ForceCallFinishHide()
    {
        ForceFinishHide(hideEndAction);
    }
    
    /// <summary>
    /// Runs the normal show start and then forces completion at once, so listeners still see both
    /// start and end events.
    /// </summary>
    public override void SetShowed(System.Action _onShowFinished = null)
    {
        StartShow(_onShowFinished);
        ForceCallFinishShow();
    }

    public override void SetHided(System.Action _onHideFinished = null) 
    {
        StartHide(_onHideFinished);
        ForceCallFinishHide();
    }

    public override bool IsShowed() { return state == TransitionState.Showed; }
    public override bool IsShowing() { return state == TransitionState.Showing; }
    
    public override bool IsHided() { return state == TransitionState.Hided; }
    public override bool IsHiding() { return state == TransitionState.Hiding; }
    
    public override bool IsTransiting()
    {
        return IsHiding() || IsShowing();
    }

    protected abstract void Show(System.Action _onShowFinished);
    protected abstract void Hide(System.Action _onHideFinished);

    protected abstract void ForceFinishShow(System.Action _showEndAction);
    protected abstract void ForceFinishHide(System.Action _onForceHideEnd);
}
