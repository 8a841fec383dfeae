/*
 * Runs a 3x3 sliding-tile puzzle in which grid cells are numbered 0 to 8, row by row from the top
 * left, and one cell is empty. A click or drag-start on a tile slides it into the empty cell if
 * the two cells share an edge. Input stays off while a tile moves, then the win check runs.
 * Clicking the snake head fades all tiles out, puts them back on their starting cells and fades
 * them in again. The reactive enableInput flag switches every tile and the snake head on or off
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fungus;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenject;

public class S5P3 : S5Part
{
	#region Injects
	[Inject]
	private AchievementManager achievementMgr;
	#endregion

	#region PropertyDelegates
	protected override string TargetTipsName => "P3Push";
	#endregion

	protected override string GameCompleteSfx => "scene5_puzzle_snake";

	private ReactiveProperty<bool> enableInput = new ReactiveProperty<bool>(false);

	public ClickableCollider2D snakeHeadClickable;	// 蛇头点击区
	public Animator snakeHeadAnimator;	// 蛇头动画器
	public SpriteRenderer additionalUnitSR;	// 额外积木单位

	protected virtual int InitEmptyIndex => 4;
	private SpriteRenderer snakeHeadSR;
	public List<UnitRef> unitRefList;	// 需要滑动的单位列表

	private int stepCount = 0;	// 步数计数
	/// <summary>
	/// One sliding tile; the puzzle is solved when pos equals index for every tile.
	/// </summary>
	[Serializable] public class UnitRef
	{
		public Transform unitTrans;	// 单位对象的变换
		public int index;	// 目标所在索引
		public int pos;	// 当前所在索引
		
		[HideInInspector] public Draggable2D draggable2D;	// 可拖动对象
		[HideInInspector] public SpriteRenderer spriteRenderer;
		/// <summary>
		/// Copy of the pos set in the Inspector, used by the snake-head reset.
		/// </summary>
		[HideInInspector] public int initPos;
		public void Init()
		{
			draggable2D = unitTrans.GetComponent<Draggable2D>();
			spriteRenderer = unitTrans.GetComponent<SpriteRenderer>();
			initPos = pos;
		}

		/// <summary>
		/// Column is pos % 3 and row is pos / 3, centred on cell 4. For example, pos 0 gives
		/// (-UNIT, UNIT) and pos 5 gives (UNIT, 0).
		/// </summary>
		public static Vector3 GetTargetPos(int pos) => new Vector3((pos % 3 - 1) * UNIT, (1 - pos / 3) * UNIT, -0.1f);
		public void RefreshPos()
		{
			unitTrans.localPosition = GetTargetPos(pos);
		}
	}

	/// <summary>
	/// The cell that currently holds no tile; it always shows where the last moved tile came from.
	/// </summary>
	private int emptyIndex;

	private void Awake()
	{
		snakeHeadSR = snakeHeadClickable.GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		snakeHeadSR.SetAlpha(0);
	}

	protected override void BeforePuzzleShow()
	{
		// Init must run before anything reads draggable2D or spriteRenderer, including the
		// enableInput subscription below.
		for (int i = 0; i < unitRefList.Count; i++)
		{
			var unitRef = unitRefList[i];
			unitRef.Init();
			unitRef.RefreshPos();
		}

		emptyIndex = InitEmptyIndex;
		enableInput.Subscribe(value =>
		{
			foreach (var unit in unitRefList)
			{
				unit.draggable2D.SetEnabled(value);
			}

			snakeHeadClickable.SetEnabled(value);
		});
	}

	protected override void PuzzleStart()
	{
		enableInput.Value = true;
		for (var i = 0; i < unitRefList.Count; i++)
		{
			var unit = unitRefList[i];

			unit.draggable2D.PointerClickStream.Subscribe(data =>
			{
				TrySlideUnit(unit);
			});
			
			unit.draggable2D.BeginDragStream.Subscribe(data =>
			{
				TrySlideUnit(unit);
			});
		}

		snakeHeadClickable.PointerEnterStream.Subscribe(data =>
		{
			snakeHeadAnimator.SetBool("InStateOne", true);
		});
		
		snakeHeadClickable.PointerExitStream.Subscribe(data =>
		{
			snakeHeadAnimator.SetBool("InStateOne", false);
		});
		
		// Resets the board and the step count; stepCount starts at zero again, so the achievement
		// counts only moves made after the last reset.
		snakeHeadClickable.ClickStream.Subscribe(data =>
		{
			stepCount = 0;
			var seq = DOTween.Sequence();
			enableInput.Value = false;
			foreach (var unit in unitRefList)
			{
				seq.Join(unit.spriteRenderer.DOFade(0, 0.3f));
			}
			seq.Join(additionalUnitSR.DOFade(0, 0.3f));
			// Runs once the fade-outs end, so the tiles jump back to their starting cells while
			// invisible.
			seq.AppendCallback(() =>
			{
				foreach (var unit in unitRefList)
				{
					unit.pos = unit.initPos;
					unit.RefreshPos();
				}

				emptyIndex = InitEmptyIndex;
			});
			// Join after AppendCallback places these fade-ins at the callback's time, so they
			// start only after the reset.
			foreach (var unit in unitRefList)
			{
				seq.Join(unit.spriteRenderer.DOFade(1, 0.3f));
			}
			seq.Join(additionalUnitSR.DOFade(1, 0.3f));
			seq.AppendCallback(() =>
			{
				enableInput.Value = true;
			});
		});

		// The head shows only while the pointer is over it and not pressed. A disable event forces
		// both flags to false, so the head hides when input turns off.
		snakeHeadSR.AlphaBindToObservable(
			snakeHeadClickable.PointerEnterStream.Select(data => true)
				.Merge(
					snakeHeadClickable.PointerExitStream.Select(data => false),
					snakeHeadClickable.EnableStream.Where(enable => !enable).Select(enable => false)
				)
				.StartWith(false)
				.CombineLatest(
					snakeHeadClickable.PointerDownStream.Select(data => true)
						.Merge(
							snakeHeadClickable.PointerUpStream.Select(data => false),
							snakeHeadClickable.EnableStream.Where(enable => !enable).Select(enable => false)
						).StartWith(false),
					(enter, down) => enter && !down)
				.DistinctUntilChanged()
				.Select(show => show ? 1.0f : 0.0f)
		);

	}

	protected override void OnPuzzleHide()
	{
		base.OnPuzzleHide();
		snakeHeadSR.SetAlpha(0);
	}
	
	bool IsAdjacentToEmpty(int pos)
	{
		// The row and column guards stop moves that wrap around the edges. With emptyIndex 3 (row
		// 1, column 0), pos 2 equals emptyIndex - 1 but is rejected because 3 % 3 == 0.
		return pos == emptyIndex - 1 && emptyIndex % 3 != 0
		       || pos == emptyIndex + 1 && emptyIndex % 3 != 2
		       || pos == emptyIndex - 3 && emptyIndex / 3 != 0
		       || pos == emptyIndex + 3 && emptyIndex / 3 != 2;
	}

	void TrySlideUnit(UnitRef unit)
	{
		// curPos is captured before the tween, because the completion callback needs the old cell
		// to become the new empty cell.
		var curPos = unit.pos;
		if (!IsAdjacentToEmpty(curPos))
		{
			return;
		}
		stepCount++;
		// Input stays off until the tween ends, so no second slide can read a stale emptyIndex.
		enableInput.Value = false;
		var targetPos = UnitRef.GetTargetPos(emptyIndex);
		soundMgr.PlaySfx("scene5_puzzlegame_slide", 0.8f);
		unit.unitTrans.DOLocalMove(targetPos, 0.25f)
			.OnComplete(() =>
			{
				unit.pos = emptyIndex;
				emptyIndex = curPos;
				bool win = true;
				foreach (var unitRef in unitRefList)
				{
					if (unitRef.pos != unitRef.index)
					{
						win = false;
					}
				}

				if (win)
				{
					// A solve within 6 slides since the start or the last reset unlocks the
					// achievement.
					if (stepCount <= 6)
					{
						achievementMgr.SetAchievement(AchievementEnum.Challenge_S5MinSteps, 1);
					}
					OnPuzzleComplete();
				}
				else
				{
					enableInput.Value = true;
				}

			});
	}
}
