/*
 * Toggles a like icon between two sprites on each SwapSprite call, mirrors the state in LikeOn and
 * plays an on or off sound.
 */
using UnityEngine;
using UniRx;

public class StageTwoLikeController : MonoBehaviour
{
	public Sprite zeroSprite;
	public Sprite oneSprite;
	public SpriteRenderer currentSpriteRenderer;

	[Zenject.Inject]
	SoundMgr soundMgr;

	ReactiveProperty<bool> likeOn = new ReactiveProperty<bool>(false);

	public ReactiveProperty<bool> LikeOn => likeOn;

	public void SwapSprite()
	{
		// Any sprite other than zeroSprite counts as on, so that call switches it off.
		if (currentSpriteRenderer.sprite == zeroSprite)
		{
			likeOn.Value = true;
			currentSpriteRenderer.sprite = oneSprite;
			soundMgr.PlaySfx("scene2_like_on", 0.8f);
		}
		else
		{
			likeOn.Value = false;
			currentSpriteRenderer.sprite = zeroSprite;
			soundMgr.PlaySfx("scene2_like_off", 0.8f);
		}
	}
}
