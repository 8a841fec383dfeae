using System;
using UnityEngine;
/// <summary>
///  This class handles the wrapping of subscribed inputs, such as OnMouseDown....
/// </summary>
public class InputEvent
{
    /// <summary>
    /// Only one of these is set per instance, so invoking the other kind silently does nothing.
    /// </summary>
    Action action;
    Action<float, float> twoAxisAction;
    /// <summary>
    /// One shared instance whose handler does nothing.
    /// </summary>
    public static InputEvent Empty { get; } = new InputEvent(() => { });
    public InputEvent(Action _action) 
    {
        action = _action;
    }
    public InputEvent(Action<float, float> _action)
    {
        twoAxisAction = _action;
    }
    public void InvokeEvent()
    {
        action?.Invoke();
    }

    public void InvokeTwoAxisEvent(float _axisX, float _axisY)
    {
        twoAxisAction?.Invoke(_axisX, _axisY);
    }
}
