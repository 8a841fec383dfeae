/*
 * Raises onPartComplete when videoEventHandler reports completion, and while enabled adds a Film
 * cursor state under this object, which is removed on disable.
 */
using DG.Tweening;
using UnityEngine;

public class StageFourVideoPart : StagePart
{
    public VideoEventHandler videoEventHandler;

    [Zenject.Inject]
    CursorMgr cursorMgr;

    public void Awake()
    {
        videoEventHandler.onComplete = () =>
        {
            onPartComplete?.Invoke();
        };
    }

    private void OnEnable()
    {
        cursorMgr.AddState(this, CursorState.Film, 5);
    }

    private void OnDisable()
    {
        cursorMgr.RemoveState(this);
    }
}
