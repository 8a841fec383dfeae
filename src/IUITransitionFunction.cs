/*
 * Contracts for callback-driven UI show/hide transitions that can be forced to finish early, an
 * optional duration setter, and four transition phases.
 */
using System;
using UnityEngine;

public interface IUITransitionFunction {
    void Show(Action _onShowFinished);
    void Hide(Action _onHideFinished);
    void ForceFinishShow(Action _showEndAction);
    void ForceFinishHide(Action _onForceHideEnd);
}

public interface IUITransitionSetDuration {
    void SetDuration(float duration);
}

enum TransitionState {
    Hided,
    Showing,
    Showed,
    Hiding,
}
