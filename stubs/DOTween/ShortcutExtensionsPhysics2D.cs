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
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.rotation, x => target.rotation = x,
                endValue, duration);
            t.target = target;
            return t;
        }
    }
}
