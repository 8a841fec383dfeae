/*
 * Runs a swap puzzle on a grid of units. A first click selects a unit, and a second click tweens
 * the two units into each other's places. After each swap, list order is checked against each
 * unit's index, and a full match hands off to OnPuzzleComplete. A cancel collider clears a pending
 * selection. The intro replaces the base one with its own bounce and keeps the cancel collider and
 * line animation off until needed.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class S5P1 : S5Part
{
    [Serializable]
    public class UnitRef
    {
        /// <summary>
        /// Target slot: the puzzle counts as solved when this unit sits at list position index.
        /// </summary>
        public int index;
        public Transform unitTrans;
        [HideInInspector]
        public ClickableCollider2D clickableCollider2D;
        public GameObject selectedUnitGO;

        public void Init()
        {
            clickableCollider2D = unitTrans.GetComponent<ClickableCollider2D>();
            selectedUnitGO.SetActive(false);
        }
    }

    public List<UnitRef> unitRefList;
    public ClickableCollider2D cancelClickable2D;
    public SimpleAnim lineSimpleAnim;

    /// <summary>
    /// Scale the mess starts from before easing up to 1. The intro then dips to 0.9, overshoots to
    /// 1.05 and settles, taking 1.0 s in total (0.5 + 0.1 + 0.2 + 0.2).
    /// </summary>
    public float messStartScale;

    /// <summary>
    /// Unit picked by the first click, or null when no swap is pending.
    /// </summary>
    private UnitRef selected;

    protected override string TargetTipsName => "P1Swap";

    protected override string GameCompleteSfx => "scene5_puzzle_lightstrip";

    public override void OnPartStart()
    {
        InitComp();

        soundMgr.PlaySfx("scene5_ropeshow_ini", 0.8f);
        messTrans.localScale = new Vector3(messStartScale, messStartScale, 1);
        Sequence seq = DOTween.Sequence();
        seq.Append(messSpriteRenderer.DOFade(1, 0.5f));
        seq.Join(messTrans.DOScale(1, 0.5f).SetEase(Ease.OutBack));
        seq.Append(messTrans.DOScale(new Vector3(0.9f, 0.9f, 1), 0.1f));
        seq.Append(messTrans.DOScale(new Vector3(1.05f, 1.05f, 1), 0.2f));
        seq.Append(messTrans.DOScale(Vector3.one, 0.2f));
        seq.OnComplete(() => 
        {
            RegMessClickable();
        });
        // The cancel collider is only needed once a unit has been selected.
        cancelClickable2D.SetEnabled(false);
        lineSimpleAnim.enabled = false;
    }

    protected override void BeforePuzzleShow()
    {
        for (int i = 0; i < unitRefList.Count; i++)
        {
            UnitRef unit = unitRefList[i];
            unit.Init();
            // Places unit i on a 3-wide grid centred at the origin, UNIT apart: i = 0 goes to
            // (-UNIT, UNIT), i = 4 to (0, 0), and i = 8 to (UNIT, -UNIT).
            unit.unitTrans.localPosition = unit.unitTrans.localPosition.Change(
                x: (i % 3 - 1) * UNIT,
                y: (1 - i / 3) * UNIT);
        }
    }

    protected override void PuzzleStart()
    {
        for(int i = 0; i < unitRefList.Count; i++)  
        {
            UnitRef unit = unitRefList[i];
            unit.clickableCollider2D.ClickStream.Subscribe(data =>
            {
                soundMgr.PlaySfx("scene5_puzzlegame_select", 0.8f);
                if (selected == null)
                {
                    // The selected unit's own collider is turned off, so the second click of a
                    // swap comes from a different unit.
                    unit.clickableCollider2D.SetEnabled(false);
                    unit.selectedUnitGO.SetActive(true);
                    cancelClickable2D.SetEnabled(true);
                    selected = unit;
                }
                else
                {
                    cancelClickable2D.SetEnabled(false);
                    // All units are locked while the tween runs, so no third click can start
                    // another swap.
                    unitRefList.ForEach(unitRef => unitRef.clickableCollider2D.SetEnabled(false));
                    unit.selectedUnitGO.SetActive(true);
                    var selectedPos = selected.unitTrans.localPosition;
                    var thisPos = unit.unitTrans.localPosition;
                    soundMgr.PlaySfx("scene5_puzzlegame_switch", 0.8f);
                    unit.unitTrans.DOLocalMove(selectedPos, 0.5f);
                    selected.unitTrans.DOLocalMove(thisPos, 0.5f).OnComplete(() =>
                    {
                        unit.selectedUnitGO.SetActive(false);
                        selected.selectedUnitGO.SetActive(false);
                        // The completion test below reads only list order and each unit's index,
                        // not positions.
                        unitRefList.Swap(unit, selected);
                        bool complete = true;
                        for(int i = 0; i < unitRefList.Count; i++)
                        {
                            if (i != unitRefList[i].index)
                            {
                                complete = false;
                                break;
                            }
                        }
                        if (complete)
                        {
                            OnPuzzleComplete();
                        }
                        else
                        {
                            unitRefList.ForEach(s => s.clickableCollider2D.SetEnabled(true));
                            cancelClickable2D.SetEnabled(true);
                        }
                        // Cleared last, because the lines above still read the first unit through
                        // this field.
                        selected = null;
                    });
                }
            });
        }

        cancelClickable2D.ClickStream.Subscribe(data =>
        {
            if (selected != null)
            {
                // Undoes the selection step, giving the unit its collider back and hiding its
                // marker.
                selected.clickableCollider2D.SetEnabled(true);
                selected.selectedUnitGO.SetActive(false);
                cancelClickable2D.SetEnabled(false);
                selected = null;
            }
        });
    }

    protected override void OnPuzzleHide()
    {
        base.OnPuzzleHide();
        // The line animation stays off from OnPartStart until the puzzle has faded out.
        lineSimpleAnim.enabled = true;
    }
}
