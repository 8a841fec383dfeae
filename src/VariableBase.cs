/*
 * Base for typed variables: subclasses supply Get and Set, and the Value property wraps them with
 * change detection and notification of handlers registered per owner object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class VariableBase<T> : IVariable<T>
{
    protected string key = string.Empty;
    /// <summary>
    /// unique key
    /// </summary>
    public virtual string Key => key;

    private readonly Dictionary<object, Action<string, T, T>> onValueChangeActionDict = new Dictionary<object, Action<string, T, T>>();

    protected abstract T Get();
    protected abstract void Set(T targetValue);
    public T Value
    {
        get => Get();
        set
        {
            T _preValue = Get();
            T _targetValue = value;

            // Equal writes are skipped, but a null previous value always counts as a change, so
            // writing null over null still notifies.
            if (_preValue != null && _preValue.Equals(_targetValue))
                return;

            Set(_targetValue);

            // Handlers are copied first, so a handler may register or unregister during the
            // callback without breaking the enumeration.
            foreach (var action in new List<Action<string, T, T>>(onValueChangeActionDict.Values))
            {
                action?.Invoke(Key, _preValue, _targetValue);
            }
        }
    }

    public object Object
    {
        get => Value;
        set
        {
            if (value is T)
                Value = (T)value;
            else
                Debug.LogError(string.Format("[Variable Object Setter] invalid input. key: {0}, value: {1}", Key, value));
        }
    }

    public Type Type => typeof(T);

    public void RegValueChange(object handler, Action<string, T, T> onValueChange)
    {
        if (handler == null || onValueChange == null)
            return;

        // Dictionary.Add throws if the same handler object registers twice, so it must unregister
        // first.
        onValueChangeActionDict.Add(handler, onValueChange);
    }

    public void UnregValueChange(object handler)
    {
        if (handler == null)
            return;

        onValueChangeActionDict.Remove(handler);
    }
}
