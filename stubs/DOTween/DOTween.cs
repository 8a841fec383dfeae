// Stand-in for DOTween's static DOTween class: makes tweens and steps every root tween once a frame on the player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens that run by themselves (not nested in a Sequence), in creation order. Changed and
        // searched under its lock: the game's SoundMgr finalizer calls Kill from the finalizer thread.
        static readonly List<Tween> roots = new List<Tween>();
        static bool hooked;
        // While set, callbacks inside sequences are not fired (Complete without callbacks).
        internal static bool muteNestedCallbacks;
        internal static System.Random shakeRandom = new System.Random(0);

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter,
            float endValue, float duration)
        {
            return Register(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                FloatPlugin.Instance));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter,
            Vector2 endValue, float duration)
        {
            return Register(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                Vector2Plugin.Instance));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration)
        {
            return Register(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                Vector3Plugin.Instance));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter,
            Color endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                ColorPlugin.Instance));
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // Kills the root tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                if (!t.active)
                {
                    continue;
                }
                if (complete)
                {
                    t.DoComplete(true);
                }
                t.DoKill();
                count++;
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in roots.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (complete)
                {
                    t.DoComplete(true);
                }
                t.DoKill();
                count++;
            }
            return count;
        }

        // Sends the root tweens whose id or target is the given object to their end; returns how many.
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                if (t.active && !t.isComplete && t.loops >= 0)
                {
                    t.DoComplete(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in Matching(targetOrId))
            {
                if (t.active && !t.isComplete && (!alsoCheckIfIsPlaying || t.isPlaying))
                {
                    return true;
                }
            }
            return false;
        }

        // How many root tweens are alive (the stand-in's view for host and tests).
        public static int TotalActiveTweens()
        {
            return roots.Count;
        }

        static List<Tween> Matching(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            lock (roots)
            {
                foreach (Tween t in roots)
                {
                    if (t.active && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)))
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        internal static T Register<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.UpdateHook += Update;
                PlayerLoop.ResetHook += Reset;
            }
            lock (roots)
            {
                roots.Add(t);
            }
            return t;
        }

        internal static void Unregister(Tween t)
        {
            lock (roots)
            {
                roots.Remove(t);
            }
        }

        // Runs a callback; an exception in it is logged, as DOTween's safe mode does, and the loop goes on.
        internal static void Invoke(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Update()
        {
            if (roots.Count == 0)
            {
                return;
            }
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            // Tweens made during this step start moving on the next frame.
            foreach (Tween t in roots.ToArray())
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    // Safe mode: a tween whose target was destroyed is killed quietly.
                    t.DoKill();
                    continue;
                }
                t.UpdateRoot(t.isIndependentUpdate ? unscaled : scaled);
            }
        }

        static void Reset()
        {
            foreach (Tween t in roots)
            {
                t.active = false;
                t.isPlaying = false;
            }
            lock (roots)
            {
                roots.Clear();
            }
            muteNestedCallbacks = false;
            shakeRandom = new System.Random(0);
            PlayerLoop.UpdateHook -= Update;
            PlayerLoop.ResetHook -= Reset;
            hooked = false;
        }
    }
}
