/*
 * Gives a displayable object a color and alpha that can be animated with DOTween. Subclasses
 * decide where Color is stored, and Alpha reads and writes through it. Each tween method keeps its
 * latest tweener in a field that clears itself when killed, so DOComplete and DOKill act only on
 * live tweens.
 */
using DG.Tweening;
using UnityEngine;
using NORVATEC;

namespace NORVATEC.SpriteObject
{
    /// <summary>
    /// A base UI used to display the sprites for the game.
    /// </summary>
    public abstract class SpriteObject : MonoBehaviour, ISpriteObject
    {
        private Tweener alphaTweener;
        private Tweener colorTweener;

        public abstract Color Color { get; set; }

        public virtual float Alpha
        {
            get { return Color.a; }
            // Rebuilds the color with the old r, g and b, so the change goes through the
            // subclass's Color setter.
            set { Color = new Color(Color.r, Color.g, Color.b, value); }
        }

        public Tweener DOAlpha(float targetAlpha, float duration)
        {
            alphaTweener = DOTween.To(() => Alpha, x => Alpha = x, targetAlpha, duration)
                .OnKill(() => alphaTweener = null);

            return alphaTweener;
        }

        public Tweener DOColor(Color targetColor, float duration)
        {
            colorTweener = DOTween.To(() => Color, x => Color = x, targetColor, duration)
                .OnKill(() => colorTweener = null);

            return colorTweener;
        }

        public void DOComplete()
        {
            // Kill(true) sets the end value before stopping; DOKill leaves the current value.
            if (alphaTweener != null)
                alphaTweener.Kill(true);
            if (colorTweener != null)
                colorTweener.Kill(true);
        }

        public void DOKill()
        {
            if (alphaTweener != null)
                alphaTweener.Kill();
            if (colorTweener != null)
                colorTweener.Kill();
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        private void OnDestroy()
        {
            // Tweens stop here with their end values applied.
            DOComplete();
        }
    }
}
