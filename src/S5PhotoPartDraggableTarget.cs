/*
 * Scene-five target for a photo piece. After a successful drop it disables that piece's drag so
 * the piece stays placed.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.Events;
using Zenject;
using UniRx;

public class S5PhotoPartDraggableTarget : S5DraggableTarget
{
    protected override void ExecuteOnComplete(Draggable2D draggable2D, IDragCompleted dragCompleted)
    {
        base.ExecuteOnComplete(draggable2D, dragCompleted);
        draggable2D.enabled = false;
    }
}
