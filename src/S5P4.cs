/*
 * Runs a puzzle in which pieces are dragged onto snap targets and clicked to rotate them a quarter
 * turn. Pressing a piece moves it to the top of a depth order that reassigns every piece's z.
 * Ending a drag snaps the piece to a nearby target and records which target it sits on. After each
 * drop or rotation, CheckResult wins only when piece i sits on target i with rotation 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fungus;
using UniRx;
using UnityEngine;
using NORVATEC.CompValueSetter;
using UnityEngine.EventSystems;

public class S5P4 : S5Part
{
	protected override string TargetTipsName => "P4Stick";

	[Serializable]
	public class UnitRef
	{
		public Transform unitTrans;	// 单位对象的变换
		/// <summary>
		/// Counted in quarter turns, 0 to 3; after each click it is kept modulo 4.
		/// </summary>
		public int rotation;	// 单位对象的旋转（顺时针增量）
		
		[HideInInspector] public Draggable2D draggable2D;	// 可拖动对象
		[HideInInspector] public TransWorldPos transWorldPos;	// 世界空间位置
		[HideInInspector] public HoverStickAdjuster hoverStickAdjuster;	// 拖放状态下检测是否贴近目标放置对象
		[HideInInspector] public SpriteRenderer spriteRenderer;	// 用于在前端显示
		[HideInInspector] public int? pos;	// 当前单位位置，null表示不在任何有效位置上
		
		public void Init()
		{
			draggable2D = unitTrans.GetComponent<Draggable2D>();
			transWorldPos = unitTrans.GetComponent<TransWorldPos>();
			hoverStickAdjuster = unitTrans.GetComponentInChildren<HoverStickAdjuster>();
			spriteRenderer = unitTrans.GetComponent<SpriteRenderer>();
		}

		public void RefreshRotation()
		{
			unitTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 90f * rotation));
		}
	}

	protected override string GameCompleteSfx => "scene5_puzzle_pigtail";
	
	public List<UnitRef> unitRefList;
	public List<HoverStickTarget> targetList;

	/// <summary>
	/// Piece indices ordered back to front; the last entry gets the most negative z.
	/// </summary>
	private List<int> unitRefOrderList = new List<int>();

	protected override void BeforePuzzleShow()
	{
		for (int i = 0; i < unitRefList.Count; i++)
		{
			unitRefList[i].Init();
			unitRefOrderList.Add(i);
		}

		// Starting order comes from the Inspector depth; for example, z = -0.3 maps to 3.
		unitRefOrderList = unitRefOrderList.OrderBy(index => Mathf.RoundToInt(unitRefList[index].unitTrans.localPosition.z / -0.1f))
			.ToList();
	}

	protected override void PuzzleStart()
	{
		for (int i = 0; i < unitRefList.Count; i++)
		{
			var index = i;
			var unit = unitRefList[i];
			
			unit.draggable2D.PointerDownStream.Subscribe(data =>
			{
				// Moving the pressed piece to the end makes the most recently touched piece the
				// last in the stack. Every piece is then given z = (j + 2) * -0.1.
				unitRefOrderList.Remove(index);
				unitRefOrderList.Add(index);
				for(int j = 0; j < unitRefOrderList.Count; j++)
				{
					var orderedUnit = unitRefList[unitRefOrderList[j]];
					orderedUnit.transWorldPos.SetLocalPos(orderedUnit.unitTrans.localPosition.Change(z: (j + 2) * -0.1f));
				}
			});
			
			unit.draggable2D.PointerClickStream.Subscribe(data =>
			{
				unit.draggable2D.SetEnabled(false);
				soundMgr.PlaySfx("scene5_puzzlegame_place", 0.6f);
				// Input is off during the tween. If rotation is 3, the piece turns to 360 degrees;
				// it is then stored as 0 and snapped to exactly 0 degrees.
				unit.unitTrans.DOLocalRotate(new Vector3(0, 0, 90f * (unit.rotation + 1)), 0.5f)
					.OnComplete(() =>
					{
						unit.rotation = (unit.rotation + 1) % 4;
						unit.RefreshRotation();
						unit.draggable2D.SetEnabled(true);
						CheckResult();
					});
			});
			
			unit.draggable2D.BeginDragStream.Subscribe(data =>
			{
				soundMgr.PlaySfx("scene5_puzzlegame_select", 0.8f);
				unit.spriteRenderer.sortingOrder = 1;
			});
			
			unit.draggable2D.EndDragStream.Subscribe(data =>
			{
				soundMgr.PlaySfx("scene5_puzzlegame_place", 0.8f);
				// The drop position is replaced by the adjuster's result, which follows any target
				// the piece is near.
				unit.transWorldPos.Value = unit.hoverStickAdjuster.Adjust(unit.unitTrans.position);
				if (unit.hoverStickAdjuster.curTarget != null)
				{
					var curTarget = unit.hoverStickAdjuster.curTarget;
					// pos becomes the target's index in targetList; a target missing from that
					// list gives -1, which matches no piece.
					unit.pos = targetList.IndexOf(curTarget);
				}
				else
				{
					unit.pos = null;
				}
				unit.spriteRenderer.sortingOrder = 0;
				CheckResult();
			});
		}


	}


	void CheckResult()
	{
		bool success = true;
		for (int i = 0; i < unitRefList.Count; i++)
		{
			var unit = unitRefList[i];
			if (unit.rotation != 0)
			{
				success = false;
				break;
			}

			// A null pos never equals i, so any piece left off every target fails the check.
			if (unit.pos != i)
			{
				success = false;
				break;
			}
		}

		if (success)
		{
			unitRefList.ForEach(unitRef => unitRef.draggable2D.SetEnabled(false));
			DOTween.Sequence()
				.AppendInterval(0.25f)
				.AppendCallback(OnPuzzleComplete);	// 变亮是有动画的，动画结束之后再播胜利曲
		}
	}
}
