// Stand-in for Unity's prefab and asset deserialisation: builds GameObject trees and ScriptableObjects from the stand-in's plain JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Prefab file: {"name", "active", "tag", "layer", "components":[{"type", "enabled", "fields":{...}}],
    /// "children":[ same shape ]}. Component types are found by full or short name in every loaded
    /// assembly; "Transform"/"RectTransform" entries set the object's own transform. Field names are
    /// fields (any access) or settable properties of the component. Values: numbers, strings, bools,
    /// enums by name, [x,y(,z,w)] for vectors/Color/Rect/Quaternion, arrays for lists and arrays, an
    /// object for a [Serializable] class; for an Object-typed field a string "#Path/To/Child:Type"
    /// is a component in the same tree ("#Path" the GameObject, or its component of the field's
    /// type; "#" and "#:Type" the root), any other string a Resources path to load. A UnityEvent
    /// field takes its saved calls, [{"target": "#Path:Type", "method": "Name"}], each run by name
    /// when the event is invoked, before its runtime listeners.
    /// </summary>
    internal static class PrefabReader
    {
        /// <summary>
        /// Turns the JSON files into live objects: ReadPrefab has BuildObject create every object
        /// and component of the tree and queue their fields, and sets those fields only once the
        /// tree is complete, so a # reference can reach objects listed later. Objects marked
        /// inactive are switched off after that. ReadScriptable makes one ScriptableObject and sets
        /// its fields at once, with no tree to refer into. A file that cannot be read logs an error
        /// and yields null; a field that fails logs a warning while the others still apply.
        /// </summary>
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        private sealed class PendingFields
        {
            public object Target;
            public JsonElement Fields;
            public string Where;
        }

        internal static GameObject ReadPrefab(string file, string defaultName)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    var pending = new List<PendingFields>();
                    var inactive = new List<GameObject>();
                    using (PlayerLoop.AssetScope())
                    {
                        GameObject root = BuildObject(doc.RootElement, null, defaultName, pending, inactive, defaultName);
                        foreach (PendingFields item in pending)
                        {
                            ApplyFields(item.Target, item.Fields, root, item.Where);
                        }
                        foreach (GameObject go in inactive)
                        {
                            go.SetActive(false);
                        }
                        return root;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: prefab " + file + " could not be read: " + e.Message);
                return null;
            }
        }

        internal static ScriptableObject ReadScriptable(string file, string defaultName)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    JsonElement json = doc.RootElement;
                    Type type = ResolveType(json.GetProperty("type").GetString());
                    if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        Debug.LogError("Resources: asset " + file + " names no ScriptableObject type");
                        return null;
                    }
                    ScriptableObject asset = ScriptableObject.CreateInstance(type);
                    asset.name = defaultName;
                    JsonElement fields;
                    if (json.TryGetProperty("fields", out fields))
                    {
                        ApplyFields(asset, fields, null, file);
                    }
                    return asset;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: asset " + file + " could not be read: " + e.Message);
                return null;
            }
        }

        // ---- tree ----

        private static GameObject BuildObject(JsonElement json, Transform parent, string defaultName, List<PendingFields> pending, List<GameObject> inactive, string where)
        {
            string objectName = defaultName;
            JsonElement value;
            if (json.TryGetProperty("name", out value) && value.ValueKind == JsonValueKind.String)
            {
                objectName = value.GetString();
            }
            where = parent == null ? objectName : where + "/" + objectName;

            var components = new List<(Type type, JsonElement entry)>();
            bool rect = false;
            if (json.TryGetProperty("components", out value) && value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in value.EnumerateArray())
                {
                    string typeName = entry.GetProperty("type").GetString();
                    Type type = ResolveType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning("Resources: prefab object " + where + ": unknown component type " + typeName);
                        continue;
                    }
                    if (type == typeof(RectTransform))
                    {
                        rect = true;
                    }
                    components.Add((type, entry));
                }
            }

            GameObject go = rect ? new GameObject(objectName, typeof(RectTransform)) : new GameObject(objectName);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (json.TryGetProperty("tag", out value) && value.ValueKind == JsonValueKind.String)
            {
                go.tag = value.GetString();
            }
            if (json.TryGetProperty("layer", out value) && value.ValueKind == JsonValueKind.Number)
            {
                go.layer = value.GetInt32();
            }
            if (json.TryGetProperty("active", out value) && value.ValueKind == JsonValueKind.False)
            {
                inactive.Add(go);
            }

            foreach (var (type, entry) in components)
            {
                Component component;
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    component = go.transform;
                }
                else
                {
                    component = go.AddComponent(type);
                }
                if (component == null)
                {
                    continue;
                }
                JsonElement enabledValue;
                if (entry.TryGetProperty("enabled", out enabledValue) && enabledValue.ValueKind == JsonValueKind.False && component is Behaviour)
                {
                    ((Behaviour)component).enabled = false;
                }
                JsonElement fields;
                if (entry.TryGetProperty("fields", out fields) && fields.ValueKind == JsonValueKind.Object)
                {
                    pending.Add(new PendingFields { Target = component, Fields = fields, Where = where + ":" + type.Name });
                }
            }

            if (json.TryGetProperty("children", out value) && value.ValueKind == JsonValueKind.Array)
            {
                int index = 0;
                foreach (JsonElement child in value.EnumerateArray())
                {
                    BuildObject(child, go.transform, "Child" + index, pending, inactive, where);
                    index++;
                }
            }
            return go;
        }

        // ---- types ----

        internal static Type ResolveType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type found;
            if (typeCache.TryGetValue(typeName, out found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                found = assembly.GetType(typeName, false);
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                // By short name, preferring the game's global types, then UnityEngine's.
                Type fallback = null;
                foreach (Assembly assembly in assemblies)
                {
                    foreach (Type type in TypesOf(assembly))
                    {
                        if (type.Name != typeName || type.IsNested)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(type.Namespace))
                        {
                            found = type;
                            break;
                        }
                        if (fallback == null || (type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) && !fallback.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)))
                        {
                            fallback = type;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found == null)
                {
                    found = fallback;
                }
            }
            if (found != null)
            {
                typeCache[typeName] = found;
            }
            return found;
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                var list = new List<Type>();
                foreach (Type type in e.Types)
                {
                    if (type != null)
                    {
                        list.Add(type);
                    }
                }
                return list;
            }
        }

        // ---- members ----

        private static void ApplyFields(object target, JsonElement fields, GameObject root, string where)
        {
            Type type = target.GetType();
            foreach (JsonProperty property in fields.EnumerateObject())
            {
                try
                {
                    if (!SetMember(target, type, property.Name, property.Value, root, where))
                    {
                        Debug.LogWarning("Resources: " + where + " has no field or settable property " + property.Name);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Resources: " + where + "." + property.Name + ": " + e.Message);
                }
            }
        }

        private static bool SetMember(object target, Type type, string memberName, JsonElement json, GameObject root, string where)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (int pass = 0; pass < 2; pass++)
            {
                StringComparison comparison = pass == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        if (string.Equals(field.Name, memberName, comparison) && !field.IsInitOnly)
                        {
                            field.SetValue(target, Convert(json, field.FieldType, root, where + "." + memberName));
                            return true;
                        }
                    }
                    foreach (PropertyInfo prop in t.GetProperties(flags))
                    {
                        if (string.Equals(prop.Name, memberName, comparison) && prop.CanWrite && prop.GetIndexParameters().Length == 0)
                        {
                            prop.SetValue(target, Convert(json, prop.PropertyType, root, where + "." + memberName));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // ---- values ----

        private static object Convert(JsonElement json, Type type, GameObject root, string where)
        {
            Type nullable = Nullable.GetUnderlyingType(type);
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
            }
            if (nullable != null)
            {
                type = nullable;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.String ? bool.Parse(json.GetString()) : json.GetBoolean();
            }
            if (type.IsEnum)
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Enum.Parse(type, json.GetString(), true);
                }
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return System.Convert.ChangeType(json.GetString(), type, CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
            {
                if (json.ValueKind != JsonValueKind.String)
                {
                    return null;
                }
                string text = json.GetString();
                if (text.StartsWith("#", StringComparison.Ordinal))
                {
                    return Reference(text.Substring(1), type, root, where);
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    Object asset = Resources.Load(text, type);
                    if (asset == null)
                    {
                        Debug.LogWarning("Resources: " + where + ": no asset " + text);
                    }
                    return asset;
                }
                return null;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.Array)
            {
                var unityEvent = (UnityEventBase)Activator.CreateInstance(type, true);
                unityEvent.calls = (List<PersistentCall>)Convert(json, typeof(List<PersistentCall>), root, where);
                return unityEvent;
            }
            if (type.IsArray && json.ValueKind == JsonValueKind.Array)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    array.SetValue(Convert(item, elementType, root, where + "[" + i + "]"), i);
                    i++;
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && json.ValueKind == JsonValueKind.Array)
            {
                Type elementType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Convert(item, elementType, root, where + "[" + i + "]"));
                    i++;
                }
                return list;
            }
            if (type.IsValueType && json.ValueKind == JsonValueKind.Array)
            {
                return FromNumbers(json, type, where);
            }
            if (json.ValueKind == JsonValueKind.Object)
            {
                object instance = Activator.CreateInstance(type, true);
                ApplyFields(instance, json, root, where);
                return instance;
            }
            throw new FormatException("cannot make a " + type.Name + " from " + json.GetRawText());
        }

        // A Unity value type (Vector2/3/4, Color, Rect, Quaternion, ...) through its constructor of that many numbers;
        // a Quaternion from three numbers is Euler angles, a Color from three has alpha 1.
        private static object FromNumbers(JsonElement json, Type type, string where)
        {
            var numbers = new List<double>();
            foreach (JsonElement item in json.EnumerateArray())
            {
                numbers.Add(item.GetDouble());
            }
            if (type == typeof(Quaternion) && numbers.Count == 3)
            {
                return Quaternion.Euler((float)numbers[0], (float)numbers[1], (float)numbers[2]);
            }
            for (int count = numbers.Count; count <= numbers.Count + 1; count++)
            {
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] parameters = ctor.GetParameters();
                    if (parameters.Length != count)
                    {
                        continue;
                    }
                    bool numeric = true;
                    foreach (ParameterInfo parameter in parameters)
                    {
                        numeric &= parameter.ParameterType.IsPrimitive;
                    }
                    if (!numeric)
                    {
                        continue;
                    }
                    var args = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        double n = i < numbers.Count ? numbers[i] : 1.0;
                        args[i] = System.Convert.ChangeType(n, parameters[i].ParameterType, CultureInfo.InvariantCulture);
                    }
                    return ctor.Invoke(args);
                }
            }
            throw new FormatException("no " + type.Name + " from " + numbers.Count + " numbers");
        }

        // "Path/To/Child:Type", "Path", ":Type" or "" (the root) inside the tree being built.
        private static object Reference(string spec, Type type, GameObject root, string where)
        {
            if (root == null)
            {
                Debug.LogWarning("Resources: " + where + ": a # reference outside a prefab");
                return null;
            }
            string path = spec;
            string typeName = null;
            int colon = spec.LastIndexOf(':');
            if (colon >= 0)
            {
                path = spec.Substring(0, colon);
                typeName = spec.Substring(colon + 1);
            }
            GameObject go = root;
            if (path.Length > 0)
            {
                Transform child = root.transform.Find(path);
                go = child != null ? child.gameObject : null;
            }
            if (go == null)
            {
                Debug.LogWarning("Resources: " + where + ": no object #" + path);
                return null;
            }
            if (!string.IsNullOrEmpty(typeName))
            {
                Type componentType = ResolveType(typeName);
                Component component = componentType != null ? go.GetComponent(componentType) : null;
                if (component == null)
                {
                    Debug.LogWarning("Resources: " + where + ": no " + typeName + " on #" + path);
                    return null;
                }
                if (type == typeof(GameObject))
                {
                    return component.gameObject;
                }
                return component;
            }
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return go;
            }
            return go.GetComponent(type);
        }
    }
}
