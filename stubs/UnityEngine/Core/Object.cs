// Stand-in for UnityEngine.Object: name, instance id, fake null after Destroy, Destroy/Instantiate/Find statics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private int instanceId;
        private string objectName = "";
        internal bool destroyed;
        internal bool destroyQueued;

        public Object()
        {
            // Unity gives objects created at runtime negative instance ids, but this stub counts
            // up from 1 for every object, so the ids here are always positive.
            instanceId = ++nextInstanceId;
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null);
            bool yNull = ReferenceEquals(y, null);
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.destroyed;
            }
            if (xNull)
            {
                return y.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.destroyed;

        // Shallow copy with a fresh instance id, for Instantiate of objects that are not GameObjects or components.
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.destroyed = false;
            copy.destroyQueued = false;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            World.QueueDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            World.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            World.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            World.DontDestroyOnLoad(target);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, worldPositionStays, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.InstantiateAt(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.InstantiateAt(original, parent, position, rotation);
        }

        // Internal helper for stand-ins' CopyFrom: maps a reference into the tree being cloned to its clone.
        internal static T RemapForClone<T>(T obj) where T : Object
        {
            return Cloner.Remap(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            List<Object> found = World.FindObjects(type, includeInactive, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<Object> found = World.FindObjects(typeof(T), includeInactive, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return World.FindObjects(type, false, false).ToArray();
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return World.FindObjects(type, includeInactive, false).ToArray();
        }
    }
}
