/*
 * Runs a painting puzzle in which the player drags pieces onto the right half of a board, taps
 * them to turn them in 45-degree steps, then confirms through a light. Awake sorts and resets the
 * pieces and hides the intro frames; OnPartStart plays the intro, slides the board in, and only
 * then wires the pointer streams for each piece and the click streams for the light and painting.
 * The handlers share partList, whose order also sets each piece's depth, plus the per-piece flags,
 * isLightGetDown, isReadyToSubmit and the zoom tween in seq. A light click toggles into confirm
 * mode, a painting click returns to editing, and a second light click ends the part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using Fungus;
using UniRx;
using UnityEngine;
using Zenject;

public class S8P4 : StagePart 
{
    /// <summary>
    /// Inspector links for one piece plus runtime state; the hidden fields are filled in Awake and
    /// changed by the pointer handlers, and index travels with the piece to the next part.
    /// </summary>
    [Serializable]
    public class PaintingPartRef
    {
        public Transform trans;
        public SpriteRenderer insideSR;
        public SpriteRenderer outsideSR;
        /// <summary>
        /// Outline alpha used while the piece sits on the right; a left-side piece, or a pressed
        /// right-side piece, shows its outline at full alpha.
        /// </summary>
        public float alphaOutside;
        public int index;

        [HideInInspector] public Draggable2D draggable;
        /// <summary>
        /// The applied rotation is (int)direction * 45 degrees around z, cycling through eight
        /// steps.
        /// </summary>
        [HideInInspector] public OnePaintingData.Direction direction;
        [HideInInspector] public ReactiveProperty<bool> isInRight;
        /// <summary>
        /// Snap-back position for pieces released on the left; its z is replaced by the current z
        /// so stacking is kept.
        /// </summary>
        [HideInInspector] public Vector3 origlocalPos;
        /// <summary>
        /// Set only when the pressed piece was already last in partList, so the first press on a
        /// lower piece brings it to the top instead of rotating it.
        /// </summary>
        [HideInInspector] public bool readyToRotate;
        /// <summary>
        /// Cleared on pointer down and set once the piece moves, which tells a tap (rotate) apart
        /// from a drag.
        /// </summary>
        [HideInInspector] public bool dragged;
    }

    public float lightZInEditorMode;
    public float lightZInConfirmMode;
    
    public List<PaintingPartRef> partList;
    public Animator bgAnimator;

    public Transform lightTrans;
    public Transform lightShowTrans;
    public Transform lightScaleDownTrans;
    public GameObject lightGO;

    public Transform paintingTrans;
    public Transform paintingOrigTargetTrans;
    public Transform paintingScaleDownTargetTrans;

    public ClickableCollider2D lightClickable;
    public ClickableCollider2D paintingClickable;

    public Transform lightHideTrans;

    public List<GameObject> startAnimGOList;
    public List<float> startAnimDurationList;
    
    
    
    public Transform paintingBoradTrans;

    private const float LIGHT_ANIM_DURATION = 1f;
    /// <summary>
    /// True after the zoom-out finishes; the light click then ends the part and the painting click
    /// zooms back in.
    /// </summary>
    private bool isReadyToSubmit;
    /// <summary>
    /// Latches once every piece is on the right, so the light is lowered only one time.
    /// </summary>
    private bool isLightGetDown;

    [Inject] private CursorMgr cursorMgr;
    [Inject] private SoundMgr soundMgr;

    /// <summary>
    /// Current zoom tween; it is killed before a new one starts so two zooms never drive the same
    /// transforms, and OnKillSetNull clears the field.
    /// </summary>
    private Sequence seq;

    /// <summary>
    /// All returns true for an empty list.
    /// </summary>
    public bool AllInRight => partList.All(part => part.isInRight.Value);

    private void Awake()
    {
        // Descending z puts the piece furthest back first, matching the stacking the pointer-down
        // handler rebuilds, where later entries get more negative z and the last one counts as the
        // top piece.
        partList = partList.OrderByDescending(part => part.trans.localPosition.z).ToList();
        for (int i = 0; i < partList.Count; i++)
        {
            var part = partList[i];
            part.draggable = part.trans.GetComponent<Draggable2D>();

            // Clearing z rotation keeps the visual angle in step with the reset direction.
            part.trans.localRotation = Quaternion.Euler(part.trans.localRotation.eulerAngles.Change(z: 0));
            part.direction = OnePaintingData.Direction.Right;

            // Dragging stays off until the intro callback turns it on.
            part.draggable.DragEnabled = false;
            part.isInRight = new BoolReactiveProperty(false);
            part.origlocalPos = part.trans.localPosition; 
            
            part.readyToRotate = false;
        }

        paintingClickable.SetEnabled(false);
        lightGO.SetActive(false);
        lightTrans.localPosition = lightTrans.localPosition.Change(z:lightZInEditorMode);
        startAnimGOList.ForEach(go => { go.SetActive(false);});
    }

    
    public override void OnPartStart()
    {
        base.OnPartStart();
        // The first frame shows at once; each later frame appears after the previous frame's
        // duration and hides it. With three frames and durations 0.5 and 1, frame two shows at 0.5
        // s and frame three at 1.5 s, and the last frame stays visible, so startAnimDurationList
        // needs at least Count - 1 entries.
        var startSeq = DOTween.Sequence();
        startAnimGOList[0].SetActive(true);
        for (int i = 1; i < startAnimGOList.Count; i++)
        {
            // The loop variable is copied so each callback captures its own index rather than the
            // final value of i.
            int index = i;
            GameObject go = startAnimGOList[i];
            startSeq.AppendInterval(startAnimDurationList[i-1]);
            startSeq.AppendCallback(() =>
            {
                go.SetActive(true);
                startAnimGOList[index-1].SetActive(false);
            });
        }
        
        startSeq.AppendInterval(0.5f);
        startSeq.AppendCallback(() =>
        {
                  soundMgr.PlaySfx("scene7_props_move01");
        });
        //画根top pos to botton
        startSeq.Append(paintingBoradTrans.DOLocalMoveY(0, 2));
        
        // Every subscription below is made once, after the board has reached y = 0.
        startSeq.AppendCallback(() =>
        {
            
            
            foreach (var partRef in partList)
            {
                partRef.draggable.DragEnabled = true;
                partRef.draggable.PointerDownStream.Subscribe(data =>
                {
                    if (!partRef.isInRight.Value)
                    {
                        soundMgr.PlaySfx("scene8_item_select");
                    }

                    partRef.trans.DOKill();
                    // A press on a piece that is not on top moves it to the end and restamps every
                    // depth as (i + 1) * -0.01; with three pieces the pressed one gets -0.03, and
                    // this press will not rotate it.
                    if (partList.IndexOf(partRef) != partList.Count - 1)
                    {
                        partList.Remove(partRef);
                        partList.Add(partRef);
                        for (int i = 0; i < partList.Count; i++)
                        {
                            var otherRef = partList[i];
                            otherRef.trans.localPosition = otherRef.trans.localPosition.Change(z: (i + 1) * -0.01f);
                        }

                        partRef.readyToRotate = false;
                    }
                    else
                    {
                        // Only an already-top piece can be rotated by this tap; the rotate cursor
                        // is shown only when it is on the right.
                        partRef.readyToRotate = true;
                        if (partRef.isInRight.Value)
                        {
                            cursorMgr.AddState(this, CursorState.Rotate, 5);
                        }
                    }

                    if (partRef.isInRight.Value)
                    {
                        partRef.outsideSR.DOKill();
                        partRef.outsideSR.DOFade(1, 0.2f);
                    }

                    partRef.dragged = false;
                });

                // The first position change after pointer down marks the piece as dragged and
                // drops any cursor state, which cancels a pending rotation.
                partRef.draggable.transform.ObserveEveryValueChanged(trans => trans.localPosition)
                    .Where(pos => !partRef.dragged)
                    .Subscribe((Vector3 pos) =>
                    {
                        partRef.dragged = true;
                        cursorMgr.RemoveState(this);
                    });

                partRef.draggable.PointerUpStream.Subscribe(data =>
                {
                    // Side is decided by local x alone. While not every piece is on the right, a
                    // left release snaps the piece home, unrotates it and resets its direction;
                    // once all are on the right the flags stop updating.
                    var isInRight = partRef.trans.localPosition.x > 0;
                    if (!AllInRight)
                    {
                        if (!isInRight)
                        {
                            partRef.trans.DOKill();
                            partRef.trans.DOLocalMove(partRef.origlocalPos.Change(z: partRef.trans.localPosition.z),
                                0.2f);
                            partRef.trans.DOLocalRotate(Vector3.zero, .2f);

                            partRef.direction = OnePaintingData.Direction.Right;
                        }
                        partRef.isInRight.Value = isInRight;
                    }


                    // The first release that leaves every piece on the right slides the light down
                    // to its show position.
                    if (AllInRight && !isLightGetDown)
                    {
                        isLightGetDown = true;
                        lightTrans.DOLocalMove(lightShowTrans.localPosition.Change(z:lightZInEditorMode), LIGHT_ANIM_DURATION);
                    }
                    partRef.outsideSR.DOKill();
                    partRef.outsideSR.DOFade(partRef.isInRight.Value ? partRef.alphaOutside : 1, 0.2f);
                    // Rotation needs a right-side piece that was on top before the press and was
                    // not moved. The direction steps modulo 8, so 2 becomes 3 (135 degrees) and 7
                    // wraps to 0.
                    if (partRef.isInRight.Value && !partRef.dragged && partRef.readyToRotate)
                    {
                        partRef.direction = (OnePaintingData.Direction)(((int)partRef.direction + 1) % 8);
                        partRef.trans.DOLocalRotate(
                            partRef.trans.localRotation.eulerAngles.Change(z: (int)partRef.direction * 45),
                            .2f).OnComplete(() =>
                        {
                            cursorMgr.RemoveState(this);
                        });

                        soundMgr.PlaySfx("scene8_item_rotate", .6f);
                    }
                    else
                    {
                        cursorMgr.RemoveState(this);
                        if (partRef.isInRight.Value)
                        {
                            soundMgr.PlaySfx("scene8_item_drop", .6f);
                        }
                    }
                });

                // Skip(1) drops the value replayed on subscribe; the animator State is then set to
                // the number of pieces on the right.
                partRef.isInRight.Skip(1).Subscribe(newValue =>
                {
                    bgAnimator.SetInteger("State", partList.Count(part => part.isInRight.Value));
                });
            }

            // In edit mode the click zooms out to confirm mode: the light moves to confirm depth,
            // light and painting move and scale to their scale-down targets over 1 s, dragging and
            // outlines are turned off, and both clickables are enabled only when the zoom
            // finishes. In confirm mode it hides the light, moves it to the hide position at its
            // current depth and completes the part after 1 s.
            lightClickable.ClickStream.Subscribe((ClickableCollider2D clickable) =>
            {
                if (!isReadyToSubmit)
                {
                    seq?.Kill();
                    seq = DOTween.Sequence();
                    lightTrans.localPosition = lightTrans.localPosition.Change(z: lightZInConfirmMode);
                    seq
                        .Append(lightTrans.DOLocalMove(lightScaleDownTrans.localPosition.Change(z: lightZInConfirmMode),
                            1))
                        .Join(lightTrans.DOScale(lightScaleDownTrans.localScale, 1))
                        .Join(paintingTrans.DOLocalMove(paintingScaleDownTargetTrans.localPosition, 1))
                        .Join(paintingTrans.DOScale(paintingScaleDownTargetTrans.localScale, 1))
                        .OnComplete(() =>
                        {
                            paintingClickable.SetEnabled(true);
                            isReadyToSubmit = true;
                            lightClickable.SetEnabled(true);
                        })
                        .OnKillSetNull();
                    foreach (var partRef in partList)
                    {
                        partRef.draggable.SetEnabled(false);
                        partRef.outsideSR.DOFade(0, 0.2f);
                    }

                    lightGO.SetActive(true);
                    lightClickable.SetEnabled(false);
                    
                    soundMgr.PlaySfx("scene8_zoom_out");
                }
                else
                {
                    lightClickable.SetEnabled(false);
                    paintingClickable.SetEnabled(false);
                    
                    lightGO.SetActive(false);
                    lightTrans.DOLocalMove(lightHideTrans.localPosition.Change(z:lightTrans.localPosition.z), 1).OnComplete(() =>
                    {
                        onPartComplete?.Invoke();
                    });
                    //灯光灭音效
                    soundMgr.PlaySfx("scene7_lights_switchoff");
                    
                }
                
                cursorMgr.RemoveState(this);
            });

            lightClickable.PointerEnterStream.Subscribe(data =>
            {
                cursorMgr.AddState(this, CursorState.Exit,5);
            });
            lightClickable.PointerExitStream.Subscribe(data =>
            {
                cursorMgr.RemoveState(this);
            });
            
            // Acts only in confirm mode, reversing the zoom; dragging and the light click come
            // back only after the tween completes, and outlines fade to alphaOutside.
            paintingClickable.ClickStream.Subscribe(clickable =>
            {
                if (isReadyToSubmit)
                {
                    seq?.Kill();
                    seq = DOTween.Sequence();
                    lightTrans.localPosition = lightTrans.localPosition.Change(z: lightZInEditorMode);
                    
                    seq
                        .Append(lightTrans.DOLocalMove(lightShowTrans.localPosition.Change(z:lightZInEditorMode), 1))
                        .Join(lightTrans.DOScale(lightShowTrans.localScale, 1))
                        .Join(paintingTrans.DOLocalMove(paintingOrigTargetTrans.localPosition, 1))
                        .Join(paintingTrans.DOScale(paintingOrigTargetTrans.localScale, 1))
                        .OnComplete(() =>
                        {
                            foreach (var partRef in partList)
                            {
                                partRef.draggable.SetEnabled(true);
                            }

                            lightClickable.SetEnabled(true);
                        })
                        .OnKillSetNull();
                    paintingClickable.SetEnabled(false);
                    isReadyToSubmit = false;
                    foreach (var partRef in partList)
                    {
                        partRef.outsideSR.DOFade(partRef.alphaOutside, 1);
                    }
                    
                    lightGO.SetActive(false);
                    lightClickable.SetEnabled(false);
                    soundMgr.PlaySfx("scene8_zoom_in");
                    cursorMgr.RemoveState(this);
                }
            });

            // Shows the brush cursor while hovering the painting.
            paintingClickable.PointerEnterStream.Subscribe(data =>
            {
                cursorMgr.AddState(this, cursorState:CursorState.Brush,5);
            });
            paintingClickable.PointerExitStream.Subscribe(data =>
            {
                cursorMgr.RemoveState(this);
            });
        });
        
        
        
    }
}
