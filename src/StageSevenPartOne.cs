/*
 * Runs the first part of stage seven: clearing objects so the background can be dragged away. Each
 * original prop hides itself on its first click and shows a rotated draggable. Dragging that piece
 * past ±rightX snaps it to its clamp limit and reports it on draggedStream. Each hanging prop in
 * clickedList rises to clickUpY on its first click. Both kinds of completion go through
 * CheckBGDraggable, which enables the background drag only once every piece is done. Dragging the
 * background out of the square ±rightX box clears the tips and ends the part.
 */
using DG.Tweening;
using Fungus;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using NORVATEC.CompValueSetter;
using Zenject;

public class StageSevenPartOne : StagePart
{
    [Serializable]
    public class ClickPair
    {
        public ClickableCollider2D orig;
        /// <summary>
        /// This is the draggable shown in place of orig after orig is clicked.
        /// </summary>
        public Draggable2D rotated;
    }

    private const string SFX_BG_MOVE_LOOP = "scene7_background_move_loop";

    public List<ClickPair> pairList;
    public List<ClickableCollider2D> clickedList;
    public Draggable2D draggableBG;
    public float rightX;
    public float bgDragDuration;
    public float bgDragTargetLength;

    public float clickUpY;
    public float dragWoodVolume;

    /// <summary>
    /// Maps each original prop to its rotated draggable so the click handler can find the piece to
    /// reveal.
    /// </summary>
    private Dictionary<ClickableCollider2D, Draggable2D> pairDict = new();
    /// <summary>
    /// Holds rotated pieces not yet moved to a clamp limit. The background stays locked while any
    /// piece remains.
    /// </summary>
    private List<Draggable2D> undraggedList = new();
    /// <summary>
    /// Emits a rotated piece once its snap tween finishes.
    /// </summary>
    private Subject<Draggable2D> draggedStream = new();
    /// <summary>
    /// Holds hanging props that have not yet finished rising. It is filled from clickedList so the
    /// serialized list is never drained.
    /// </summary>
    private List<ClickableCollider2D> unclickedList = new();
    private List<string> moveWoodSfxList = new() { "scene7_props_move01", "scene7_props_move02" };

    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private TipsModule tipsModule;

    private void Start()
    {
        draggableBG.DragEnabled = false;
        pairList.ForEach(pair =>
        {
            pair.orig.gameObject.SetActive(true);
            pair.orig.ClickStream.First()
            .Subscribe(clickable2D =>
            {
                clickable2D.gameObject.SetActive(false);
                // This lookup relies on pairDict being filled later in this same iteration. That
                // is safe because a click can only arrive after Start returns.
                pairDict[clickable2D].gameObject.SetActive(true);
                soundMgr.PlaySfx("scene7_props_pick", 0.8f);
            });

            pair.rotated.gameObject.SetActive(false);
            // There is one one-shot handler per side. The right side snaps to the adjuster's maxX
            // and the left side snaps to its minX. Dragging is disabled on the first snap, which
            // normally keeps the other side from firing.
            pair.rotated.DragStream
            .Where(data => data.Item1.transform.localPosition.x > rightX)
            .First()
            .Subscribe(data =>
            {
                var draggable = data.Item1;
                var adjuster = draggable.GetComponent<ClampTransLocalXAdjuster>();
                MoveTooBigDraggable(draggable, adjuster.maxX);
            });

            pair.rotated.DragStream
            .Where(data => data.Item1.transform.localPosition.x < -rightX)
            .First()
            .Subscribe(data =>
            {
                var draggable = data.Item1;
                var adjuster = draggable.GetComponent<ClampTransLocalXAdjuster>();
                MoveTooBigDraggable(draggable, adjuster.minX);
            });
            pairDict[pair.orig] = pair.rotated;
            undraggedList.Add(pair.rotated);

            // The looping drag sound follows real horizontal dragging. It starts with no fade and
            // stops with a 0.5 fade.
            pair.rotated.IsReallyDraggingXStream.Subscribe(isDragging =>
            {
                if (isDragging == true)
                {
                    soundMgr.PlaySfx(SFX_BG_MOVE_LOOP, dragWoodVolume, true, 0);
                }
                else
                {
                    soundMgr.StopSfx(SFX_BG_MOVE_LOOP, 0.5f);
                }
            });
        });
        unclickedList.AddRange(clickedList);

        draggedStream.Subscribe(draggable2D =>
        {
            // The Contains guard makes a repeated report for the same piece harmless.
            if (undraggedList.Contains(draggable2D))
            {
                undraggedList.Remove(draggable2D);
            }
            CheckBGDraggable();
        });
        clickedList.ForEach(clickable2D =>
        {
            clickable2D.PointerDownStream.Subscribe(data =>
            {
                // Pressing lowers the prop by 0.1 and releasing raises it by the same amount, so a
                // full click leaves it where it started.
                var localPos = data.Item1.transform.localPosition;
                data.Item1.transform.localPosition = localPos.Change(y:localPos.y - 0.1f);
            });
            clickable2D.PointerUpStream.Subscribe(data =>
            {
                var localPos = data.Item1.transform.localPosition;
                data.Item1.transform.localPosition = localPos.Change(y: localPos.y + 0.1f);
            });
            clickable2D.ClickStream.First().Subscribe(clickable2D => 
            {
                // Disabling the clickable stops further press and release nudges while it rises.
                clickable2D.enabled = false;
                clickable2D.transform.DOLocalMoveY(clickUpY, 1f)
                .OnComplete(() =>
                {
                    // The prop is counted as cleared only after the rise tween completes, not at
                    // the moment of the click.
                    if (unclickedList.Contains(clickable2D))
                    {
                        unclickedList.Remove(clickable2D);
                    }
                    CheckBGDraggable();
                });
                soundMgr.PlaySfx("scene7_props_hanging_putaway", 0.8f);
            });
        });

        draggableBG.BeginDragStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene7_background_liftup", 0.8f);
        });

        // The box is symmetric, from -rightX to rightX on both axes, and reuses the same rightX as
        // the prop snapping.
        new S7DragOutOfBox(draggableBG.DragStream.Select(data => data.Item1),
            bgDragTargetLength, bgDragDuration, rightX, -rightX, rightX, -rightX,
            () =>
            {
                tipsModule.TipsStateVar.Value = TipsName.OFF;
                onPartComplete?.Invoke();
            });

        tipsModule.TipsStateVar.Value = TipsName.STAGESEVEN_P1CLEARROOM;
    }

    private void CheckBGDraggable()
    {
        if (undraggedList.Count == 0 && unclickedList.Count == 0)
        {
            // This is only ever set to true here. Nothing in this class turns the background drag
            // back off.
            draggableBG.DragEnabled = true;
        }
    }

    private void MoveTooBigDraggable(Draggable2D draggable2D, float target)
    {
        draggable2D.DragEnabled = false;
        draggable2D.transform.DOLocalMoveX(target, 1f)
            .OnComplete(() => draggedStream.OnNext(draggable2D));
        // Any drag loop still playing is cut at once, because the piece is now moving on its own.
        soundMgr.StopSfx(SFX_BG_MOVE_LOOP, 0f);
        soundMgr.PlaySfxRandom("moveWood", moveWoodSfxList, 0.8f, true);
    }

}
