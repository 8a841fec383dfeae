/*
 * Show and Hide, called by the SimpleUITransitionComp base, each start a DOTween fade over
 * fadeDuration. The one tween field is shared, so a new fade kills the running one, and the fade's
 * completion clears the field before running the caller's callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades a CanvasGroup's alpha between hideTarget and showTarget.
/// </summary>
public class CanvasGroupFadeTransition : SimpleUITransitionComp, IUITransitionSetDuration
{
    public CanvasGroup canvasGroup;
    public float fadeDuration;
    public float showTarget = 1f;
    public float hideTarget;

    Tween tween;

    /// <summary>
    /// Looked up lazily: the assigned group, else one already on this object, else a newly added
    /// one, so the fades always have a group to act on.
    /// </summary>
    CanvasGroup Group {
        get {
            if (canvasGroup == null) {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            if (canvasGroup == null) {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return canvasGroup;
        }
    }

    protected override void Show(Action _onShowFinished)
    {
        Fade(showTarget, _onShowFinished);
    }

    protected override void Hide(Action _onHideFinished)
    {
        Fade(hideTarget, _onHideFinished);
    }

    void Fade(float target, Action onFinished)
    {
        tween?.Kill();
        tween = Group.DOFade(target, fadeDuration).OnComplete(() => {
            tween = null;
            onFinished?.Invoke();
        });
    }

    protected override void ForceFinishShow(Action _showEndAction)
    {
        ForceFinish(showTarget, _showEndAction);
    }

    protected override void ForceFinishHide(Action _onForceHideEnd)
    {
        ForceFinish(hideTarget, _onForceHideEnd);
    }

    void ForceFinish(float target, Action endAction)
    {
        // With a fade running, Kill(true) completes it first, which runs its OnComplete: that
        // clears the field and calls that fade's own callback. endAction runs only when no fade is
        // running.
        if (tween != null) {
            tween.Kill(true);
        }
        else {
            Group.alpha = target;
            endAction?.Invoke();
        }
    }

    public void SetDuration(float _fadeDuration)
    {
        fadeDuration = _fadeDuration;
    }
}
