/*
 * Keyed variable contracts: an untyped object view with its type, and a typed view with
 * per-handler change subscription.
 */
using System;

using BelnoRio.Variable;

public interface IVariable
{
    string Key { get; }
    object Object { get; set; }

    Type Type { get; }
}

public interface IVariable<T> : IVariable
{
    T Value { get; set; }

    void RegValueChange(object handler, Action<string, T, T> onValueChange);

    void UnregValueChange(object handler);
}
