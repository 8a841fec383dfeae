/*
 * Exposes a CanvasGroup's alpha through the SpriteObject Color property. The CanvasGroup is looked
 * up on this object at first access and cached; without one, reads return white and writes do
 * nothing.
 */
using UnityEngine;
using NORVATEC.SpriteObject;

public class CanvasGroupSpriteObject : SpriteObject
{

    private CanvasGroup canvasGroup;
    public override Color Color
    {
        get
        {
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            if (canvasGroup == null)
            {
                return Color.white;
            }
            // RGB always reads as white, since only the group's alpha is stored.
            return new Color(1, 1, 1, canvasGroup.alpha);
        }
        set
        {
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            if (canvasGroup == null)
            {
                return;
            }
            // Only the alpha channel is applied, and the value's RGB is discarded.
            canvasGroup.alpha = value.a;
        }
    }
}
