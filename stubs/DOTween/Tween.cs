// Stand-in for DOTween's Tween and Tweener: the timeline of one tween (delay, loops, ease, callbacks), stepped by DOTween.
using System;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public bool isIndependentUpdate;

        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        // Length of one loop.
        internal float duration;
        // -1: forever.
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isRelative;
        internal bool autoKill = true;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startedUp;
        internal bool onStartFired;
        // Position on the whole timeline (loops included, delay excluded).
        internal float fullPosition;
        internal int completedLoops;
        // Set when a setter or getter failed (safe mode): the root tween is killed after this step.
        internal bool failed;

        internal Sequence sequenceParent;

        // Frame times are summed in floats: an end this close counts as reached (1/60 s x 60 is not exactly 1).
        internal const float TimeEpsilon = 0.0001f;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Called once before the tween first moves (after any delay): tweeners read their start value here.
        internal abstract void Startup();

        // Sets the target to the given time within one loop (yoyo already applied).
        internal abstract void ApplyPosition(int loopIndex, float position, bool newLoop);

        internal virtual void OnKilled()
        {
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object unityTarget = target as UnityEngine.Object;
                return !ReferenceEquals(unityTarget, null) && unityTarget == null;
            }
        }

        internal float EaseValue(float position)
        {
            return EaseManager.Evaluate(easeType, position, duration, easeOvershootOrAmplitude, easePeriod);
        }

        internal Tween Root
        {
            get
            {
                Tween t = this;
                while (t.sequenceParent != null)
                {
                    t = t.sequenceParent;
                }
                return t;
            }
        }

        // Moves the tween to a place on its whole timeline, firing the callbacks passed on the way.
        internal void Goto(float to)
        {
            if (!active)
            {
                return;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            if (!onStartFired)
            {
                onStartFired = true;
                Fire(onStart);
                if (!active)
                {
                    return;
                }
            }
            float full = FullDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            if (to > full - TimeEpsilon)
            {
                to = full;
            }
            if (isComplete && to >= full)
            {
                return;
            }
            if (duration <= 0f)
            {
                // A zero-length tween completes at once.
                ApplyPosition(0, 0f, false);
                fullPosition = 0f;
                completedLoops = loops < 0 ? 1 : loops;
                isComplete = true;
                Fire(onComplete);
                return;
            }
            if (to >= fullPosition)
            {
                while (true)
                {
                    float loopStart = completedLoops * duration;
                    float loopEnd = loopStart + duration;
                    if (to >= loopEnd - TimeEpsilon)
                    {
                        ApplyLoop(completedLoops, duration, false);
                        completedLoops++;
                        fullPosition = loopEnd;
                        if (loops >= 0 && completedLoops >= loops)
                        {
                            isComplete = true;
                            Fire(onComplete);
                            return;
                        }
                        // The next loop starts where a restart puts it.
                        ApplyLoop(completedLoops, 0f, true);
                        continue;
                    }
                    ApplyLoop(completedLoops, to - loopStart, false);
                    fullPosition = to;
                    return;
                }
            }
            else
            {
                int loop = (int)(to / duration);
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                }
                completedLoops = loop;
                isComplete = false;
                ApplyLoop(loop, to - loop * duration, false);
                fullPosition = to;
            }
        }

        void ApplyLoop(int loopIndex, float position, bool newLoop)
        {
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                position = duration - position;
            }
            ApplyPosition(loopIndex, position, newLoop);
        }

        // One frame of a root tween.
        internal void UpdateRoot(float deltaTime)
        {
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay - TimeEpsilon)
                {
                    return;
                }
                deltaTime = elapsedDelay > delay ? elapsedDelay - delay : 0f;
                elapsedDelay = delay;
                delayComplete = true;
            }
            Goto(fullPosition + deltaTime);
            AfterRootMove();
        }

        internal void AfterRootMove()
        {
            if (!active)
            {
                return;
            }
            if (failed)
            {
                DoKill();
                return;
            }
            if (isComplete)
            {
                isPlaying = false;
                if (autoKill)
                {
                    DoKill();
                }
            }
        }

        // Sends a root tween to its end (not for endless loops); kills it if autoKill.
        internal void DoComplete(bool withCallbacks)
        {
            if (!active || sequenceParent != null || loops < 0)
            {
                return;
            }
            delayComplete = true;
            if (!isComplete)
            {
                bool oldMute = DOTween.muteNestedCallbacks;
                DOTween.muteNestedCallbacks = !withCallbacks;
                try
                {
                    Goto(FullDuration);
                }
                finally
                {
                    DOTween.muteNestedCallbacks = oldMute;
                }
            }
            AfterRootMove();
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            DOTween.Unregister(this);
            Fire(onKill);
            OnKilled();
        }

        internal void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            if (DOTween.muteNestedCallbacks && sequenceParent != null)
            {
                return;
            }
            DOTween.Invoke(callback);
        }
    }

    public abstract class Tweener : Tween
    {
    }
}
