using System;

/// <summary>
/// Reports an empty key; registering it would claim the empty key for every such variable.
/// </summary>
public class NoKeyCustomVar<T> : CustomVariable<T>
{
    // Do not register this type customVar!
    public NoKeyCustomVar(Func<string, T> _getValueFunc, Action<string, T> _setValueFunc = null) : base(string.Empty, _getValueFunc, _setValueFunc)
    {
    }

    public override string Key => string.Empty;
}
