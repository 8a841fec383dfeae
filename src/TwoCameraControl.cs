using DG.Tweening;
using UnityEngine;

/// <summary>
/// The split screen: the left (main) camera fills the whole screen; the right (gameplay) camera
/// draws over it from leftScreenRatioVar to the right edge. The split line image follows the ratio.
/// </summary>
public class TwoCameraControl : MonoBehaviour
{
    public enum TargetEnum
    {
        ToCenter,
        ToLeftSmall,
    }

    public Camera leftCamera;
    public Camera rightCamera;
    public RectTransform splitLineTrans;

    public float startRatio = 0.5f;
    public float centerRatio = 0.5f;
    public float leftSmallRatio = 0.2f;
    public float toLeftSmallDuration = 1f;

    public IVariable<float> leftScreenRatioVar = new NoKeyVar<float>();

    void Awake()
    {
        leftScreenRatioVar.RegValueChange(this, (key, oldValue, newValue) => ApplyRatio(newValue));
        leftScreenRatioVar.Value = startRatio;
        ApplyRatio(leftScreenRatioVar.Value);
    }

    void OnDestroy()
    {
        leftScreenRatioVar.UnregValueChange(this);
        DOTween.Kill(this);
    }

    void ApplyRatio(float ratio)
    {
        if (rightCamera != null)
            rightCamera.rect = new Rect(ratio, 0, 1 - ratio, 1);
        if (splitLineTrans != null)
        {
            splitLineTrans.anchorMin = new Vector2(ratio, splitLineTrans.anchorMin.y);
            splitLineTrans.anchorMax = new Vector2(ratio, splitLineTrans.anchorMax.y);
        }
    }

    /// <summary>
    /// Tweens the split ratio to the target's ratio.
    /// </summary>
    public Tween To(TargetEnum target, float duration)
    {
        float endRatio = target == TargetEnum.ToCenter ? centerRatio : leftSmallRatio;
        return DOTween.To(() => leftScreenRatioVar.Value, x => leftScreenRatioVar.Value = x, endRatio, duration)
            .SetId(this);
    }

    public Tween ToLeftSmall()
    {
        return To(TargetEnum.ToLeftSmall, toLeftSmallDuration);
    }

    /// <summary>
    /// The screen point as a viewport point of the right camera; false when it lies outside the
    /// right screen.
    /// </summary>
    public (bool, Vector2) GetNewViewport(Vector2 screenPos)
    {
        Vector2 viewport = rightCamera.ScreenToViewportPoint(screenPos);
        bool inside = viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
        return (inside, viewport);
    }

    /// <summary>
    /// The mouse in the right camera's world; false when the mouse is outside the right screen.
    /// </summary>
    public (bool, Vector3) GetRightCameraMouseWorldPos()
    {
        var (inside, _) = GetNewViewport(Input.mousePosition);
        return (inside, rightCamera.ScreenToWorldPoint(Input.mousePosition));
    }
}
