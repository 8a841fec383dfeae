/*
 * Registry of variables by key, kept in two places: an untyped dictionary per manager instance and
 * a static dictionary per type argument that every instance shares. Register and Unregister update
 * both. Lookups check the instance dictionary first and then fetch from the typed one.
 */
using System.Collections.Generic;
using UnityEngine;

public class VarDictMgr
{
    private Dictionary<string, IVariable> variableDict = new Dictionary<string, IVariable>();

    public void Register<T>(IVariable<T> _variable)
    {
        // A duplicate key is logged, and the variable registered first stays in place.
        if (!variableDict.ContainsKey(_variable.Key))
        {
            variableDict.Add(_variable.Key, _variable);
            VarDict<T>.Add(_variable.Key, _variable);
        }
        else
        {
            Debug.LogError("[VariableManager Register] Trying to register duplicated public variable key: " + _variable.Key + ", please check");
        }
    }

    public void Unregister<T>(IVariable<T> _variable)
    {
        Unregister<T>(_variable.Key);
    }

    public void Unregister<T>(string _key)
    {
        if (variableDict.ContainsKey(_key))
        {
            variableDict.Remove(_key);
            // Removal from the typed table uses T, so T must match the type used at registration,
            // or that typed entry stays.
            VarDict<T>.Remove(_key);
        }
        else
        {
            Debug.LogWarning("[VariableManager Register] Trying to unregister missing public variable key, please check key: " + _key);
        }
    }

    public bool Has(string _key)
    {
        if (string.IsNullOrEmpty(_key))
        {
            return false;
        }
        return variableDict.ContainsKey(_key);
    }

    public IVariable<T> Get<T>(string _key)
    {
        if (variableDict.ContainsKey(_key))
        {
            // If the key was registered under a different type argument, this returns null even
            // though Has reports true.
            return VarDict<T>.Get(_key);
        }

        return null;
    }

    public IVariable GetTypeUndefinedVariable(string _key)
    {
        if (variableDict.ContainsKey(_key))
        {
            return variableDict[_key];
        }
        return null;
    }

    private static class VarDict<T>
    {
        /// <summary>
        /// Static, so separate manager instances share entries for the same T.
        /// </summary>
        private static Dictionary<string, IVariable<T>> dict = new Dictionary<string, IVariable<T>>();

        public static void Add(string id, IVariable<T> var)
        {
            dict[id] = var;
        }

        public static void Remove(string id)
        {
            if (dict.ContainsKey(id))
            {
                dict.Remove(id);
            }
        }

        public static IVariable<T> Get(string id)
        {
            if (dict.ContainsKey(id))
            {
                return dict[id];
            }

            return null;
        }
    }
}
