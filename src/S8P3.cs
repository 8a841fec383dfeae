/*
 * Ends the part on any string event from the animator's AnimEventHandler, subscribing while
 * enabled and unsubscribing when disabled.
 */
using UnityEngine;

public class S8P3 : StagePart
{
    public Animator animator;

    private AnimEventHandler animEventHandler;

    private void Awake()
    {
        // Runs before OnEnable, so the handler is set by the time it subscribes.
        animEventHandler = this.animator.GetComponent<AnimEventHandler>();
    }

    private void OnEnable()
    {
        this.animEventHandler.OnEventTriggeredByString += AnimEventHandler_OnEventTriggeredByString;
    }


    private void OnDisable()
    {
        this.animEventHandler.OnEventTriggeredByString -= AnimEventHandler_OnEventTriggeredByString;
    }

    private void AnimEventHandler_OnEventTriggeredByString(string obj)
    {
        this.onPartComplete?.Invoke();
    }
}
