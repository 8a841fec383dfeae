// Stand-in for DOTween's TweenerCore (DG.Tweening.Core) and its getter/setter delegates: a tween of one value.
using System;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // T1: the type the getter and setter use; T2: the type that is interpolated (Vector3 angles for a Quaternion).
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue;
        internal T2 endValue;
        internal T2 changeValue;
        internal TPlugOptions plugOptions;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            ABSTweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.plugin = plugin;
        }

        internal override void Startup()
        {
            T1 current;
            try
            {
                current = getter();
            }
            catch (Exception e)
            {
                Fail(e);
                return;
            }
            startValue = plugin.ConvertToStartValue(this, current);
            if (isRelative)
            {
                endValue = plugin.Add(startValue, endValue);
            }
            changeValue = plugin.Change(this, startValue, endValue);
        }

        internal override void ApplyPosition(int loopIndex, float position, bool newLoop)
        {
            if (failed || TargetDestroyed)
            {
                return;
            }
            float eased = EaseValue(position);
            if (loopType == LoopType.Incremental)
            {
                eased += loopIndex;
            }
            try
            {
                plugin.Apply(this, eased);
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        void Fail(Exception e)
        {
            failed = true;
            Root.failed = true;
            Debug.LogWarning("DOTween: a tween's target or field is missing (" + e.GetType().Name + ": " + e.Message
                + "); the tween is killed");
        }
    }
}
