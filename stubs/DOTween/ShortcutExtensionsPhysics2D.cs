// Stand-in for DOTween's Rigidbody2D shortcut (DORotate on the body's angle).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<float, float, FloatOptions> DORotate(this Rigidbody2D target, float endValue,
            float duration)
        {
            // The start angle is read within half a turn of the end: the body's angle reads back as 0..360 here,
            // where Unity keeps it unwrapped (-10 stays -10), and a full turn would be wrong.
            TweenerCore<float, float, FloatOptions> t = DOTween.To(
                () => endValue - Mathf.DeltaAngle(target.rotation, endValue), x => target.rotation = x, endValue, duration);
            t.target = target;
            return t;
        }
    }
}
