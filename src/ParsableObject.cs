/*
 * Converts loosely typed values, such as script text, Json.NET tokens and boxed numbers, to a
 * requested type. Every path ends in TryParse(object, Type). It unwraps a ParsableObject and a
 * JValue, then tries its rules in a fixed order: the wrapper type, null, an instance already of
 * the type, string, bool, integers, floats, enums, string lists, other JSON tokens, JSON text, and
 * finally Convert.ChangeType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Wraps an arbitrary (often JSON-deserialised) object and converts it on demand; TryParse reports
/// whether the conversion succeeded in the tuple's first item.
/// </summary>
public class ParsableObject
{
    public object Object { get; private set; }

    public void Set(object obj)
    {
        // Unwrapping one level keeps a wrapper from holding another wrapper.
        Object = obj is ParsableObject parsable ? parsable.Object : obj;
    }

    public (bool, T) TryParse<T>()
    {
        return TryParse<T>(Object);
    }

    public T Parse<T>()
    {
        return Parse<T>(Object);
    }

    public static T Parse<T>(object obj)
    {
        var (success, result) = TryParse<T>(obj);
        // Null and the "undefined" marker (an unset variable or table key) read as the default.
        if (!success && obj != null && !"undefined".Equals(obj))
        {
            Debug.LogError($"[ParsableObject Parse] cannot parse {obj} to {typeof(T)}");
        }
        return result;
    }

    public static (bool, T) TryParse<T>(object obj)
    {
        var (success, result) = TryParse(obj, typeof(T));
        // On failure the result is default(T), for example 0 for int.
        return success ? (true, (T)result) : (false, default);
    }

    public static (bool, object) TryParse(object obj, Type type)
    {
        if (obj is ParsableObject parsable)
        {
            obj = parsable.Object;
        }
        if (obj is JValue jValue)
        {
            obj = jValue.Value;
        }
        // Asking for ParsableObject always succeeds and re-wraps the unwrapped value, null
        // included.
        if (type == typeof(ParsableObject))
        {
            var wrapped = new ParsableObject();
            wrapped.Set(obj);
            return (true, wrapped);
        }
        if (obj == null)
        {
            // Null succeeds only for reference types. For a value type, Nullable included, it
            // fails.
            return (!type.IsValueType, null);
        }
        if (type.IsInstanceOfType(obj))
        {
            return (true, obj);
        }
        if (type == typeof(string))
        {
            // Invariant culture makes 1.5 read as "1.5" whatever the system locale.
            return (true, obj is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : obj.ToString());
        }
        try
        {
            if (type == typeof(bool))
            {
                // Only text converts to bool, so the number 1 fails. " true " parses after
                // trimming.
                return obj is string s && bool.TryParse(s.Trim(), out bool b) ? (true, (object)b) : (false, null);
            }
            if (type == typeof(int) || type == typeof(long))
            {
                if (obj is string s)
                {
                    // Text is read as a long, then narrowed. "3000000000" asked as int overflows
                    // in ChangeType, and the catch turns that into failure.
                    return long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? (true, Convert.ChangeType(l, type)) : (false, null);
                }
                // bool is IConvertible but is still refused, so true never becomes 1.
                if (obj is bool || !(obj is IConvertible))
                {
                    return (false, null);
                }
                double d = Convert.ToDouble(obj, CultureInfo.InvariantCulture);
                // Only whole numbers pass. 3.0 gives 3, and 3.5 fails.
                return d == Math.Floor(d) ? (true, Convert.ChangeType(d, type, CultureInfo.InvariantCulture)) : (false, null);
            }
            if (type == typeof(float) || type == typeof(double))
            {
                if (obj is string s)
                {
                    return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (true, Convert.ChangeType(d, type)) : (false, null);
                }
                if (obj is bool || !(obj is IConvertible))
                {
                    return (false, null);
                }
                // Numbers and other convertible values go straight through ChangeType in invariant
                // culture.
                return (true, Convert.ChangeType(obj, type, CultureInfo.InvariantCulture));
            }
            if (type.IsEnum)
            {
                if (obj is string s)
                {
                    // Names match regardless of case, so "up" reads as Up.
                    return Enum.TryParse(type, s.Trim(), true, out object e) ? (true, e) : (false, null);
                }
                // Numbers map by their underlying value without checking that it is defined, so 99
                // gives an enum whose value is 99.
                return (true, Enum.ToObject(type, Convert.ToInt64(obj, CultureInfo.InvariantCulture)));
            }
            // Any enumerable other than text or a JSON object becomes a list of strings. A JValue
            // item uses its inner value, and null items stay null.
            if (type == typeof(List<string>) && obj is IEnumerable items && !(obj is string) && !(obj is JObject))
            {
                var list = new List<string>();
                foreach (var item in items)
                {
                    list.Add(item is JValue value ? value.Value?.ToString() : item?.ToString());
                }
                return (true, list);
            }
            if (obj is JToken token)
            {
                return (true, token.ToObject(type));
            }
            if (obj is string json)
            {
                string trimmed = json.Trim();
                // Only text that looks like a JSON array or object is deserialized. Plain text
                // such as "abc" fails for other types.
                if (trimmed.StartsWith("[") || trimmed.StartsWith("{"))
                {
                    return (true, JsonConvert.DeserializeObject(trimmed, type));
                }
                return (false, null);
            }
            return (true, Convert.ChangeType(obj, type, CultureInfo.InvariantCulture));
        }
        catch (Exception)
        {
            // Any exception in the conversions, such as overflow or malformed JSON, becomes a
            // failure.
            return (false, null);
        }
    }
}
