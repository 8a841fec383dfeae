/*
 * Base for scene-five drag targets. A drop counts as on target when the dragged object lies within
 * radius of a shared world position. A completed drop plays a sound and writes the object's
 * position back into that shared value.
 */
using UnityEngine;
using NORVATEC.CompValueSetter;
using Zenject;
using UniRx;
using TMPro;
using DG.Tweening;
using I2.Loc;
using Fungus;

public abstract class S5DraggableTarget : DraggableTarget
{
    public float radius;
    public TransWorldPos transWorldPos;

    [Inject] SoundMgr soundMgr;

    protected override void Awake()
    {
        base.Awake();
        draggable2D.BeginDragStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene5_photo_piece_drag");
        });
    }

    public override bool IsOverTarget()
    {
        // The distance is taken in 2D, so the z coordinate is ignored.
        return Vector2.Distance(transform.position, transWorldPos.Value) <= radius;
    }

    protected override void ExecuteOnComplete(Draggable2D draggable2D, Fungus.IDragCompleted dragCompleted)
    {
        base.ExecuteOnComplete(draggable2D, dragCompleted);
        soundMgr.PlaySfx("scene5_photo_piece_drop");
        transWorldPos.Value = transform.position;
    }
}
