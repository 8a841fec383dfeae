/*
 * Fades an Image's alpha with DOTween toward showTarget or hideTarget over fadeDuration. It keeps
 * at most one live tween, whose completion runs the caller's callback and clears the reference.
 * Init must come first; Show and Hide only log an error while the image is unset. The ForceFinish
 * methods check the stored tween to choose between jumping it to its end or calling the given
 * action directly.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class ImageDotweenFadeTransitionFunc : IUITransitionFunction, IUITransitionSetDuration
{
    Image image;
    float fadeDuration;
    
    Tween tween;
    float showTarget;
    float hideTarget;

    public void Init(Image _image, float _fadeDuration, float _showTarget, float _hideTarget) {
        image = _image;
        fadeDuration = _fadeDuration;
        showTarget = _showTarget;
        hideTarget = _hideTarget;
    }
    
    public void Show(Action _onShowFinished) {
        if(image == null) {
            Debug.LogError("Image Not Set");
            return;
        }
        
        // Only the latest tween is kept; a Show started while a Hide runs kills the older tween,
        // so its completion never runs.
        tween?.Kill();
        tween = image.DOFade(showTarget, fadeDuration).OnComplete(() => {
            _onShowFinished?.Invoke();
            tween = null;
        });
    }

    public void Hide(Action _onHideFinished) {
        if(image == null) {
            Debug.LogError("Image Not Set");
            return;
        }
        
        tween?.Kill();
        tween = image.DOFade(hideTarget, fadeDuration).OnComplete(() => {
            _onHideFinished?.Invoke();
            tween = null;
        });
    }

    /// <summary>
    /// Kill(true) completes the tween, which fires the callback given to the pending Show or Hide
    /// rather than _showEndAction. _showEndAction runs only when nothing is fading.
    /// </summary>
    public void ForceFinishShow(Action _showEndAction) {
        if(tween != null) {
            tween.Kill(true);
        }
        else {
            _showEndAction?.Invoke();
        }
    }

    public void ForceFinishHide(Action _onForceHideEnd) {
        if(tween != null) {
            tween.Kill(true);
        }
        else {
            _onForceHideEnd?.Invoke();
        }
    }

    /// <summary>
    /// Affects only tweens started after this call; a running fade keeps its duration.
    /// </summary>
    public void SetDuration(float _duration) {
        fadeDuration = _duration;
    }
}
