/*
 * One card of the game. It toggles head and tail objects and keeps an exit-button flag that shows
 * only while the head is up. It also turns its two colliders on and off and forwards clicks to
 * callbacks set by the owning window.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class S2ComputerCardWindowCard : MonoBehaviour
{
	public Transform cardTrans;
	public GameObject cardHeadGO;
	public GameObject cardTailGO;
	public GameObject exitBtnGO;
	public Collider2D exitBtnColli;
	public Collider2D cardColli;

	public Action onCardClicked;
	public Action onExitBtnClicked;

	const float FLIP_CARD_ANIM_DURATION=0.5f;

	bool isExitBtnOn;

	public void Init()
	{
		cardHeadGO.SetActive(true);
		cardTailGO.SetActive(false);
		exitBtnGO.SetActive(false);
		exitBtnColli.enabled = false;
		cardColli.enabled = false;
	}

	public Tween FlipCard(bool isHeadOn)
	{
		// Squeezes X scale to zero, swaps faces at that midpoint, then restores the scale, one
		// second in total. The returned tween lets callers chain or join flips.
		var seq= DOTween.Sequence().SetId(this);
		seq.Append(cardTrans.DOScaleX(0, FLIP_CARD_ANIM_DURATION));
		seq.AppendCallback(() =>
		{
			FlipCardImmedi(isHeadOn);
		});
		seq.Append(cardTrans.DOScaleX(1, FLIP_CARD_ANIM_DURATION));
		return seq;
	}

	public void FlipCardImmedi(bool isHeadOn)
	{
		cardHeadGO.SetActive(isHeadOn);
		cardTailGO.SetActive(!isHeadOn);
		exitBtnGO.SetActive(isExitBtnOn&&isHeadOn);
	}

	public void SetExitBtn(bool isOn)
	{
		isExitBtnOn = isOn;
		exitBtnGO.SetActive(isOn && cardHeadGO.activeSelf);
	}

	public void SetExitBtnClickable(bool isOn)
	{
		exitBtnColli.enabled = isOn;
	}

	public void SetCardClickable(bool isOn)
	{
		cardColli.enabled = isOn;
	}

	public void ClickEvt_OnCardClicked()
	{
		onCardClicked?.Invoke();
	}

	public void ClickEvt_OnExitBtnClicked()
	{
		onExitBtnClicked?.Invoke();
	}
}
