// Stand-in machinery (no Unity counterpart): the one registry of GameObjects and the lifecycle message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal enum Msg
    {
        Awake,
        OnEnable,
        OnDisable,
        Start,
        Update,
        LateUpdate,
        FixedUpdate,
        OnDestroy,
        OnApplicationQuit,
        Count
    }

    // Lifecycle methods of one type, found by name (any access, inherited too), and its execution order.
    internal sealed class MessageCache
    {
        private static readonly Dictionary<Type, MessageCache> cache = new Dictionary<Type, MessageCache>();
        private readonly MethodInfo[] methods = new MethodInfo[(int)Msg.Count];
        internal readonly int order;

        private MessageCache(Type type)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                methods[i] = Find(type, ((Msg)i).ToString());
            }
            DefaultExecutionOrder attr = type.GetCustomAttribute<DefaultExecutionOrder>(true);
            order = attr != null ? attr.order : 0;
        }

        internal static MessageCache For(Type type)
        {
            if (!cache.TryGetValue(type, out MessageCache m))
            {
                m = new MessageCache(type);
                cache[type] = m;
            }
            return m;
        }

        internal MethodInfo Get(Msg msg) => methods[(int)msg];

        private static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null && !m.IsGenericMethodDefinition)
                {
                    return m;
                }
            }
            return null;
        }

        // For SendMessage: a method of that name with one parameter (given a value) or none.
        internal static MethodInfo FindByName(Type type, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        return m;
                    }
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Components that have had Awake, ordered by DefaultExecutionOrder then by arrival.
        private static readonly List<Component> live = new List<Component>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(double time, Object obj)> timedDestroys = new List<(double time, Object obj)>();
        private static readonly List<Component> deferred = new List<Component>();
        internal static int deferDepth;
        internal static int assetDepth;
        internal static int buildDepth;
        internal static int creationSceneOverride;

        internal static int CreationScene => creationSceneOverride != 0 ? creationSceneOverride : SceneManager.activeHandle;

        internal static void Register(GameObject go)
        {
            go.isAsset = assetDepth > 0;
            go.sceneHandle = go.isAsset ? 0 : CreationScene;
            objects.Add(go);
        }

        internal static Component CreateComponent(Type type, GameObject owner)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = owner;
            // Unity's serializer always gives an event field an empty event.
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) == null)
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
                    }
                }
            }
            return c;
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.go;
            if (!go.isAsset && buildDepth == 0 && go.activeInHierarchy)
            {
                Activate(c);
            }
        }

        // ---- messages ----

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Send(Component c, Msg msg)
        {
            MethodInfo m = MessageCache.For(c.GetType()).Get(msg);
            if (m != null)
            {
                object result = Invoke(c, m, null);
                if (msg == Msg.Start && result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.StartCoroutine(routine);
                }
            }
        }

        internal static void SendToScriptable(ScriptableObject so, Msg msg)
        {
            MethodInfo m = MessageCache.For(so.GetType()).Get(msg);
            if (m != null)
            {
                Invoke(so, m, null);
            }
        }

        // ---- activation ----

        internal static void Activate(Component c)
        {
            if (deferDepth > 0)
            {
                if (!c.deferQueued)
                {
                    c.deferQueued = true;
                    deferred.Add(c);
                }
                return;
            }
            RunActivate(c);
        }

        private static void RunActivate(Component c)
        {
            if (c.destroyed || c.go == null || c.go.destroyed || !c.go.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                AddLive(c);
                Send(c, Msg.Awake);
                if (c.destroyed || !c.go.activeInHierarchy)
                {
                    return;
                }
            }
            if (c.IsEnabledSelf && !c.enabledCalled)
            {
                c.enabledCalled = true;
                if (!c.started && !c.startQueued)
                {
                    c.startQueued = true;
                    pendingStart.Add(c);
                }
                Send(c, Msg.OnEnable);
            }
        }

        private static void AddLive(Component c)
        {
            int order = MessageCache.For(c.GetType()).order;
            int i = live.Count;
            while (i > 0 && MessageCache.For(live[i - 1].GetType()).order > order)
            {
                i--;
            }
            live.Insert(i, c);
        }

        private static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Send(c, Msg.OnDisable);
            }
            if (c is MonoBehaviour mb)
            {
                CoroutineRunner.StopAll(mb);
            }
        }

        // Runs the activation (Awake/OnEnable) or deactivation (OnDisable) messages over a subtree.
        internal static void Cascade(GameObject go, bool active)
        {
            if (active)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    if (!c.destroyed)
                    {
                        Activate(c);
                    }
                }
                foreach (Transform child in go.tr.children.ToArray())
                {
                    if (child.go.activeSelf && child.parentT == go.tr && go.activeInHierarchy)
                    {
                        Cascade(child.go, true);
                    }
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    Deactivate(c);
                }
                foreach (Transform child in go.tr.children.ToArray())
                {
                    if (child.go.activeSelf)
                    {
                        Cascade(child.go, false);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || b.destroyed || !b.go.activeInHierarchy)
            {
                return;
            }
            if (buildDepth > 0)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, Msg.OnDisable);
            }
        }

        internal static IDisposable OpenDefer()
        {
            deferDepth++;
            return new Scope(CloseDefer);
        }

        private static void CloseDefer()
        {
            if (deferDepth == 0)
            {
                return;
            }
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            while (deferred.Count > 0 && deferDepth == 0)
            {
                List<Component> batch = new List<Component>(deferred);
                deferred.Clear();
                // Stable sort by execution order.
                List<(int order, int index, Component c)> keyed = new List<(int order, int index, Component c)>();
                for (int i = 0; i < batch.Count; i++)
                {
                    keyed.Add((MessageCache.For(batch[i].GetType()).order, i, batch[i]));
                }
                keyed.Sort((a, b) => a.order != b.order ? a.order.CompareTo(b.order) : a.index.CompareTo(b.index));
                foreach ((int order, int index, Component c) in keyed)
                {
                    c.deferQueued = false;
                    if (deferDepth > 0)
                    {
                        Activate(c);
                    }
                    else
                    {
                        RunActivate(c);
                    }
                }
            }
        }

        internal static IDisposable OpenAssetScope()
        {
            assetDepth++;
            return new Scope(() =>
            {
                if (assetDepth > 0)
                {
                    assetDepth--;
                }
            });
        }

        private sealed class Scope : IDisposable
        {
            private Action onClose;

            internal Scope(Action onClose)
            {
                this.onClose = onClose;
            }

            public void Dispose()
            {
                Action a = onClose;
                onClose = null;
                a?.Invoke();
            }
        }

        // ---- the frame's passes ----

        internal static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                Component c = pendingStart[i];
                c.startQueued = false;
                if (c.destroyed || c.started || !c.enabledCalled)
                {
                    continue;
                }
                c.started = true;
                Send(c, Msg.Start);
            }
            pendingStart.Clear();
        }

        internal static void Broadcast(Msg msg)
        {
            foreach (Component c in live.ToArray())
            {
                if (!c.destroyed && c.started && c.enabledCalled)
                {
                    Send(c, msg);
                }
            }
        }

        internal static void BroadcastQuit()
        {
            foreach (Component c in live.ToArray())
            {
                if (!c.destroyed)
                {
                    Send(c, Msg.OnApplicationQuit);
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (t > 0f)
            {
                timedDestroys.Add((Time.timeD + t, obj));
                return;
            }
            if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
            {
                if (timedDestroys[i].time <= Time.timeD + 1e-6)
                {
                    Object o = timedDestroys[i].obj;
                    timedDestroys.RemoveAt(i);
                    QueueDestroy(o, 0f);
                }
            }
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                DestroyNow(destroyQueue[i]);
            }
            destroyQueue.Clear();
            live.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + t.name + "' instead.");
            }
            else if (obj is Component c)
            {
                if (!c.go.isAsset)
                {
                    Deactivate(c);
                    if (c.awoken)
                    {
                        Send(c, Msg.OnDestroy);
                    }
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (!go.isAsset && go.activeInHierarchy)
            {
                Cascade(go, false);
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                    }
                    if (c.awoken && !c.destroyed)
                    {
                        Send(c, Msg.OnDestroy);
                    }
                }
            }
            if (go.tr.parentT != null && !go.tr.parentT.destroyed)
            {
                go.tr.parentT.children.Remove(go.tr);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.tr.children)
            {
                CollectTree(child.go, into);
            }
        }

        // ---- scenes, roots, finding ----

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go == null || go.destroyed || go.isAsset)
            {
                return;
            }
            go.tr.root.go.sceneHandle = SceneManager.DontDestroyHandle;
        }

        internal static List<GameObject> Roots(int sceneHandle)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.isAsset && go.tr.parentT == null && go.sceneHandle == sceneHandle)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static int RootIndex(GameObject go)
        {
            return Roots(go.sceneHandle).IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            List<GameObject> roots = Roots(go.sceneHandle);
            roots.Remove(go);
            if (index < 0)
            {
                index = 0;
            }
            objects.Remove(go);
            if (index >= roots.Count)
            {
                objects.Add(go);
            }
            else
            {
                objects.Insert(objects.IndexOf(roots[index]), go);
            }
        }

        internal static void MoveRootToEnd(GameObject go)
        {
            objects.Remove(go);
            objects.Add(go);
        }

        // Scene objects (not assets) in hierarchy order; inactive ones only when asked.
        internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in objects.ToArray())
            {
                if (root.destroyed || root.isAsset || root.tr.parentT != null)
                {
                    continue;
                }
                Collect(root, type, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, bool firstOnly, List<Object> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            if (type.IsInstanceOfType(go))
            {
                found.Add(go);
            }
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in go.tr.children)
            {
                Collect(child.go, type, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        // Destroys every object without messages and clears all queues.
        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            live.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            timedDestroys.Clear();
            deferred.Clear();
            deferDepth = 0;
            assetDepth = 0;
            buildDepth = 0;
            creationSceneOverride = 0;
            CoroutineRunner.Reset();
        }
    }
}
