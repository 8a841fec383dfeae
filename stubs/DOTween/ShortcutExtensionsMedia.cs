// Stand-in for DOTween's shortcut extensions on renderers, UI and audio (DOFade, DOColor).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue,
            float duration)
        {
            return Fade(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue,
            float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.To(() => target.color, x => target.color = x, endValue,
                duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue,
            float duration)
        {
            return Fade(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue,
            float duration)
        {
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.alpha, x => target.alpha = x, endValue,
                duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue,
            float duration)
        {
            if (endValue < 0f)
            {
                endValue = 0f;
            }
            else if (endValue > 1f)
            {
                endValue = 1f;
            }
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.volume, x => target.volume = x,
                endValue, duration);
            t.target = target;
            return t;
        }

        static TweenerCore<Color, Color, ColorOptions> Fade(Component target, DOGetter<Color> getter,
            DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.To(getter, setter, new Color(0f, 0f, 0f, endValue),
                duration);
            t.plugOptions.alphaOnly = true;
            t.target = target;
            return t;
        }
    }
}
