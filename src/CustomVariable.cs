/*
 * A variable that stores nothing itself: reads and writes go through delegates supplied at
 * construction, each called with the variable's key. Evaluate picks a comparer from the type
 * argument, converts the current value through object to that type, and compares it with an
 * untyped value. Only bool, float, int, string and List<string> are handled, and any other type is
 * logged and reported unsupported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelnoRio.Variable;

public class CustomVariable<T> : VariableBase<T>, IVariableComparable
{
    private static BooleanComparer boolComparer = new BooleanComparer();
    private static FloatComparer floatComparer = new FloatComparer();
    private static IntegerComparer intComparer = new IntegerComparer();
    private static StringVariableComparer stringComparer = new StringVariableComparer();
    private static StringListVariableComparer stringListComparer = new StringListVariableComparer();

    private readonly Func<string, T> getter;
    private readonly Action<string, T> setter;

    protected override T Get()
    {
        if (getter != null)
        {
            // The getter runs on every read, including the previous-value read that the Value
            // setter performs before each write.
            return getter.Invoke(key);
        }

        Debug.LogError("[CustomVariable Value get] Invalid GetValue Func, please check");
        return default(T);
    }

    protected override void Set(T targetValue)
    {
        if (setter != null)
        {
            setter.Invoke(key, targetValue);
        }
        else
        {
            Debug.LogWarning("[CustomVariable Value set] Trying to set a value without SetValue Func, please check");
        }
    }

    public CustomVariable(string _key, Func<string, T> _getValueFunc, Action<string, T> _setValueFunc = null)
    {
        key = _key;
        getter = _getValueFunc;
        setter = _setValueFunc;
    }

    public (bool, bool) Evaluate(CompareOperator _operator, object _value, Dictionary<string, object> _parameters = null)
    {
        if (Type == typeof(bool))
        {
            // The double cast through object unboxes Value; it succeeds because the Type check
            // above matched T exactly.
            return boolComparer.Compare(_operator, (bool)(object)Value, _value);
        }

        if (Type == typeof(float))
        {
            return floatComparer.Compare(_operator, (float)(object)Value, _value);
        }

        if (Type == typeof(int))
        {
            return intComparer.Compare(_operator, (int)(object)Value, _value);
        }

        if (Type == typeof(string))
        {
            return stringComparer.Compare(_operator, (string)(object)Value, _value);
        }

        if (Type == typeof(List<string>))
        {
            // Only the list case forwards _parameters, so contains, count and index modes are
            // available only here.
            return stringListComparer.Compare(_operator, (List<string>)(object)Value, _value, _parameters);
        }

        Debug.LogError("[CustomVariable Evaluate] Invalid custom type, cannot compare");
        return (false, false);
    }
}
