/*
 * Slides two curtain RectTransforms horizontally as mirror images by building DOTween sequences.
 * Show moves them to x -222 and 222, and hide moves them to -941 and 941, always with y 0. Script
 * events read duration, playSfx and a continue action from the parameter dictionary, and run the
 * continuation when the tween completes. Every sequence is tagged with this object as its id, so
 * OnDestroy can kill any that are still running.
 */
using System;
using DG.Tweening;
using NORVATEC;
using UnityEngine;

public class StageCurtainController : BaseHUDController
{
	/// <summary>
	/// The left curtain uses the negated value, so both curtains mirror around x = 0.
	/// </summary>
	private const float RIGHT_CURTAIN_SHOW_POS = 222;
	private const float RIGHT_CURTAIN_HIDE_POS = 941;

	public float tweenDuration;

	public RectTransform leftCurtain;
	public RectTransform rightCurtain;

	public AudioSource hideAudioSource;
	public AudioSource showAudioSource;

	public void ScriptEvt_Show(StringObjectDictionary paramDict)
	{
		// A missing duration falls back to the inspector tweenDuration, and a missing playSfx to
		// true.
		var duration = paramDict.Get("duration", tweenDuration);
		var playSfx = paramDict.Get("playSfx", true);
		var doOnHaveShowed = paramDict.Get<Action>("continue", null);

		var showTween = ShowCurtain(duration, playSfx);
		// The continuation is attached to completion, so the caller's script resumes only after
		// both curtains stop.
		if ( showTween != null ) {
			// The += adds to any existing onComplete delegate instead of replacing it.
			showTween.onComplete += () => {
				doOnHaveShowed?.Invoke();
			};
		}
		else {
			doOnHaveShowed?.Invoke();
		}
	}

	public void ScriptEvt_Hide(StringObjectDictionary paramDict)
	{
		var duration = paramDict.Get("duration", tweenDuration);
		var playSfx = paramDict.Get("playSfx", true);
		var doOnHaveHided = paramDict.Get<Action>("continue", null);

		var hideTween = HideCurtain(duration, playSfx);
		if ( hideTween != null ) {
			hideTween.onComplete += () => {
				doOnHaveHided?.Invoke();
			};
		}
		else {
			doOnHaveHided?.Invoke();
		}
	}

	/// <summary>
	/// Through the single-argument overload, this parameterless call is also silent.
	/// </summary>
	public Tween ShowCurtain()
	{
		return ShowCurtain( tweenDuration );
	}

	public Tween HideCurtain()
	{
		return HideCurtain( tweenDuration );
	}

	/// <summary>
	/// A one-argument call resolves to this exact overload, not to the one with the optional
	/// parameter. So ShowCurtain(1f) plays no sound, while ShowCurtain(1f, true) and the script
	/// events default to sound.
	/// </summary>
	public Tween ShowCurtain(float duration)
	{
		return ShowCurtain(duration, false);
	}

	public Tween HideCurtain(float duration)
	{
		return HideCurtain(duration, false);
	}

	public Tween ShowCurtain(float duration, bool playSfx = true)
	{
		// The id is this component, which is what DOTween.Kill(this) in OnDestroy matches.
		var tween = DOTween.Sequence().SetId(this);

		if (playSfx) {
			// The sound callback is appended first, so it fires at the start of the sequence.
			tween.AppendCallback(() => {
				showAudioSource.Play();
			});
		}

		tween.Append(DOTween.To(() => leftCurtain.anchoredPosition,
			x => leftCurtain.anchoredPosition = x, new Vector2( -RIGHT_CURTAIN_SHOW_POS, 0), duration));

		// Join runs the right curtain alongside the left, so the whole sequence lasts about one
		// duration, not two.
		tween.Join(DOTween.To(() => rightCurtain.anchoredPosition,
			x => rightCurtain.anchoredPosition = x, new Vector2(RIGHT_CURTAIN_SHOW_POS, 0), duration));

		return tween;
	}

	public Tween HideCurtain(float duration, bool playSfx = true)
	{
		var tween = DOTween.Sequence().SetId(this);

		if (playSfx) {
			tween.AppendCallback(() => {
				hideAudioSource.Play();
			});
		}

		tween.Append(DOTween.To(() => leftCurtain.anchoredPosition,
			x => leftCurtain.anchoredPosition = x, new Vector2( -RIGHT_CURTAIN_HIDE_POS, 0), duration));

		tween.Join(DOTween.To(() => rightCurtain.anchoredPosition,
			x => rightCurtain.anchoredPosition = x, new Vector2(RIGHT_CURTAIN_HIDE_POS, 0), duration));

		return tween;
	}

	public void ResetCurtain()
	{
		// Snaps both curtains to their hidden positions at once, with no tween and no sound.
		leftCurtain.anchoredPosition = new Vector2( -RIGHT_CURTAIN_HIDE_POS, 0);
		rightCurtain.anchoredPosition = new Vector2(RIGHT_CURTAIN_HIDE_POS, 0);
	}

	void OnDestroy()
	{
		// With complete set to false, running sequences stop where they are and their onComplete
		// continuations do not run.
		DOTween.Kill(this, false);
	}

	enum CmdType
	{
		Show,
		Hide
	}
}
