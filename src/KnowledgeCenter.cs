/*
 * Maps names to provider delegates in a static table, one table per type argument T, and runs the
 * provider on each lookup with an optional parameter. Instance<T> instead fetches an object from
 * Locator under the simple name of T.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Obsolete]
public delegate object KnowledgeCenterGetDataDelegate(object _param);

[Obsolete]
public class KnowledgeCenter<T>
{
    /// <summary>
    /// There is a separate table for each closed type, so a name registered under one T is
    /// invisible under another. Register overwrites any earlier entry.
    /// </summary>
    private static Dictionary<string, KnowledgeCenterGetDataDelegate> dataDict = new Dictionary<string, KnowledgeCenterGetDataDelegate>(); 

    public static void Register(string _dataName, KnowledgeCenterGetDataDelegate _getValueFunc)
    {
        dataDict[_dataName] = _getValueFunc;
    }

    public static void Unregister(string _dataName)
    {
        if (dataDict.ContainsKey(_dataName))
        {
            dataDict.Remove(_dataName);
        }
        else
        {
            Debug.LogError("[KnowledgeCenter Unregister] Cannot find DataName, dataname: " + _dataName); 
        }
    }

    public static object Get(string _dataName, object _param = null)
    {
        if (dataDict.ContainsKey(_dataName))
        {
            KnowledgeCenterGetDataDelegate func = dataDict[_dataName]; 
            if (func == null)
            {
                Debug.LogError("[KnowledgeCenter Get] the get func is invalid , dataname: " + _dataName);
                return null; 
            }
            return func?.Invoke(_param); 
        }

        return null; 
    }

    /// <summary>
    /// A null from a missing name or from the provider gives defaultValue. A boxed value of another
    /// type throws on the cast, for example a boxed int read as long.
    /// </summary>
    public static T2 Get<T2>(string _dataName, T2 defaultValue = default(T2) ,object _param = null)
    {
        object value = Get(_dataName, _param); 
        if(value == null)
        {
            return defaultValue; 
        }
        return (T2)value; 
    }

    public static bool Has(string _dataName)
    {
        return dataDict.ContainsKey(_dataName); 
    }
}

[Obsolete]
public class Instance<T> where T : class
{
    public static T instance
    {
        get { return Locator.GetInstance<T>(); }
    }
}
