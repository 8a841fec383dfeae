using DG.Tweening;
using UnityEngine;

/// <summary>
/// The conversation panel at the upper left (scene object "左上方对话底").
/// </summary>
public class LeftUpConvPanel : MonoBehaviour
{
    public RectTransform panelTrans;
    /// <summary>
    /// Where MoveUp takes the panel.
    /// </summary>
    public Vector2 upAnchoredPos;

    public Tween MoveUp(float duration)
    {
        return DOTween.To(() => panelTrans.anchoredPosition, x => panelTrans.anchoredPosition = x, upAnchoredPos, duration)
            .SetId(this);
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
