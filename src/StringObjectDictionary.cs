using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read-only view of a parameter bag, as menus get it.
/// </summary>
public interface IStringObjectDict
{
    T Get<T>(string id, T defaultValue);
}

/// <summary>
/// The string-keyed parameter bag handed to every ScriptEvt_ handler, HUD and menu. Values are kept
/// as ParsableObjects, so a value written as text by a script reads back as the asked type.
/// </summary>
public class StringObjectDictionary : IStringObjectDict, IEnumerable<KeyValuePair<string, ParsableObject>>
{
    private readonly Dictionary<string, ParsableObject> dict = new Dictionary<string, ParsableObject>();

    public object this[string key]
    {
        get => Get(key);
        set => Set(key, value);
    }

    public void Set(string key, object value)
    {
        var parsable = new ParsableObject();
        parsable.Set(value);
        dict[key] = parsable;
    }

    public object Get(string key)
    {
        return dict.TryGetValue(key, out ParsableObject value) ? value.Object : null;
    }

    public T Get<T>(string key)
    {
        if (!dict.ContainsKey(key))
        {
            Debug.LogError($"[StringObjectDictionary Get] no value for key: {key}");
            return default;
        }
        return Get(key, default(T));
    }

    public T Get<T>(string key, T defaultValue)
    {
        if (!dict.TryGetValue(key, out ParsableObject value))
        {
            return defaultValue;
        }
        var (success, result) = value.TryParse<T>();
        if (!success)
        {
            Debug.LogError($"[StringObjectDictionary Get] value of key {key} is not a {typeof(T)}: {value.Object}");
            return defaultValue;
        }
        return result;
    }

    public bool ContainsKey(string key)
    {
        return dict.ContainsKey(key);
    }

    public void Clear()
    {
        dict.Clear();
    }

    public IEnumerator<KeyValuePair<string, ParsableObject>> GetEnumerator()
    {
        return dict.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
