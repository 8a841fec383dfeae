// Stand-in for DOTween's Sequence: a timeline of nested tweens, intervals and callbacks, driven as one tween.
using System.Collections.Generic;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float start;
            internal int order;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        readonly List<Item> items = new List<Item>();
        bool sorted = true;
        // Where Join puts its tween: the start of the last thing appended or inserted.
        float lastInsertTime;
        // The in-loop time (after the sequence's own ease) the children were last driven to.
        float lastLocal;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(float atPosition, Tween t)
        {
            if (t == null || t == this || !t.active)
            {
                return;
            }
            if (t.sequenceParent != null)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween already nested in a Sequence cannot be added to another");
                return;
            }
            DOTween.Unregister(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            // A nested tween set to loop forever is quietly cut to one loop here, while DOTween
            // makes the same change but also logs a warning.
            if (t.loops < 0)
            {
                // A nested tween cannot loop forever.
                t.loops = 1;
            }
            float tweenDelay = t.delay;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            Add(new Item { start = atPosition + tweenDelay, tween = t });
            float end = atPosition + tweenDelay + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
            // The Join point kept here is atPosition, before the tween's own delay. DOTween adds
            // the delay to the insert position first and keeps that as the Join point, so a Join
            // after a delayed tween starts earlier here than in DOTween.
            lastInsertTime = atPosition;
        }

        internal void AddCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { start = atPosition, callback = callback });
            if (atPosition > duration)
            {
                duration = atPosition;
            }
            lastInsertTime = atPosition;
        }

        internal void AddInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal float CurrentEnd
        {
            get { return duration; }
        }

        internal float LastInsertTime
        {
            get { return lastInsertTime; }
        }

        void Add(Item item)
        {
            item.order = items.Count;
            if (items.Count > 0 && items[items.Count - 1].start > item.start)
            {
                sorted = false;
            }
            items.Add(item);
        }

        void SortItems()
        {
            if (sorted)
            {
                return;
            }
            items.Sort((a, b) => a.start != b.start ? a.start.CompareTo(b.start) : a.order.CompareTo(b.order));
            sorted = true;
        }

        internal override void Startup()
        {
            SortItems();
            lastLocal = 0f;
        }

        internal override void ApplyPosition(int loopIndex, float position, bool newLoop)
        {
            SortItems();
            float local = easeType == Ease.Linear
                ? position
                : EaseManager.Evaluate(easeType, position, duration, easeOvershootOrAmplitude, easePeriod) * duration;
            if (newLoop && loopType != LoopType.Yoyo)
            {
                // A restarted loop: children go back to their start, callbacks may fire again.
                Drive(lastLocal, 0f);
                foreach (Item item in items)
                {
                    item.fired = false;
                }
                lastLocal = 0f;
            }
            Drive(lastLocal, local);
            lastLocal = local;
        }

        void Drive(float from, float to)
        {
            if (to >= from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item item = items[i];
                    if (item.start > to + TimeEpsilon)
                    {
                        break;
                    }
                    if (item.callback != null)
                    {
                        if (!item.fired)
                        {
                            item.fired = true;
                            if (!DOTween.muteNestedCallbacks)
                            {
                                DOTween.Invoke(item.callback);
                            }
                        }
                        continue;
                    }
                    Tween t = item.tween;
                    float full = t.FullDuration;
                    float childLocal = to - item.start;
                    if (childLocal > full)
                    {
                        childLocal = full;
                    }
                    if (!t.startedUp || childLocal > t.fullPosition || (!t.isComplete && childLocal >= full))
                    {
                        t.Goto(childLocal);
                    }
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (item.start > to)
                        {
                            item.fired = false;
                        }
                        continue;
                    }
                    Tween t = item.tween;
                    if (!t.startedUp)
                    {
                        continue;
                    }
                    float childLocal = to - item.start;
                    if (childLocal < 0f)
                    {
                        childLocal = 0f;
                    }
                    if (childLocal < t.fullPosition || t.isComplete)
                    {
                        t.Goto(childLocal);
                    }
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (Item item in items)
            {
                Tween t = item.tween;
                if (t != null && t.active)
                {
                    t.active = false;
                    t.isPlaying = false;
                    t.Fire(t.onKill);
                    t.OnKilled();
                }
            }
        }
    }
}
