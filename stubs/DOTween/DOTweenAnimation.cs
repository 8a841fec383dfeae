// Stand-in for DOTween Pro's DOTweenAnimation component: one tween set up in its fields, made on Awake, DOPlay/DOPause.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// Only seven kinds of tween (plus None) exist in this stub. DOTween Pro's component also
        /// offers punch, shake, text and other kinds, which this stub cannot make.
        /// </summary>
        public enum AnimationType
        {
            None,
            Move,
            LocalMove,
            Rotate,
            LocalRotate,
            Scale,
            Color,
            Fade
        }

        // The component tweened; when empty, the right component of this GameObject.
        public Component target;
        public AnimationType animationType;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);

        public Tween tween;

        void Awake()
        {
            CreateTween();
        }

        void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }
        }

        public void DOPlay()
        {
            if (tween == null || !tween.IsActive())
            {
                CreateTween();
                if (tween == null)
                {
                    return;
                }
            }
            tween.Play();
        }

        public void DOPause()
        {
            if (tween != null)
            {
                tween.Pause();
            }
        }

        void CreateTween()
        {
            tween = MakeTween();
            if (tween == null)
            {
                return;
            }
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetRelative(isRelative)
                .SetUpdate(isIndependentUpdate).SetAutoKill(autoKill);
            if (!string.IsNullOrEmpty(id))
            {
                tween.SetId(id);
            }
            if (!autoPlay)
            {
                tween.Pause();
            }
        }

        Tween MakeTween()
        {
            Transform t = target as Transform ?? transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    // A RectTransform target tweens its world position here, while DOTween Pro
                    // moves a RectTransform's anchored position.
                    return DOTween.To(() => t.position, x => t.position = x, endValueV3, duration).SetTarget(t);
                case AnimationType.LocalMove:
                    return t.DOLocalMove(endValueV3, duration);
                case AnimationType.Rotate:
                    return t.DORotate(endValueV3, duration);
                case AnimationType.LocalRotate:
                    return t.DOLocalRotate(endValueV3, duration);
                case AnimationType.Scale:
                    return t.DOScale(endValueV3, duration);
                case AnimationType.Color:
                    {
                        SpriteRenderer sr = Find<SpriteRenderer>();
                        if (sr != null)
                        {
                            return sr.DOColor(endValueColor, duration);
                        }
                        Graphic g = Find<Graphic>();
                        if (g != null)
                        {
                            return DOTween.To(() => g.color, x => g.color = x, endValueColor, duration).SetTarget(g);
                        }
                        return null;
                    }
                case AnimationType.Fade:
                    {
                        SpriteRenderer sr = Find<SpriteRenderer>();
                        if (sr != null)
                        {
                            return sr.DOFade(endValueFloat, duration);
                        }
                        Graphic g = Find<Graphic>();
                        if (g != null)
                        {
                            return g.DOFade(endValueFloat, duration);
                        }
                        CanvasGroup cg = Find<CanvasGroup>();
                        if (cg != null)
                        {
                            return cg.DOFade(endValueFloat, duration);
                        }
                        return null;
                    }
                default:
                    return null;
            }
        }

        T Find<T>() where T : Component
        {
            T typed = target as T;
            if (typed != null)
            {
                return typed;
            }
            return GetComponent<T>();
        }
    }
}
