/*
 * A HUD hint bubble. TipsModule's state variable picks a content prefab loaded under
 * contentParent. Its cooldown variable, from 0 to 1, scales a mask and blocks clicks until it
 * reaches 1. Update advances the cooldown over the loaded content's duration. Two
 * LayerTokenEventProcessors show or hide the orange and blue bubble transitions from tokens added
 * for state OFF, cooldown and pointer hover. An accepted click starts a watching mode: the bubble
 * and an unmask image follow the mouse until a click or pointer exit ends it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using NORVATEC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TipsController : BaseHUDController, IHidable
{
	//音效
	private const string UI_MENU_SELECT = "ui_menu_select";

	const string LAYER_BUBBLE_COLOR_POINTER_ENTER = "PointerEnter";
	const string LAYER_BUBBLE_COLOR_STATE_OFF = "StateOff";
	const string LAYER_BUBBLE_COLOR_IN_COOL_DOWN = "InCooldown";

	public GameObject rootGO;

	public Vector3 unmaskOffset;

	public Animator bubbleButtonAnimtor;

	public RectTransform origBubblePosTrans;
	public RectTransform bubbleTrans;
	public RectTransform unmaskTrans;

	public Transform contentParent;

	public Image unmaskImage;

	public Image bubbleImage;

	public RectTransform coolDownMask;

	public GameObject coolDownGO;

	public Image coolDownBubbleImg;

	public BaseUITransitionComp orangeBubbleTransit;
	public BaseUITransitionComp blueBubbleTransit;
	public BaseUITransitionComp rootTransit;

	/// <summary>
	/// Set by OnAnimOn and OnAnimOff. While true, bubble clicks are ignored.
	/// </summary>
	private bool _isAnimOn;

	GameObject contentGO;

	/// <summary>
	/// True from an accepted bubble click until StopWatchingTips, and it makes Update move the
	/// bubble with the mouse.
	/// </summary>
	private bool isWatchingTips;

	public IObservable<Unit> ClickStream => clickStream;
	/// <summary>
	/// Emits once for each click that passes the animation and cooldown checks.
	/// </summary>
	Subject<Unit> clickStream = new Subject<Unit>();

	/// <summary>
	/// The full mask height, read in Awake. The shown height is this value times the cooldown.
	/// </summary>
	float origCoolDownMaskSizeDeltaY;

	LayerTokenEventProcessor orangeBubbleEP;
	LayerTokenEventProcessor blueBubbleEP;

	/// <summary>
	/// Each source of hiding or showing has its own token object, so removing one does not cancel
	/// another. The two pointer tokens share one layer, so hovering the area and hovering the
	/// bubble are tracked separately.
	/// </summary>
	object bubbleStateOffToken = new object();
	object bubbleInCooldownToken = new object();
	object bubblePointerEnterToken = new object();
	object bubblePointerEnterBubbleToken = new object();

	/// <summary>
	/// Null when the loaded content has no TipsContent, in which case Update uses 10 seconds.
	/// </summary>
	float? coolDownDuration;

	[Inject] SoundMgr soundMgr;
	[Inject] CursorMgr cursorMgr;
	[Inject] SceneInstanceManager sceneInstanceMgr;
	[Inject] TipsModule tipsModule;
	[Inject] ProgressModule progressModule;
	[Inject] SceneObjectManager sceneObjMgr;
	[Inject] TimeMgr timeMgr;
	[Inject(Id = "MainCamera")] LazyInject<Camera> mainCamera;

	void Awake()
	{
		unmaskImage.enabled = false;

		// This must be read before RefreshCoolDownMask at the end of Awake scales the mask.
		origCoolDownMaskSizeDeltaY = coolDownMask.sizeDelta.y;

		rootTransit.SetShowed();

		orangeBubbleTransit.SetHided();
		blueBubbleTransit.SetHided();

		// Both processors use the same layer names, so each AddToken or RemoveToken pair drives
		// both bubbles. They differ in the pointer layer's type and in their final layer.
		orangeBubbleEP = new LayerTokenEventProcessor(
			doShow: token => orangeBubbleTransit.StartShow(),
			doHide: token => orangeBubbleTransit.StartHide(),
			new List<LayerTokenEventProcessor.Config> {
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_STATE_OFF,
					LayerTokenEventProcessor.LayerType.Toggle),
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_IN_COOL_DOWN,
					LayerTokenEventProcessor.LayerType.Toggle),
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_POINTER_ENTER,
					LayerTokenEventProcessor.LayerType.EveryShowOrHideWork),
				new LayerTokenEventProcessor.Config("AlwaysOff",
					LayerTokenEventProcessor.LayerType.AlwaysDo),
			}
		);

		blueBubbleEP = new LayerTokenEventProcessor(
			doShow: token => blueBubbleTransit.StartShow(),
			doHide: token => blueBubbleTransit.StartHide(),
			new List<LayerTokenEventProcessor.Config> {
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_STATE_OFF,
					LayerTokenEventProcessor.LayerType.Toggle),
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_IN_COOL_DOWN,
					LayerTokenEventProcessor.LayerType.Toggle),
				new LayerTokenEventProcessor.Config(LAYER_BUBBLE_COLOR_POINTER_ENTER,
					LayerTokenEventProcessor.LayerType.Toggle),
				new LayerTokenEventProcessor.Config("AlwaysOn",
					LayerTokenEventProcessor.LayerType.AlwaysShow),
			}
		);

		// Applies the current cooldown right away, because the change listeners are only
		// registered later, in OnEnable.
		RefreshCoolDownMask(tipsModule.TipsCooldownVar.Value);
	}

	void OnEnable()
	{
		// The listeners are keyed by this, which is how OnDisable unregisters them.
		tipsModule.TipsStateVar.RegValueChange(this, (key, oldValue, newValue) => {
			Load(newValue);
		});

		tipsModule.TipsCooldownVar.RegValueChange(this, (key, oldValue, newValue) => {
			RefreshCoolDownMask(newValue);
		});
	}

	void OnDisable()
	{
		tipsModule.TipsStateVar.UnregValueChange(this);
		tipsModule.TipsCooldownVar.UnregValueChange(this);
	}

	void Start()
	{
		// A state set in Init already loads content through the OnEnable listener. In that case
		// Start skips loading, and otherwise it loads the current state and starts a full
		// cooldown.
		if ( contentGO == null ) {
			Load(tipsModule.TipsStateVar.Value);
			tipsModule.TipsCooldownVar.Value = 0f;
		}
	}

	void Update()
	{
		if ( isWatchingTips ) {
			// The mouse point is converted into each target's parent space separately, keeping
			// each target's own z.
			var inputWorldPos = mainCamera.Value.ScreenToWorldPoint(Input.mousePosition);

			var localPos = bubbleTrans.parent.InverseTransformPoint(inputWorldPos);

			bubbleTrans.localPosition = new Vector3(localPos.x, localPos.y, bubbleTrans.localPosition.z);

			localPos = unmaskTrans.parent.InverseTransformPoint(inputWorldPos);
			// The offset is added after conversion, so it is in the unmask parent's local units.
			unmaskTrans.localPosition = new Vector3(localPos.x, localPos.y, unmaskTrans.localPosition.z) + unmaskOffset;
		}

		// The cooldown does not progress while the state is OFF.
		if ( tipsModule.TipsStateVar.Value != TipsName.OFF ) {
			var cooldown = tipsModule.TipsCooldownVar;

			if ( cooldown.Value < 1f ) {
				// For a duration of 4, the speed is 0.25 per second, so a deltaTime of 0.5 adds
				// 0.125 and a value of 0 reaches 1 after 4 seconds of TimeMgr time. A duration of
				// 0 skips the division and finishes at once.
				var duration = coolDownDuration ?? 10f;

				if ( duration == 0f ) {
					cooldown.Value = 1f;
				}
				else {
					var speed = 1f / duration;
					// Changes reach RefreshCoolDownMask through the cooldown listener registered
					// in OnEnable.
					cooldown.Value =
						Mathf.Clamp(cooldown.Value + timeMgr.deltaTime * speed, 0f, 1f);
				}
			}
		}
	}

	void OnDestroy()
	{
		DestroyCurContent();

		// Clears the cursor state in case the object is destroyed while watching.
		cursorMgr.RemoveState(this);
	}

	public override void Init(StringObjectDictionary paramDict)
	{
		base.Init(paramDict);

		// A missing or empty state keeps the current state. A given one triggers Load through the
		// listener if the component is enabled.
		var initState = paramDict.Get<string>("state", null);

		if ( !string.IsNullOrEmpty(initState) ) {
			tipsModule.TipsStateVar.Value = initState;
		}
	}

	void DestroyCurContent()
	{
		if ( contentGO != null ) {
			sceneInstanceMgr.Destroy(contentGO);

			contentGO = null;
		}
	}

	public void ScriptEvt_BubbleBlink()
	{
		// The animator is enabled only while blinking. The stop trigger is set before it is
		// disabled again.
		bubbleButtonAnimtor.enabled = true;
		bubbleButtonAnimtor.SetTrigger("Blink");
	}

	public void ScriptEvt_BubbleStopBlink()
	{
		bubbleButtonAnimtor.SetTrigger("Stop");
		bubbleButtonAnimtor.enabled = false;
	}

	void Load(string targetContent)
	{
		DestroyCurContent();

		// OFF loads no prefab and only hides the bubbles through the state-off token. Update then
		// stops advancing the cooldown.
		if ( targetContent == TipsName.OFF ) {
			orangeBubbleEP.AddToken(bubbleStateOffToken, LAYER_BUBBLE_COLOR_STATE_OFF);
			blueBubbleEP.AddToken(bubbleStateOffToken, LAYER_BUBBLE_COLOR_STATE_OFF);

			return;
		}

		// For stage S, the content Hint gives Tips_S_Hint, while null, empty or Empty gives
		// Tips_S.
		var prefabName = string.IsNullOrEmpty(targetContent) || (targetContent == "Empty")
			? $"Tips_{progressModule.LatestStageEnum}"
			: $"Tips_{progressModule.LatestStageEnum}_{targetContent}";

		contentGO = sceneInstanceMgr.Get(prefabName, contentParent);

		// A failed load is only logged. The state-off token is still removed and the cooldown
		// duration falls back to null.
		if ( contentGO == null ) {
			Debug.LogError(
				$"Invalid Tips Value. curStage: {progressModule.LatestStageEnum} targetContent: {targetContent}");
		}

		orangeBubbleEP.RemoveToken(bubbleStateOffToken, LAYER_BUBBLE_COLOR_STATE_OFF);
		blueBubbleEP.RemoveToken(bubbleStateOffToken, LAYER_BUBBLE_COLOR_STATE_OFF);

		// The ?. lets a missing prefab reach the null branch below.
		var tips = contentGO?.GetComponent<TipsContent>();

		if ( tips == null ) {
			coolDownDuration = null;

			return;
		}

		coolDownDuration = tips.duration;
	}

	void RefreshCoolDownMask(float coolDown)
	{
		// For example, a full height of 100 and a cooldown of 0.3 give a mask height of 30.
		coolDownMask.sizeDelta =
			new Vector2(coolDownMask.sizeDelta.x, origCoolDownMaskSizeDeltaY * coolDown);

		// Whenever a refresh finds the cooldown complete, the blue transition restarts from
		// hidden, replaying its show.
		if ( !tipsModule.IsInCoolDown ) {
			blueBubbleTransit.SetHided();
			blueBubbleTransit.StartShow();

			coolDownBubbleImg.SetAlpha(1f);
			bubbleImage.SetAlpha(1f);

			orangeBubbleEP.RemoveToken(bubbleInCooldownToken, LAYER_BUBBLE_COLOR_IN_COOL_DOWN);
			blueBubbleEP.RemoveToken(bubbleInCooldownToken, LAYER_BUBBLE_COLOR_IN_COOL_DOWN);
		}
		else {
			orangeBubbleEP.AddToken(bubbleInCooldownToken, LAYER_BUBBLE_COLOR_IN_COOL_DOWN);
			blueBubbleEP.AddToken(bubbleInCooldownToken, LAYER_BUBBLE_COLOR_IN_COOL_DOWN);
		}
	}

	public void OnAnimOn()
	{
		_isAnimOn = true;
	}

	public void OnAnimOff()
	{
		_isAnimOn = false;
	}

	public void UIEvt_OnBubbleClicked()
	{
		// The analytics event is sent before the checks, so rejected clicks are also recorded with
		// the current cooldown value.
		GameAnalytics.NewDesignEvent($"ClickBubble:{tipsModule.TipsStateVar.Value}", tipsModule.TipsCooldownVar.Value );
		
		if ( _isAnimOn )
			return;

		if ( tipsModule.IsInCoolDown ) {
			return;
		}

		soundMgr.PlaySfx(UI_MENU_SELECT, 0.8f);

		isWatchingTips = true;

		// The cursor state is registered under this and is removed in StopWatchingTips and
		// OnDestroy.
		cursorMgr.AddState(this, CursorState.None, 5);

		// The -120 degree tilt over 0.2 seconds is undone by StopWatchingTips.
		bubbleTrans.transform.DORotate(new Vector3(0, 0, -120), 0.2f);
		unmaskImage.enabled = true;
		// These three changes are reversed one for one in StopWatchingTips.
		bubbleImage.raycastTarget = false;
		coolDownGO.SetActive(false);

		clickStream?.OnNext(Unit.Default);
	}

	public void UIEvt_OnPointerClick()
	{
		StopWatchingTips();
	}

	public void UIEvt_OnPointerMoveOut()
	{
		if ( isWatchingTips )
			StopWatchingTips();

		// Leaving the area clears the area hover token but not the bubble hover token.
		orangeBubbleEP.RemoveToken(bubblePointerEnterToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
		blueBubbleEP.RemoveToken(bubblePointerEnterToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
	}

	public void UIEvt_OnPointerEnter()
	{
		orangeBubbleEP.AddToken(bubblePointerEnterToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
		blueBubbleEP.AddToken(bubblePointerEnterToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
	}

	public void UIEvt_OnPointerEnterBubble()
	{
		orangeBubbleEP.AddToken(bubblePointerEnterBubbleToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
		blueBubbleEP.AddToken(bubblePointerEnterBubbleToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
	}

	public void UIEvt_OnPointerExitBubble()
	{
		orangeBubbleEP.RemoveToken(bubblePointerEnterBubbleToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
		blueBubbleEP.RemoveToken(bubblePointerEnterBubbleToken, LAYER_BUBBLE_COLOR_POINTER_ENTER);
	}

	void StopWatchingTips()
	{
		// The guard makes repeated calls, such as a click after the pointer has left, do nothing.
		if ( !isWatchingTips )
			return;

		isWatchingTips = false;
		cursorMgr.RemoveState(this);

		// Snaps the bubble back from following the mouse to its original anchored position.
		bubbleTrans.anchoredPosition = origBubblePosTrans.anchoredPosition;
		bubbleTrans.transform.DORotate(new Vector3(0, 0, 0), 0.2f);

		unmaskImage.enabled = false;
		bubbleImage.raycastTarget = true;
		coolDownGO.SetActive(true);
	}

	public void Hide(Action onDismissFinished)
	{
		// The callback is handed to the root transition and runs when the hide finishes.
		rootTransit.StartHide(onDismissFinished);
	}
}
