// Stand-in for DOTween's shortcut extensions on Transform and Component (DOMove, DOScale, DORotate, DOKill, ...).
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        // Kills the tweens whose target (or id) is this component.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            return Vector3Axis(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f),
                AxisConstraint.X, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            return Vector3Axis(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f),
                AxisConstraint.Y, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue,
            float duration, bool snapping = false)
        {
            return Vector3Axis(target, () => target.localPosition, x => target.localPosition = x, endValue,
                AxisConstraint.None, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            return Vector3Axis(target, () => target.localPosition, x => target.localPosition = x,
                new Vector3(endValue, 0f, 0f), AxisConstraint.X, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            return Vector3Axis(target, () => target.localPosition, x => target.localPosition = x,
                new Vector3(0f, endValue, 0f), AxisConstraint.Y, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue,
            float duration)
        {
            return Vector3Axis(target, () => target.localScale, x => target.localScale = x, endValue,
                AxisConstraint.None, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue,
            float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue,
            float duration)
        {
            return Vector3Axis(target, () => target.localScale, x => target.localScale = x,
                new Vector3(endValue, 0f, 0f), AxisConstraint.X, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue,
            float duration)
        {
            return Vector3Axis(target, () => target.localScale, x => target.localScale = x,
                new Vector3(0f, endValue, 0f), AxisConstraint.Y, duration, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target,
            Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target,
            Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, x => target.localRotation = x, endValue, duration,
                mode);
        }

        // Shakes the rotation around its start: vibrato swings per second, shrinking to nothing when fadeOut.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3[] offsets = ShakeOffsets(duration, strength, vibrato, randomness, fadeOut);
            Vector3 start = Vector3.zero;
            TweenerCore<float, float, FloatOptions> t = new TweenerCore<float, float, FloatOptions>(
                () =>
                {
                    // Read once, when the shake starts.
                    start = target.localEulerAngles;
                    return 0f;
                },
                p =>
                {
                    target.localRotation = Quaternion.Euler(start + Along(offsets, p));
                },
                1f, duration, FloatPlugin.Instance);
            t.easeType = Ease.Linear;
            t.target = target;
            return DOTween.Register(t);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Axis(Transform target, DOGetter<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 endValue, AxisConstraint axis, float duration, bool snapping)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(getter, setter, endValue, duration);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(Transform target, DOGetter<Quaternion> getter,
            DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3,
                QuaternionOptions>(getter, setter, endValue, duration, QuaternionPlugin.Instance);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return DOTween.Register(t);
        }

        // Offsets to pass through, one per swing, the last back at zero.
        static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            // The swing count is rounded here, so 10 swings per second over 0.25 s gives 3.
            // DOTween truncates vibrato times duration and gets 2 for the same input. Both raise
            // anything under 2 to 2.
            int swings = (int)System.Math.Round(vibrato * duration);
            if (swings < 2)
            {
                swings = 2;
            }
            Vector3[] offsets = new Vector3[swings + 1];
            offsets[0] = Vector3.zero;
            float spread = System.Math.Clamp(randomness, 0f, 180f) / 180f;
            for (int i = 1; i < swings; i++)
            {
                float fade = fadeOut ? 1f - (float)i / swings : 1f;
                float sign = i % 2 == 0 ? -1f : 1f;
                // Each swing flips the sign on all three axes together. Each axis is scaled by a
                // random factor between 1 minus randomness/180 and 1, drawn from
                // DOTween.shakeRandom; at the default 90 that factor is 0.5 to 1. DOTween instead
                // turns the shake direction by a random angle of up to randomness degrees and uses
                // UnityEngine.Random, so the paths and their random sequence differ from the
                // library.
                float x = sign * (1f - spread + spread * (float)DOTween.shakeRandom.NextDouble());
                float y = sign * (1f - spread + spread * (float)DOTween.shakeRandom.NextDouble());
                float z = sign * (1f - spread + spread * (float)DOTween.shakeRandom.NextDouble());
                offsets[i] = new Vector3(strength.x * x * fade, strength.y * y * fade, strength.z * z * fade);
            }
            offsets[swings] = Vector3.zero;
            return offsets;
        }

        static Vector3 Along(Vector3[] points, float progress)
        {
            int segments = points.Length - 1;
            float f = progress * segments;
            if (f <= 0f)
            {
                return points[0];
            }
            if (f >= segments)
            {
                return points[segments];
            }
            int i = (int)f;
            float u = f - i;
            Vector3 a = points[i];
            Vector3 b = points[i + 1];
            return a + (b - a) * u;
        }
    }
}
