/*
 * Waits for a dragged object to leave a rectangle, then stops its dragging and tweens it out to a
 * fixed distance along whichever axis it has moved further on. The constructor stores the bounds
 * and timing, then subscribes to the drag stream so that only the first position outside the box
 * acts. When the tween finishes, the completion callback runs.
 */
using System;
using DG.Tweening;
using Fungus;
using UniRx;
using UnityEngine;

public class S7DragOutOfBox
{
    private float bgDragTargetLength;
    private float bgDragDuration;
    private float rightX;
    private float leftX;
    private float upY;
    private float downY;
    private Action onComplete;

    public S7DragOutOfBox(IObservable<Draggable2D> observable, float _bgDragTargetLength, float _bgDragDuration, float _rightX, float _leftX
        , float _upY, float _downY, Action _onComplete)
    {
        bgDragTargetLength = _bgDragTargetLength;
        bgDragDuration = _bgDragDuration;
        rightX = _rightX;
        leftX = _leftX;
        upY = _upY;
        downY = _downY;
        onComplete = _onComplete;

        // First() ends the subscription after one match, so later drags outside the box are
        // ignored.
        observable.Where(CheckIfOutOfBox)
            .First()
            .Subscribe(MoveToTargetPos());
    }

    private Action<Draggable2D> MoveToTargetPos()
    {
        return draggable2D =>
        {
            // Dragging is turned off before the tween so the user cannot fight the motion.
            draggable2D.DragEnabled = false;
            var localPos = draggable2D.transform.localPosition;
            Vector3 target;
            float absX = Mathf.Abs(localPos.x);
            float absY = Mathf.Abs(localPos.y);
            // The larger of |x| and |y| picks the exit axis. For local position (3, 1) and a
            // length of 10, the x branch runs and target x becomes 10.
            if (absX > absY)
            {
                target = new Vector3(Mathf.Sign(localPos.x) * bgDragTargetLength, Mathf.Sign(bgDragTargetLength * localPos.y / absX), localPos.z);
            }
            else
            {
                target = new Vector3(Mathf.Sign(bgDragTargetLength * localPos.x / absY), Mathf.Sign(localPos.y) * bgDragTargetLength, localPos.z);
            }
            draggable2D.transform.DOLocalMove(target, bgDragDuration)
            .OnComplete(() => onComplete?.Invoke());
        };
    }

    private bool CheckIfOutOfBox(Draggable2D draggable)
    {
        var x = draggable.transform.localPosition.x;
        var y = draggable.transform.localPosition.y;
        // The comparisons are strict, so a position exactly on a bound still counts as inside.
        return x > rightX || x < leftX || y > upY || y < downY;
    }
}
