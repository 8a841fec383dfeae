// Stand-in for Unity's Component, Behaviour and MonoBehaviour: owner GameObject, lookups, enabled, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        // Lifecycle state, driven by World.
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;
        internal bool startQueued;
        internal bool deferQueued;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        // Stand-in components override this to carry their own state into an Instantiate clone.
        internal virtual void CopyFrom(Component source)
        {
        }

        internal virtual bool IsEnabledSelf => true;

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                World.EnabledChanged(this);
            }
        }

        internal override bool IsEnabledSelf => isEnabled;

        public bool isActiveAndEnabled => enabledCalled && !destroyed;
    }

    /// <summary>
    /// Only the IEnumerator and Coroutine calls exist here. Unity also offers StartCoroutine by
    /// method name, Invoke and InvokeRepeating.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineRunner.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }
    }
}
