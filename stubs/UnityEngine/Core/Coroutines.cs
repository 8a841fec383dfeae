// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitFor*, CustomYieldInstruction, AsyncOperation) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // An IEnumerator that stays "running" while keepWaiting is true: a coroutine polls it once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    until = Time.unscaledTimeD + waitTime;
                }
                if (Time.unscaledTimeD + 1e-6 < until)
                {
                    return true;
                }
                until = -1;
                return false;
            }
        }

        public override void Reset()
        {
            until = -1;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        // A handler added after completion is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove
            {
                completedHandlers -= value;
            }
        }

        // For other stand-ins: marks the operation done and raises completed once.
        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            // This sets isDone whatever allowSceneActivation holds. In Unity, a scene load with
            // allowSceneActivation false stays at progress 0.9 and is not done until it is set
            // true.
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal CoroutineRunner.Phase waitPhase;
        internal double waitUntil;
        internal bool done;
        internal List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    internal static class CoroutineRunner
    {
        internal enum Phase
        {
            Other,
            Fixed,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static Phase currentPhase = Phase.Other;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.done)
                    {
                        continue;
                    }
                    c.wait = other;
                    other.waiters ??= new List<Coroutine>();
                    other.waiters.Add(c);
                    return;
                }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                c.waitPhase = currentPhase;
                if (y is WaitForSeconds w)
                {
                    c.waitUntil = Time.timeD + w.seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            c.done = true;
            c.wait = null;
            running.Remove(c);
            if (c.waiters != null)
            {
                List<Coroutine> ws = c.waiters;
                c.waiters = null;
                foreach (Coroutine w in ws)
                {
                    if (!w.done && ReferenceEquals(w.wait, c))
                    {
                        w.wait = null;
                        Advance(w);
                    }
                }
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            object y = c.wait;
            int frame = Time.frameCount;
            switch (y)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && (frame > c.waitFrame || c.waitPhase != Phase.EndOfFrame);
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && frame > c.waitFrame;
                case WaitForSeconds _:
                    return phase == Phase.Update && frame > c.waitFrame && Time.timeD + 1e-6 >= c.waitUntil;
                case AsyncOperation op:
                    return phase == Phase.Update && frame > c.waitFrame && op.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return phase == Phase.Update && frame > c.waitFrame;
            }
        }

        internal static void Resume(Phase phase)
        {
            currentPhase = phase;
            try
            {
                foreach (Coroutine c in running.ToArray())
                {
                    if (c.done)
                    {
                        continue;
                    }
                    if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                    {
                        Finish(c);
                        continue;
                    }
                    if (Ready(c, phase))
                    {
                        Advance(c);
                    }
                }
            }
            finally
            {
                currentPhase = Phase.Other;
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null)
            {
                Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.routine == routine)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine c in running)
            {
                c.done = true;
            }
            running.Clear();
            currentPhase = Phase.Other;
        }
    }
}
