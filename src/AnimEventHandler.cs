using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Takes an animation clip's events (a string each) and hands them on to the code.
/// </summary>
public class AnimEventHandler : MonoBehaviour
{
    public event Action<string> OnEventTriggeredByString;

    Subject<string> eventTriggeredStream = new Subject<string>();
    public IObservable<string> EventTriggeredStream => eventTriggeredStream;

    /// <summary>
    /// The method a clip's event calls.
    /// </summary>
    public void TriggerEventByString(string evt)
    {
        OnEventTriggeredByString?.Invoke(evt);
        eventTriggeredStream.OnNext(evt);
    }
}
