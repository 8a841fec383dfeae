using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Hands this object's 2D trigger enters and exits on as streams.
/// </summary>
public class TriggerStream : MonoBehaviour
{
    Subject<Collider2D> triggerEnterStream = new Subject<Collider2D>();
    Subject<Collider2D> triggerExitStream = new Subject<Collider2D>();
    public IObservable<Collider2D> TriggerEnterStream => triggerEnterStream;
    public IObservable<Collider2D> TriggerExitStream => triggerExitStream;

    void OnTriggerEnter2D(Collider2D collider)
    {
        triggerEnterStream.OnNext(collider);
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        triggerExitStream.OnNext(collider);
    }
}
