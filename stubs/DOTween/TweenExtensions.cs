// Stand-in for DOTween's TweenExtensions: controlling a tween (Kill, Complete, Pause, Play) and asking about it.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: sends it to its end first (firing OnComplete). A tween nested in a Sequence is left alone.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        // withCallbacks: for a Sequence, also fire the callbacks inside it on the way to the end.
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null)
            {
                return;
            }
            t.DoComplete(withCallbacks);
        }

        public static void Pause(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null || !t.isPlaying)
            {
                return;
            }
            t.isPlaying = false;
        }

        public static void Play(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null || t.isPlaying || t.isComplete)
            {
                return;
            }
            t.isPlaying = true;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (t.isPlaying)
            {
                Pause(t);
            }
            else
            {
                Play(t);
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        // Length of one loop, or of all loops (Infinity for endless loops); the delay is not counted.
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }

        // Time played, over all loops or within the current one; the delay is not counted.
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            if (includeLoops || t.duration <= 0f)
            {
                return t.fullPosition;
            }
            return t.isComplete ? t.duration : t.fullPosition - t.completedLoops * t.duration;
        }

        // A coroutine yield that waits until the tween completes or is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletionWait(t);
        }

        sealed class TweenCompletionWait : CustomYieldInstruction
        {
            readonly Tween tween;

            internal TweenCompletionWait(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween != null && tween.active && !tween.isComplete; }
            }
        }
    }
}
