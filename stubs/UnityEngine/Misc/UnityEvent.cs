// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent): runtime listeners and the calls a prefab holds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A call saved in a prefab: a method of an object in the same tree, by name.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();

        // The saved calls, run before the runtime listeners: each method by name (any access), given the
        // event's arguments only if it takes them.
        internal void InvokeCalls(params object[] args)
        {
            foreach (PersistentCall call in calls)
            {
                if (call.target == null)
                {
                    continue; // destroyed, or not found when the prefab was read
                }
                MethodInfo method = null;
                for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == call.method && m.GetParameters().Length <= args.Length);
                }
                if (method == null)
                {
                    Debug.LogWarning("UnityEvent: no method " + call.method + " on " + call.target);
                    continue;
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        internal void RemoveDelegate(Delegate call)
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (Equals(listeners[i], call))
                {
                    listeners.RemoveAt(i);
                }
            }
        }

        // A copy, so listeners added or removed during an Invoke take effect on the next one.
        internal Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }

        // Stand-in's own: how many runtime listeners are registered.
        public int ListenerCount
        {
            get { return listeners.Count; }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokeCalls();
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeCalls(arg0);
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
