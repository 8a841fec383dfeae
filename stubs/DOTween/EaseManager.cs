// Stand-in for DOTween's EaseManager (DG.Tweening.Core.Easing): the easing formulas.
using System;
using DG.Tweening;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float HalfPi = (float)(Math.PI / 2);
        const float Pi = (float)Math.PI;
        const float TwoPi = (float)(Math.PI * 2);

        // Eased progress (0 at the start, 1 at the end; Back and Elastic go beyond) for a time in [0, duration].
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t = time / duration;
            if (t <= 0f)
            {
                t = 0f;
            }
            else if (t >= 1f)
            {
                t = 1f;
            }
            return Ease01(easeType, t, overshootOrAmplitude, period);
        }

        static float Ease01(Ease ease, float t, float s, float period)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - MathF.Cos(t * HalfPi);
                case Ease.OutSine:
                    return MathF.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -(MathF.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InQuart:
                    return Pow(t, 4);
                case Ease.OutQuart:
                    return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart:
                    return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint:
                    return Pow(t, 5);
                case Ease.OutQuint:
                    return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
                case Ease.InExpo:
                    return t == 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo:
                    return t == 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f)
                    {
                        return t;
                    }
                    return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc:
                    return 1f - MathF.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                        : (MathF.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InBack:
                    return (s + 1f) * t * t * t - s * t * t;
                case Ease.OutBack:
                    return 1f + (s + 1f) * Pow(t - 1f, 3) + s * Pow(t - 1f, 2);
                case Ease.InOutBack:
                    {
                        float c = s * 1.525f;
                        return t < 0.5f
                            ? (Pow(2f * t, 2) * ((c + 1f) * 2f * t - c)) / 2f
                            : (Pow(2f * t - 2f, 2) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                    }
                case Ease.InElastic:
                    return InElastic(t, s, period, 0.3f);
                case Ease.OutElastic:
                    return 1f - InElastic(1f - t, s, period, 0.3f);
                case Ease.InOutElastic:
                    return t < 0.5f
                        ? InElastic(2f * t, s, period, 0.45f) / 2f
                        : 1f - InElastic(2f - 2f * t, s, period, 0.45f) / 2f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default:
                    return t;
            }
        }

        static float Pow(float v, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++)
            {
                r *= v;
            }
            return r;
        }

        // Elastic start: a decaying sine that grows towards t = 1; amplitude below 1 counts as 1.
        static float InElastic(float t, float amplitude, float period, float defaultPeriod)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            // A positive period is read as a fraction of the duration here, so 0.3 means 30
            // percent of the tween. DOTween reads the period in seconds and falls back to 0.3
            // times the duration. The two agree only at the default period or for a one-second
            // tween.
            float p = period > 0f ? period : defaultPeriod;
            float a = amplitude;
            float shift;
            if (a < 1f)
            {
                a = 1f;
                shift = p / 4f;
            }
            else
            {
                shift = p / TwoPi * MathF.Asin(1f / a);
            }
            float u = t - 1f;
            return -(a * MathF.Pow(2f, 10f * u) * MathF.Sin((u - shift) * TwoPi / p));
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
