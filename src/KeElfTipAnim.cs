/*
 * Runs a scripted character animation that gives hints in the prologue, by driving an Animator
 * through trigger names kept as constants. Script events from outside set triggers. Animation
 * events call back to play sounds, fire script events or resume the script. The order is: move up,
 * talk, ellipsis, start bubble, throw and move the light bubble, then move down. At the end the
 * instance destroys itself and notifies the prologue controller. While the pause menu is shown,
 * the animator speed is set to zero.
 */
using System;
using NORVATEC;
using UnityEngine;
using Zenject;

public class KeElfTipAnim : MonoBehaviour
{
	const string KEY_TALK = "Talk";
	const string KEY_STARTBUBBLE = "StartBubble";
	const string KEY_ENDBUBBLE = "EndBubble";
	const string KEY_MOVEDOWN = "MoveDown";
	const string KEY_MOVEUP = "MoveUp";
	const string KEY_ELLIPSIS = "Ellipsis";
	const string KEY_STOPTALKING = "StopTalking";
	const string KEY_STARTTALKING = "StartTalking";
	const string KEY_STARTMOVELIGHT = "StartMoveLight";

	private Animator _animator;
	private TipsController tipsBtnController;

	public AudioSource cutAudioSource;
	public AudioSource bubbleAudioSource;

	[Inject] SoundMgr soundMgr;
	[Inject] ScriptMgr scriptMgr;
	[Inject] TimeMgr timeMgr;
	[Inject] SceneInstanceManager sceneInstanceMgr;
	[Inject] HUDMgr hudMgr;

	PrologueGameController prologueGameController;
	Action continueAction;

	void Awake()
	{
		// This is resolved once in Awake by a fixed instance name, and
		// AnimEvt_OnElfMoveDownFinished relies on it.
		prologueGameController = sceneInstanceMgr.Get<PrologueGameController>("序幕");
	}

	void OnEnable()
	{
		// The Animator is fetched here rather than in Awake, so every trigger method needs the
		// component to have been enabled at least once.
		_animator = gameObject.GetComponent<Animator>();
		// These subscriptions are removed in OnDisable, so TimeMgr does not call into a disabled
		// or destroyed instance.
		timeMgr.OnPauseMenuShow += StopAnimation;
		timeMgr.OnPauseMenuHide += ResumeAnimation;
	}

	void OnDisable()
	{
		timeMgr.OnPauseMenuShow -= StopAnimation;
		timeMgr.OnPauseMenuHide -= ResumeAnimation;
	}

	public void ScriptEvt_OnElfMoveUp(StringObjectDictionary paramDict)
	{
		cutAudioSource.Play();
		_animator.SetTrigger(KEY_MOVEUP);
		// The continuation is stored, not run. It runs only when the move-up clip reports it has
		// finished. A missing key gives null, which the ?. call there skips.
		continueAction = paramDict.Get<Action>("continue", null);
	}

	public void AnimEvt_OnElfMoveUpFinished()
	{
		_animator.SetTrigger(KEY_TALK);
		// The talk trigger is set before the continuation runs, so any script resumed by the
		// continuation sees the character already talking.
		continueAction?.Invoke();
	}

	public void ScriptEvt_OnElfTalkFinished()
	{
		_animator.SetTrigger(KEY_ELLIPSIS);
	}

	public void ScriptEvt_OnEllipsisFinished()
	{
		_animator.SetTrigger(KEY_STARTBUBBLE);
	}

	public void AnimEvt_OnLightBubbleShowed()
	{
		soundMgr.PlaySfx("scene0_elf_trick_bulbshow", 0.8f);
	}
	
	public void AnimEvt_OnLightBubblePickUp()
	{
		soundMgr.PlaySfx("scene0_elf_trick_pickup", 0.8f);
	}

	public void AnimEvt_OnLightBubbleThrow()
	{
		soundMgr.PlaySfx("scene0_elf_trick_throw", 0.8f);
	}
	
	public void AnimEvt_OnLightBubbleThrowFinished()
	{
		scriptMgr.TriggerEvent("Prologue_ThrowLightBubbleEnd");
	}

	public void ScriptEvt_StartMoveBubble()
	{
		_animator.SetTrigger(KEY_STARTMOVELIGHT);
	}

	public void AnimEvt_OnBubbleMoveFinished()
	{
		bubbleAudioSource.Play();
		// The sound starts and the script event fires on the same frame that the move finishes.
		scriptMgr.TriggerEvent("Prologue_MoveLightBubbleEnd");
	}

	public void ScriptEvt_ElfStopTalking()
	{
		_animator.SetTrigger(KEY_STOPTALKING);
	}

	public void ScriptEvt_ElfStartTalking()
	{
		_animator.SetTrigger(KEY_STARTTALKING);
	}

	public void ScriptEvt_OnEndBubbleTalk()
	{
		_animator.SetTrigger(KEY_MOVEDOWN);
	}

	public void AnimEvt_OnElfMoveDownFinished()
	{
		// The instance is destroyed first. The notification then uses the controller captured in
		// Awake.
		sceneInstanceMgr.Destroy(this);
		prologueGameController.OnElfTipsAnimFinished();
	}

	public void StopAnimation()
	{
		// At speed zero the animator does not advance, so no animation events fire and the
		// scripted sequence waits while paused.
		_animator.speed = 0f;
	}

	public void ResumeAnimation()
	{
		_animator.speed = 1f;
	}

	public void AnimEvt_OnAnimFinished()
	{

	}

	public void AnimEvt_OnLightBubbleMoveFinished()
	{
	}
}
