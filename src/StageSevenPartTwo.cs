/*
 * Runs two phases: first the player drags window pieces until every one sits inside its target
 * area, then a curtain fades in whose pieces must all be clicked open before being dragged aside
 * together. Each window drop is snapped by its StickToCenterInAreaYAdjuster, and each drop
 * re-checks all windows; the first time all are in area, window dragging stops and the curtain
 * sequence begins. Closed and opened curtain lists are matched by index, so a clicked closed piece
 * reveals the opened piece at the same position. Once every closed piece is hidden, the opened
 * pieces are bound and kept in sync, and dragging one past openedCurtainRightX finishes the part.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fungus;
using UniRx;
using UnityEngine;
using NORVATEC.SpriteObject;
using NORVATEC.CompValueSetter;
using Zenject;

public class StageSevenPartTwo : StagePart
{
    /// <summary>
    /// Threshold on an opened piece's S7P2LerpToPosX.Lerp; the first drag that pushes Lerp above it
    /// starts the automatic opening.
    /// </summary>
    public float openedCurtainRightX;
    public float dragWindowVolume;
    public float dragCurtainVolume;
    public List<Draggable2D> draggable2DList;
    public GameObject windowsGO;
    public SpriteObject S7P2ClosedCutainSO;
    /// <summary>
    /// Parallel to S7P2OpenedCurtainList: clicking entry i here hides it and shows entry i there.
    /// </summary>
    public List<ClickableCollider2D> S7P2ClosedCurtainList;
    public List<Draggable2D> S7P2OpenedCurtainList;
    public SpriteRenderer lightOnCurtain;
    public List<ClickableCollider2D> staticWindowClickableList;

    [Inject]
    private SoundMgr soundMgr;
    [Inject]
    private TipsModule tipsModule;
    /// <summary>
    /// Looping curtain drag sound, started and stopped by horizontal drag state and cut at once
    /// when the curtain opens automatically.
    /// </summary>
    private const string SFX_STAGE_CURTAIN_OPEN_LOOP = "scene7_stage_curtain_open_lp";

    private List<string> windowsMoveSfxList = new List<string>()
    {
        "scene7_windows_move01",
        "scene7_windows_move02",
        "scene7_windows_move03",
    };

    private void Start()
    {
        // Curtains stay hidden and all drags locked until OnPartStart and the window phase unlock
        // them.
        S7P2ClosedCurtainList.ForEach(closedCurtain =>
        {
            closedCurtain.gameObject.SetActive(false);
        });
        S7P2OpenedCurtainList.ForEach(openedCurtain =>
        {
            openedCurtain.DragEnabled = false;
            openedCurtain.gameObject.SetActive(false);
        });
        draggable2DList.ForEach((draggable2D) => { draggable2D.DragEnabled = false; });
    }

    public override void OnPartStart()
    {
        // Starts empty and gains each window's EndDragStream below, giving one stream that fires
        // on any window drop.
        IObservable<Unit> observable = Observable.Empty<Unit>();
        draggable2DList.ForEach(draggable2D =>
        {
            draggable2D.DragEnabled = true;
        
            observable = Observable.Merge(observable, draggable2D.EndDragStream.Select(_ => Unit.Default));
            draggable2D.EndDragStream.Subscribe(dragData =>
            {
                StickToCenterInAreaYAdjuster stickComp = dragData.Item1.GetComponent<StickToCenterInAreaYAdjuster>();
                // Snaps the dropped window by writing the adjuster's result back through
                // TransWorldPos; the click sound plays only when that window ends up inside its
                // area.
                dragData.Item1.GetComponent<TransWorldPos>().Value = stickComp.Adjust(dragData.Item1.transform.position);
                if (stickComp.IsInArea())
                {
                    soundMgr.PlaySfx("scene7_windows_click");
                }
            });
            
            draggable2D.BeginDragStream.Subscribe(dragData =>
            {
                soundMgr.PlaySfxRandom("DragWindow", windowsMoveSfxList, dragWindowVolume, true);
            });

            draggable2D.NotDraggingStream.Subscribe(dragData =>
            {
                // Stops every window move sound, whichever random one was started when the drag
                // began.
                soundMgr.StopSfx(windowsMoveSfxList);
            });
        });
        
        staticWindowClickableList.ForEach(clickable =>
        {
            clickable.PointerDownStream.Subscribe(data =>
            {
                soundMgr.PlaySfx("scene7_windows_touch");
            });
        });
        
        // Runs on each drop and passes only when every window reports IsInArea; First() lets the
        // curtain phase start once, even if later drops would pass again.
        observable.Where(_ =>
        {
            foreach (var draggable2D in draggable2DList)
            {
                if (!draggable2D.GetComponent<StickToCenterInAreaYAdjuster>().IsInArea())
                {
                    return false;
                }
            }
            return true;
        }).First()
            .Subscribe(_ =>
            {
                draggable2DList.ForEach(draggable2D => draggable2D.DragEnabled = false);
                S7P2ClosedCurtainList.ForEach(closedCurtain => closedCurtain.gameObject.SetActive(true));
                // Alpha starts at 0 so the closed curtain fades in over one second, and the
                // windows are hidden only after that fade.
                S7P2ClosedCutainSO.Alpha = 0;
                Sequence seq = DOTween.Sequence();
                seq.Append(S7P2ClosedCutainSO.DOAlpha(1, 1f))
                .AppendCallback(() =>
                {
                    windowsGO.SetActive(false);
                
                    S7P2ClosedCurtainList.ForEach(closedCurtain =>
                    {
                        // First() makes each closed piece respond to a single click.
                        closedCurtain.ClickStream.First().Subscribe(clickabable2D =>
                        {
                            // Hiding the clicked piece before the check below lets only the last
                            // click see every piece inactive, so the opened curtains are bound
                            // once.
                            clickabable2D.gameObject.SetActive(false);
                            S7P2OpenedCurtainList[S7P2ClosedCurtainList.IndexOf(clickabable2D)].gameObject.SetActive(true);

                            // This returns true once every closed curtain has
                            // been hidden, meaning all of them were clicked.
                            bool CheckIfAllClosedCurtainOpened()
                            {
                                foreach (ClickableCollider2D curtain in S7P2ClosedCurtainList)
                                {
                                    if (curtain.gameObject.activeSelf)
                                    {
                                        return false;
                                    }
                                }

                                return true;
                            }

                            if (CheckIfAllClosedCurtainOpened())
                            {
                                void BindOpenedCurtain()
                                {
                                    S7P2OpenedCurtainList.ForEach(draggable2D =>
                                    {
                                        draggable2D.DragEnabled = true;
                                        // Keeps the pieces moving as one by copying the dragged
                                        // piece's Lerp to every other opened piece. Example:
                                        // dragging one to 0.4 sets the rest to 0.4.
                                        draggable2D.DragStream.Subscribe(data =>
                                        {
                                            Draggable2D clickedCurtain = data.Item1;
                                            float lerp = clickedCurtain.GetComponent<S7P2LerpToPosX>().Lerp;
                                            S7P2OpenedCurtainList.ForEach(openedCurtain =>
                                            {
                                                if (openedCurtain != clickedCurtain)
                                                {
                                                    openedCurtain.GetComponent<S7P2LerpToPosX>().Lerp = lerp;
                                                }
                                            });
                                        });
                                        // Whichever piece is first dragged past
                                        // openedCurtainRightX locks all dragging and tweens every
                                        // piece's Lerp to 1 over one second in parallel;
                                        // completion waits for that tween to end.
                                        draggable2D.DragStream
                                            .Where(data => data.Item1.GetComponent<S7P2LerpToPosX>().Lerp > openedCurtainRightX)
                                            .First()
                                            .Subscribe(dragData =>
                                            {
                                                Sequence openSeq = DOTween.Sequence();
                                                S7P2OpenedCurtainList.ForEach(openedCurtain =>
                                                {
                                                    openedCurtain.DragEnabled = false;
                                                    openSeq.Join(DOTween.To(
                                                        () => openedCurtain.GetComponent<S7P2LerpToPosX>().Lerp,
                                                        value => openedCurtain.GetComponent<S7P2LerpToPosX>().Lerp = value,
                                                        1,
                                                        1));
                                                });
                                    
                                                openSeq.OnComplete(() =>
                                                {
                                                    tipsModule.TipsStateVar.Value = TipsName.OFF;
                                                    onPartComplete?.Invoke();
                                                });
                                                // Swaps the drag loop for the one-shot opening
                                                // sound.
                                                soundMgr.StopSfx(SFX_STAGE_CURTAIN_OPEN_LOOP, 0);
                                                soundMgr.PlaySfx("scene7_stage_curtain_open2");
                                            });
                                    
                                        // The loop plays only while this piece is really moving
                                        // horizontally and stops otherwise.
                                        draggable2D.IsReallyDraggingXStream.Subscribe(isDragging =>
                                        {
                                            if (isDragging)
                                            {
                                                soundMgr.PlaySfx(SFX_STAGE_CURTAIN_OPEN_LOOP, dragCurtainVolume, true);
                                            }
                                            else
                                            {
                                                soundMgr.StopSfx(SFX_STAGE_CURTAIN_OPEN_LOOP);
                                            }
                                        });
                                    });
                                }
                                        
                                BindOpenedCurtain();
                            }
                            soundMgr.PlaySfx("scene7_stage_curtain_open1");
                            // Only the piece with this exact name also hides the light on the
                            // curtain and plays the switch-off sound.
                            if (clickabable2D.name == "右褶皱")
                            {
                                lightOnCurtain.gameObject.SetActive(false);
                                soundMgr.PlaySfx("scene7_lights_switchoff");
                            }
                        });
                    });
                });
            });
        // Shows the window-phase tip; the curtain completion sets it back to OFF.
        tipsModule.TipsStateVar.Value = TipsName.STAGESEVEN_P2BUILDING;
    }
}
