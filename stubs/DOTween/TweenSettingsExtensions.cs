// Stand-in for DOTween's TweenSettingsExtensions: the chained Set*/On* settings and the Sequence building calls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t != null && t.active)
            {
                t.id = objectId;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active)
            {
                t.target = target;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshootOrAmplitude;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        // loops -1: forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.delay = delay < 0f ? 0f : delay;
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            return t;
        }

        // isIndependentUpdate: the tween runs on unscaled time (Time.timeScale is ignored).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        // The end value is added to the start value.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
            }
            return t;
        }

        // Adds the tween at the end of the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                // A null tween is passed on to AddTween unchecked in this stub, unlike DOTween,
                // which logs an error and leaves the sequence unchanged.
                s.AddTween(s.CurrentEnd, t);
            }
            return s;
        }

        // Adds the tween at the start of the last tween, interval or callback added.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                // As in Append, a null tween is not checked here, unlike DOTween, which logs and
                // skips it.
                s.AddTween(s.LastInsertTime, t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                // As in Append, a null tween is not checked here, unlike DOTween, which logs and
                // skips it.
                s.AddTween(atPosition < 0f ? 0f : atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.AddInterval(interval < 0f ? 0f : interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && !s.startedUp && callback != null)
            {
                s.AddCallback(s.CurrentEnd, callback);
            }
            return s;
        }
    }
}
