// Stand-in machinery for UnityEngine.Object.Instantiate: deep-clones a GameObject tree, copying serialised fields and remapping references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // reads the [Serializable]/[NonSerialized] flags Unity serialisation goes by

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static Dictionary<Object, Object> currentMap;

        internal static T Remap<T>(T obj) where T : Object
        {
            if (currentMap != null && !ReferenceEquals(obj, null) && currentMap.TryGetValue(obj, out Object clone))
            {
                return (T)clone;
            }
            return obj;
        }

        internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool worldPositionStays, Vector3 pos, Quaternion rot)
        {
            CheckOriginal(original);
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                return CloneLoose(original);
            }
            Dictionary<Object, Object> map = BuildClone(srcGo);
            GameObject root = (GameObject)map[srcGo];
            if (hasParent && parent != null)
            {
                root.tr.Attach(parent);
                if (worldPositionStays)
                {
                    root.tr.position = srcGo.tr.position;
                    root.tr.rotation = srcGo.tr.rotation;
                }
            }
            else
            {
                root.tr.localPositionValue = srcGo.tr.position;
                root.tr.localRotationValue = srcGo.tr.rotation;
            }
            return Finish(map, root, original);
        }

        internal static Object InstantiateAt(Object original, Transform parent, Vector3 position, Quaternion rotation)
        {
            CheckOriginal(original);
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                return CloneLoose(original);
            }
            Dictionary<Object, Object> map = BuildClone(srcGo);
            GameObject root = (GameObject)map[srcGo];
            if (parent != null)
            {
                root.tr.Attach(parent);
            }
            root.tr.position = position;
            root.tr.rotation = rotation;
            return Finish(map, root, original);
        }

        private static void CheckOriginal(Object original)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
        }

        private static Object CloneLoose(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateInstance(original.GetType());
                var map = new Dictionary<Object, Object> { { original, copy } };
                Dictionary<Object, Object> saved = currentMap;
                currentMap = map;
                try
                {
                    CopyFields(original, copy, 0);
                }
                finally
                {
                    currentMap = saved;
                }
            }
            else
            {
                copy = original.CloneObject();
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Makes the clone tree (no messages yet), then copies fields with references remapped.
        private static Dictionary<Object, Object> BuildClone(GameObject srcGo)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component src, Component dst)> pairs = new List<(Component src, Component dst)>();
            World.buildDepth++;
            try
            {
                MakeShadow(srcGo, null, map, pairs);
            }
            finally
            {
                World.buildDepth--;
            }
            Dictionary<Object, Object> saved = currentMap;
            currentMap = map;
            try
            {
                foreach ((Component src, Component dst) in pairs)
                {
                    CopyFields(src, dst, 0);
                }
                foreach ((Component src, Component dst) in pairs)
                {
                    dst.CopyFrom(src);
                }
            }
            finally
            {
                currentMap = saved;
            }
            return map;
        }

        private static void MakeShadow(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component src, Component dst)> pairs)
        {
            GameObject dst = new GameObject(src.name, src.tr is RectTransform);
            dst.activeSelfValue = src.activeSelfValue;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.tr] = dst.tr;
            pairs.Add((src.tr, dst.tr));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = World.CreateComponent(c.GetType(), dst);
                if (c is Behaviour sb && copy is Behaviour db)
                {
                    db.enabled = sb.enabled;
                }
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent != null)
            {
                dst.tr.Attach(parent);
            }
            foreach (Transform child in src.tr.children)
            {
                MakeShadow(child.go, dst.tr, map, pairs);
            }
        }

        private static Object Finish(Dictionary<Object, Object> map, GameObject root, Object original)
        {
            root.name = original.name + "(Clone)";
            if (!root.isAsset && root.activeInHierarchy)
            {
                World.Cascade(root, true);
            }
            return map[original];
        }

        // ---- serialised field copy ----

        private static bool IsStopType(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        private static void CopyFields(object src, object dst, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = src.GetType(); !IsStopType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (!IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), depth));
                }
            }
        }

        private static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.Name == "UnityEventBase" && t.Namespace == "UnityEngine.Events")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                return t.GetArrayRank() == 1 && !e.IsArray && IsSerializable(e);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(e);
            }
            if (IsUnityEvent(t))
            {
                return true;
            }
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsValueType)
            {
                return ns.StartsWith("UnityEngine", StringComparison.Ordinal) || (t.Attributes & TypeAttributes.Serializable) != 0;
            }
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static object CopyValue(object value, int depth)
        {
            // A null value stays null in the copy here, unlike Unity's serialiser, which gives a
            // null serialised array, list or plain class field a new empty instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return Remap(o);
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), depth), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, depth));
                }
                return list;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object dst;
            try
            {
                dst = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                dst = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, dst, depth + 1);
            return dst;
        }
    }
}
