/*
 * Forwards each 2D trigger entry to the onEnter callback, if one is set.
 */
using System;
using UnityEngine;

public class Trigger2DEvent : MonoBehaviour
{
    public Action<Collider2D> onEnter;

    public void OnTriggerEnter2D(Collider2D collider)
    {
        onEnter?.Invoke(collider);
    }
}
