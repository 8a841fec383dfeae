/*
 * Base for transition components that pass each show, hide and force-finish call to one
 * IUITransitionFunction supplied by the subclass.
 */
using System;

public abstract class SingleUITransitionComp : SimpleUITransitionComp
{
    protected abstract IUITransitionFunction UITransitionFunction {
        get;
    }

    /// <summary>
    /// Called from Awake and again before every delegated call, so implementations must tolerate
    /// being run repeatedly.
    /// </summary>
    protected abstract void TryInit();

    private void Awake() {
        TryInit();
    }

    protected override void Show(Action _onShowFinished)
    {
        TryInit();
        UITransitionFunction.Show(_onShowFinished);
    }
    
    protected override void Hide(Action _onHideFinished)
    {
        TryInit();
        UITransitionFunction.Hide(_onHideFinished);
    }

    protected override void ForceFinishShow(Action _showEndAction)
    {
        TryInit();
        UITransitionFunction.ForceFinishShow(_showEndAction);
    }

    protected override void ForceFinishHide(Action _onForceHideEnd)
    {
        TryInit();
        UITransitionFunction.ForceFinishHide(_onForceHideEnd);
    }
}
