using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Hands this object's 2D collision starts on as a stream.
/// </summary>
public class CollisionStream : MonoBehaviour
{
    Subject<Collision2D> collisionEnterStream = new Subject<Collision2D>();
    public IObservable<Collision2D> CollisionEnterStream => collisionEnterStream;

    void OnCollisionEnter2D(Collision2D collision)
    {
        collisionEnterStream.OnNext(collision);
    }
}
