/*
 * Runs a rotation puzzle in which each click turns one unit a quarter turn. Units are laid out on
 * the same 3-wide grid as the swap puzzle. Each unit's rotation counts quarter turns modulo 4, and
 * the puzzle completes once every counter is back to 0.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class S5P2 : S5Part
{
    [Serializable]
    public class UnitRef
    {
        public Transform unitTrans;
        /// <summary>
        /// Quarter turns away from solved, set in the Inspector; 0 means solved.
        /// </summary>
        public int rotation;

        [HideInInspector]
        public ClickableCollider2D clickableCollider2D;

        public void Init()
        {
            clickableCollider2D = unitTrans.GetComponent<ClickableCollider2D>();
            RefreshRotation();
        }

        public void RefreshRotation()
        {
            // Snaps the transform to exactly 90 degrees per step, so rotation 3 gives 270.
            unitTrans.localRotation = Quaternion.Euler(new Vector3(0,0, 90 * rotation));
        }
    }

    public List<UnitRef> unitRefList;

    protected override string TargetTipsName => "P2Rotate";

    protected override string GameCompleteSfx => "scene5_puzzle_chain";

    protected override void BeforePuzzleShow()
    {
        for (int i = 0; i < unitRefList.Count; i++)
        {
            UnitRef unit = unitRefList[i];
            unit.Init();
            unit.unitTrans.localPosition = unit.unitTrans.localPosition.Change(
                x: (i % 3 - 1) * UNIT,
                y: (1 - i / 3) * UNIT);
        }
    }

    protected override void PuzzleStart()
    {
        for (int i = 0; i < unitRefList.Count; i++)
        {
            UnitRef unit = unitRefList[i];
            unit.clickableCollider2D.ClickStream.Subscribe(data =>
            {
                // All units lock during the turn, so clicks cannot stack rotations mid-tween.
                unitRefList.ForEach(unitRef => unitRef.clickableCollider2D.SetEnabled(false));
                var curEuler = unit.unitTrans.localRotation.eulerAngles;
                soundMgr.PlaySfx("scene5_puzzlegame_rotate", 0.8f);
                // Mathf.Repeat keeps the target in 0 to 360, so from 270 the tween aims at 0
                // rather than 360.
                unit.unitTrans.DOLocalRotate(new Vector3(0, 0, Mathf.Repeat(curEuler.z + 90, 360)), 0.5f).OnComplete(()=> 
                {
                    unit.rotation = (unit.rotation + 1) % 4;
                    // The counter advances only after the tween (3 becomes 0), and the snap
                    // removes any drift the tween left.
                    unit.RefreshRotation();
                    bool complete = true;
                    foreach (var s in unitRefList)
                    {
                        if (s.rotation != 0)
                        {
                            complete = false;
                        }
                    }
                    if (complete)
                    {
                        OnPuzzleComplete();
                    }
                    else
                    {
                        // Input returns only when the puzzle is still unsolved.
                        unitRefList.ForEach(v => v.clickableCollider2D.SetEnabled(true));
                    }
                });
            });
        }
    }
}
