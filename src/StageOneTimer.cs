/*
 * Counts down duration seconds from Start and invokes unityEvent once, when the timer first
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class StageOneTimer : MonoBehaviour
{
    public float duration;

    public UnityEvent unityEvent;

    private float timer;

    private void Start()
    {
        timer = duration;
    }

    private void Update()
    {
        // A duration of zero or less never fires, since the timer starts at or below zero.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                unityEvent?.Invoke();
            }
        }
    }
}
