/*
 * Runs a three-card game in which one card carries an exit button. The cards are shown face up,
 * flipped down and swapped by animator triggers, while exitBtnIndex follows the marked card. The
 * player then picks a card. Animation events from animEventHandler drive the flow:
 * SwapAnimFinished starts the next swap until the shuffled swap list runs out. The first pick
 * after StartFirstAnim always misses. Later picks close the window on a hit and report failure on
 * a miss.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class S2ComputerCardWindow : MonoBehaviour
{
	public int cardSwapTimes;
	public int startSpeedUpIndex;
	public float speedUp;
	public Animator animator;
	public AnimEventHandler animEventHandler;
	public List<S2ComputerCardWindowCard> cardList;
	public Collider2D startGameCollider2D;
	public Transform disappearTrans;
	public Action onCardGameFailed;
	public Action onExitBtnClicked;

	private int nextGameStart;
	[Zenject.Inject]
	private ObjectPool objPool;
	[Zenject.Inject]
	private SoundMgr soundMgr;
	bool firstPlayCard=true;
	/// <summary>
	/// Swap kinds for one round, built in Start with cardSwapTimes entries and reordered at each
	/// new round.
	/// </summary>
	private List<ComputerCardSwapEnum> cardSwapEnumList = new List<ComputerCardSwapEnum>();
	private int swapIndex;
	/// <summary>
	/// Index of the card that currently carries the exit button; Swap moves it when that card is
	/// one of the swapped pair.
	/// </summary>
	private int exitBtnIndex;

	// Start is called before the first frame update
	void Start()
	{
		animEventHandler.OnEventTriggeredByString += AnimEventHandler_OnEventTriggeredByString;
		RefreshCardSwapList();
		startGameCollider2D.enabled = false;
		cardList.ForEach(card =>
		{
			card.SetExitBtnClickable(false);
			card.SetExitBtn(false);
			card.SetCardClickable(false);
		});
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void StartFirstAnim()
	{
		for (int i = 0; i < cardList.Count; i++)
		{
			// Copy of i, so each lambda keeps its own card index instead of the loop's final
			// value.
			var index = i;
			cardList[i].Init();
			cardList[i].onCardClicked = () =>
			{
				OnCardClick(index);
			};
			cardList[i].onExitBtnClicked = () =>
			{
				OnExitBtnClicked(index);
			};
		}
		cardList.ForEach(card =>
		{
			card.Init();
		});
		// Card 2 shows the button during the intro animation; FirstAnimFinished hides it on every
		// card.
		cardList[2].SetExitBtn(true);
		animator.SetTrigger("Start");
	}

	void AnimEventHandler_OnEventTriggeredByString(string evt)
	{
		switch (evt)
		{
			case "FlipAllCards":
				cardList.ForEach(card =>
				{
					card.FlipCard(false);
				});
				break;
			case "FirstAnimFinished":
				cardList.ForEach(card =>
				{
					card.SetExitBtn(false);
					card.SetCardClickable(true);
				});
				break;
			case "SwapAnimFinished":
				ContinueSwap();
				break;
		}
	}

	void OnCardClick(int index)
	{
		cardList.ForEach(card =>
		{
			card.SetCardClickable(false);
		});
		//第一次点卡
		if (firstPlayCard)
		{
			// The button is revealed on the next card, wrapping after three, so this pick can
			// never hit: picking card 2 reveals it on card 0.
			int exitBtnCardIndex = (index + 1) % 3;
			nextGameStart = exitBtnCardIndex;
			cardList[exitBtnCardIndex].SetExitBtn(true);
			DOTween.Sequence().SetId(this).Append(
				cardList[index].FlipCard(true)
			).Append(
				cardList[exitBtnCardIndex].FlipCard(true)
			).AppendInterval(1).
			AppendCallback(() =>
			{
				onCardGameFailed?.Invoke();
				cardList[index].FlipCard(false);
				cardList[exitBtnCardIndex].FlipCard(false);
			});
			firstPlayCard = false;
			return;
		}

		//点中退出按钮
		if (index == exitBtnIndex)
		{
			DOTween.Sequence().SetId(this).Append(
				cardList[index].FlipCard(true)
			).AppendInterval(1).AppendCallback(() => {
				onExitBtnClicked?.Invoke();
				DisappearEffectComponent.GenerateDisappearEffect(disappearTrans.position, objPool);
				soundMgr.PlaySfx("ui_general_bubble", 0.8f);
				this.gameObject.SetActive(false);
			});
		}
		//没有点中
		else
		{
			var sequence = DOTween.Sequence();
			sequence.SetId(this);
			sequence.Append(cardList[index].FlipCard(true));
			sequence.Append(cardList[exitBtnIndex].FlipCard(true));
			sequence.AppendInterval(1);
			sequence.AppendCallback(() =>
			{
				onCardGameFailed?.Invoke();
				cardList[index].FlipCard(false);
				cardList[exitBtnIndex].FlipCard(false);
			});
		}

	}

	void OnExitBtnClicked(int index)
	{
		onExitBtnClicked?.Invoke();
	}

	//创建好牌，开始入场动画
	public void ReadyForStartNewCardGame()
	{
		//初始化卡牌
		exitBtnIndex = UnityEngine.Random.Range(0, 3);
		animator.speed = 1f;
		for (int i = 0; i < cardList.Count; i++)
		{
			var card = cardList[i];
			card.FlipCardImmedi(false);
			card.SetExitBtn(exitBtnIndex == i);
			card.SetCardClickable(false);
			card.SetExitBtnClickable(false);
		}
		// Waits one second and flips all cards face up together, since Join runs each flip
		// alongside the first. It then enables the start collider.
		var seq = DOTween.Sequence().SetId(this);
		seq.AppendInterval(1f);
		seq.Append(cardList[0].FlipCard(true));
		for (int i = 1; i < cardList.Count; i++)
		{
			seq.Join(cardList[i].FlipCard(true));
		}
		seq.AppendCallback(() =>
		{
			startGameCollider2D.enabled = true;
		});
	}

	public void ClickEvt_StartNewCardGame()
	{
		startGameCollider2D.enabled = false;
		cardSwapEnumList.Shuffle();
		swapIndex = 0;
		var seq = DOTween.Sequence().SetId(this);
		seq.Append(cardList[0].FlipCard(false));
		for (int i = 1; i < cardList.Count; i++)
		{
			seq.Join(cardList[i].FlipCard(false));
		}
		seq.AppendInterval(1).AppendCallback(() =>
		{
			Swap();
		});
	}

	void RefreshCardSwapList()
	{
		cardSwapEnumList.Clear();
		for (var i = 0; i < cardSwapTimes; i++)
		{
			// Cycles through the three swap kinds in turn: with cardSwapTimes 5 the list holds
			// enum values 0,1,2,0,1 before any shuffle.
			cardSwapEnumList.Add((ComputerCardSwapEnum)(i % 3));
		}
	}

	void ContinueSwap()
	{
		// Runs once per finished swap animation. With startSpeedUpIndex 3, swaps 0 to 2 play at
		// speed 1 and swap 3 onward plays at speedUp.
		swapIndex++;
		if (swapIndex < startSpeedUpIndex)
		{
			animator.speed=1f;
		}
		else
		{
			animator.speed = speedUp;
		}
		if (swapIndex < cardSwapEnumList.Count)
		{
			Swap();
		}
		else
		{
			// All swaps are done, so the cards open for the player's pick.
			foreach (var card in cardList)
			{
				card.SetCardClickable(true);
			}
		}
	}

	void Swap()
	{
		// The animator must have a trigger named exactly like each enum value.
		animator.SetTrigger(cardSwapEnumList[swapIndex].ToString());
		// The index moves only if the marked card is one of the swapped pair. For example, with
		// the button on card 2, FirstAndThird moves it to 0, while FirstAndSecond leaves it at 2.
		switch (cardSwapEnumList[swapIndex])
		{
			case ComputerCardSwapEnum.FirstAndSecond:
				if (exitBtnIndex == 0)
				{
					exitBtnIndex = 1;
				}
				else if (exitBtnIndex == 1)
				{
					exitBtnIndex = 0;
				}
				break;
			case ComputerCardSwapEnum.FirstAndThird:
				if (exitBtnIndex == 0)
				{
					exitBtnIndex = 2;
				}
				else if (exitBtnIndex == 2)
				{
					exitBtnIndex = 0;
				}
				break;
			case ComputerCardSwapEnum.SecondAndThird:
				if (exitBtnIndex == 2)
				{
					exitBtnIndex = 1;
				}
				else if (exitBtnIndex == 1)
				{
					exitBtnIndex = 2;
				}
				break;
		}
		// The cards are face down during swaps, so this only updates each card's flag; the button
		// shows again when that card is flipped up.
		for (var i = 0; i < cardList.Count; i++)
		{
			cardList[i].SetExitBtn(exitBtnIndex == i);
		}
	}
}
