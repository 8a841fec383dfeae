using System;
using UnityEngine;

/// <summary>
/// A show/hide transition of a UI element; callbacks run when the transition ends.
/// </summary>
public abstract class BaseUITransitionComp : MonoBehaviour
{
    protected BaseUITransitionComp()
    {
    }

    public abstract event Action OnTransitionStartEvent;
    public abstract event Action OnTransitionEndEvent;
    public abstract event Action OnShowStartEvent;
    public abstract event Action OnShowEndEvent;
    public abstract event Action OnHideStartEvent;
    public abstract event Action OnHideEndEvent;

    public abstract void StartShow(Action _onShowFinished = null);
    public abstract void StartHide(Action _onHideFinished = null);

    public abstract void ForceCallFinishShow();
    public abstract void ForceCallFinishHide();

    /// <summary>
    /// Jumps to the end of the transition at once.
    /// </summary>
    public abstract void SetShowed(Action _onShowFinished = null);
    public abstract void SetHided(Action _onHideFinished = null);

    public abstract bool IsShowed();
    public abstract bool IsShowing();
    public abstract bool IsHided();
    public abstract bool IsHiding();
    public abstract bool IsTransiting();
}
