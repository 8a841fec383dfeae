/*
 * Drives the phone screen in stage two. The home button toggles an app frame open or closed with a
 * DOTween sequence, and dragging the app out slides it away and raises onAppMovedOut. During
 * either toggle, homeBtn is disabled until the sequence's callback runs. While the frame is open,
 * the feed drag and its colliders stay off. Every like change checks whether all like controllers
 * are on and, if so, sets an achievement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fungus;
using UniRx;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;

public class StageTwoPYQController : MonoBehaviour {
	public float appFrameAnimDuration;
	public StageTwoPYQDraggable2D draggable;
	public StageTwoAppDraggable2D appDraggable;
	public Animator pyqAnimator;
	public RendererOrderSetter rendererOrderSetter;
	public SpriteObject appFrameSO;

	public Transform appParent;

	public ClickableCollider2D homeBtn;
	public Collider2D appColli;
	public SpriteRenderer homeBG;
	/// <summary>
	/// Local position the app parent moves to when the frame opens; closing returns it to zero.
	/// </summary>
	private Vector3 APP_PARENT_HOME_TARGET_POS = new Vector3(0.03f, 0.26f, 0);
	/// <summary>
	/// Local position the app slides to when it is dragged out.
	/// </summary>
	private Vector3 APP_PARENT_MOVE_TARGET_POS = new Vector3(0.55f, 3.33f, 0);
	private const float APP_PARENT_TARGET_SCALE = 0.55806f;
	private bool appFrameShowed = false;

	[Inject] private SoundMgr soundMgr;
	[Inject] private AchievementManager achievementMgr;
	public List<Collider2D> pyqColliList = new List<Collider2D>();
	public List<StageTwoLikeController> likeCtrlerList = new List<StageTwoLikeController>();
	public Action onAppMovedOut;

	// Start is called before the first frame update
	void Start() {
		// The first drag of the feed disables pyqAnimator.
		draggable.firstStartDrag = FirstStartDrag;
		appDraggable.onAppMovedOut = OnAppMoveOut;
		appFrameSO.Alpha = 0f;
		appColli.enabled = false;

		foreach (var ctrler in likeCtrlerList) {
			ctrler.LikeOn.Subscribe((like) => {
				// Checked on every like change; the achievement is set only when every controller
				// in the list reports liked.
				if (likeCtrlerList.All(likeCtrler => likeCtrler.LikeOn.Value)) {
					achievementMgr.SetAchievement(AchievementEnum.Challenge_S2Like, 1,SetOperator.Assign); 
				}
			});	
		}
	}

	void FirstStartDrag() {
		pyqAnimator.enabled = false;
	}

	void OnAppMoveOut() {
		// Disables the feed drag, the app drag and the home button, and none of them is re-enabled
		// here, so moving the app out is one-way.
		draggable.enabled = false;
		appDraggable.enabled = false;
		homeBtn.enabled = false;
		appParent.DOLocalMove(APP_PARENT_MOVE_TARGET_POS, 1)
			.OnComplete(() => {
				soundMgr.PlaySfx("scene2_menu_slideaway");
				// onAppMovedOut fires only after the one-second slide finishes; the home
				// background and button then fade over half a second.
				onAppMovedOut?.Invoke();
				homeBG.DOFade(0, 0.5f);
				homeBtn.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
			});
	}

	public void ClickEvt_OnHomeBtnClicked() {
		if (!appFrameShowed) {
			//开启App框
			homeBtn.enabled = false;
			appFrameShowed = true;
			// Raises render order by 2 while the frame is open; the closing sequence's callback
			// restores it with an offset of 0.
			rendererOrderSetter.ApplyOffset(2);
			draggable.enabled = false;
			draggable.GetComponent<Collider2D>().enabled = false;
			pyqColliList.ForEach((colli) => {
				colli.enabled = false;
			});
			var seq = DOTween.Sequence();
			seq.Append(appFrameSO.DOAlpha(1f, appFrameAnimDuration));
			seq.Join(appParent.DOScale(APP_PARENT_TARGET_SCALE, appFrameAnimDuration));
			seq.Join(appParent.DOLocalMove(APP_PARENT_HOME_TARGET_POS, appFrameAnimDuration));
			// Input returns only after the alpha, scale and move tweens, which run in parallel for
			// appFrameAnimDuration, have all finished.
			seq.AppendCallback(() => {
				homeBtn.enabled = true;
				appDraggable.enabled = true;
				appColli.enabled = true;
			});
		}
		else {
			//关闭App框
			homeBtn.enabled = false;
			appFrameShowed = false;
			appDraggable.enabled = false;
			appColli.enabled = false;
			var seq = DOTween.Sequence();
			seq.Append(appFrameSO.DOAlpha(0f, appFrameAnimDuration));
			seq.Join(appParent.DOScale(Vector3.one, appFrameAnimDuration));
			seq.Join(appParent.DOLocalMove(Vector3.zero, appFrameAnimDuration));
			seq.AppendCallback(() => {
				draggable.enabled = true;
				draggable.GetComponent<Collider2D>().enabled = true;
				pyqColliList.ForEach((colli) => {
					colli.enabled = true;
				});
				rendererOrderSetter.ApplyOffset(0);
				homeBtn.enabled = true;
			});
		}
	}
}
