/*
 * Holds one global table from path strings to objects. Join builds slash-separated paths, and
 * GetInstance keys objects by the simple name of their type.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;

[Obsolete]
public static class LocatorUtils
{
    public static string Join(params string[] parameters)
    {
        // For example, Join("ui", "main") gives "ui/main".
        return string.Join('/', parameters);
    }
}

[Obsolete]
public static class Locator
{
    private static Dictionary<string, object> dict = new Dictionary<string, object>();

    public static void Register(string _path, object _target)
    {
        if (dict.ContainsKey(_path))
        {
            Debug.LogWarning("[Locator Register] Duplicate Regist. path: " + _path); 
        }

        // A duplicate path logs a warning but still replaces the earlier object.
        dict[_path] = _target; 
    }

    public static void Unregister(string _path)
    {
        if (dict.ContainsKey(_path) == false)
        {
            Debug.LogError("[Locator Register] Does not contains path. path: " + _path);
            return; 
        }
        dict.Remove(_path);
    }

    public static T Get<T>(string _path, T _defaultValue = null) where T:class
    {
        if(dict.ContainsKey(_path))
            return dict[_path] as T; 

        return _defaultValue; 
    }

    public static object Get(string _path, object _defaultValue = null)
    {
        if (dict.ContainsKey(_path))
            return dict[_path];

        return _defaultValue;
    }

    public static T GetInstance<T>() where T : class
    {
        // Uses the name without its namespace, so same-named types in different namespaces share
        // one key.
        return Get<T>(typeof(T).Name); 
    }

}
