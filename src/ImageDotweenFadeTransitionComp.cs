/*
 * Unity component that fades an Image's alpha by feeding its serialized fields to an
 * ImageDotweenFadeTransitionFunc.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageDotweenFadeTransitionComp : SingleUITransitionComp, IUITransitionSetDuration
{
    public Image image;
    public float fadeDuration;
    public float showTarget = 1f;
    public float hideTarget;

    ImageDotweenFadeTransitionFunc uiTransition = new ImageDotweenFadeTransitionFunc();

    protected override IUITransitionFunction UITransitionFunction {
        get {
            return uiTransition;
        }
    }

    /// <summary>
    /// This runs on Awake and before every transition, so Init re-copies the current fields each
    /// time. While no image is set, it is looked up on this GameObject.
    /// </summary>
    protected override void TryInit() {
        if(image==null){
            image = GetComponent<Image>();
        }

        uiTransition.Init(image, fadeDuration, showTarget, hideTarget);
    }

    /// <summary>
    /// Writes the field as well as the function, because the next TryInit would otherwise reset the
    /// function to the old field value.
    /// </summary>
    public void SetDuration(float _fadeDuration) {
        fadeDuration = _fadeDuration;
        uiTransition.SetDuration(_fadeDuration);
    }
}
