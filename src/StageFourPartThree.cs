/*
 * Plays the stage's closing scene. An event from the start animation swaps in the root and
 * triggers the ball fall, and later root animation events play sounds and hand the ball over to
 * physics. Each ball click shrinks it one step through shrinkTargetList, and one click past the
 * last step pops it, fades the scene out and raises onPartComplete. Tweens are tagged with this,
 * so StagePart kills them on destroy.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniRx;
using NORVATEC.SpriteObject;
using UnityEngine;

public class StageFourPartThree : StagePart
{
    private float shrinkDuration = 0.2f;

    [Zenject.Inject]
    private ScriptMgr scriptMgr;
    [Zenject.Inject]
    private SoundMgr soundMgr;
    [Zenject.Inject]
    private ObjectPool objPool;

    private const string SFX_BALL_FALL = "scene4_ball_falling";
    private const string SFX_BALL_SINK = "scene4_ball_sinking";

    /// <summary>
    /// Scale factors relative to the original scale, read from the last entry to the first.
    /// </summary>
    public List<float> shrinkTargetList;

    public GameObject startGO;
    public AnimEventHandler startAnimEventHandler;
    public GameObject rootGO;
    public SpriteObject swimmingPoolSO;
    public SpriteObject backgroundSO;
    public SpriteObject ballSO;
    public GameObject ballGO;
    public Animator animator;
    public AnimEventHandler rootAnimEventHandler;
    public ClickableCollider2D ballClickable;
    public Rigidbody2D ballRigid;
    public List<ClickableCollider2D> blueBallList;

    private float origScale;
    private float shrinkTarget;
    /// <summary>
    /// Clicks left before the pop; it starts at the list count and counts down past zero to -1.
    /// </summary>
    private int ballShrinkTimes;

    private Action elfAnimOnComplete;

    public void Start ()
    {
        startAnimEventHandler.OnEventTriggeredByString += StartAnimEventHandler_OnEventTriggeredByString;
        rootGO.SetActive(false);
        startGO.SetActive(true);
        rootAnimEventHandler.OnEventTriggeredByString += RootAnimEventHandler_OnEventTriggeredByString;
        ballClickable.enabled = false;
        origScale = ballGO.transform.localScale.x;
        ballShrinkTimes = shrinkTargetList.Count;
        foreach (var blueball in blueBallList)
        {
            blueball.ClickStream.Subscribe(data =>
            {
                soundMgr.PlaySfx("scene4_blueball_touch", 0.8f);
            });
        }
    }

    /// <summary>
    /// Any string from the start animation triggers the switch.
    /// </summary>
    private void StartAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        rootGO.SetActive(true);
        startGO.SetActive(false);
        swimmingPoolSO.Alpha = 1;
        // The BallFall trigger goes through a tween tagged with this, so it is dropped if the part
        // is destroyed first.
        DOTween.Sequence().SetId(this).AppendCallback(() =>
        {
            animator.SetTrigger("BallFall");
        });
    }

    private void RootAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "OnBallFallPlaySfx":
                soundMgr.PlaySfx(SFX_BALL_FALL, 0.8f);
                break;
            case "OnBallSinkPlaySfx":
                soundMgr.PlaySfx(SFX_BALL_SINK, 0.8f);
                break;
            case "OnBallFocused":
                ballClickable.enabled = true;
                shrinkTarget = ballGO.transform.localScale.x;
                // The animator is stopped and the rigidbody made dynamic, so physics moves the
                // ball from here on.
                animator.enabled = false;
                ballRigid.bodyType = RigidbodyType2D.Dynamic;
                break;
            case "ScaleUp":
                soundMgr.PlaySfx("scene4_ballpool_collide", 0.8f);
                break;
            case "OnBallFallFinished":
                break;
        }
    }

    public void ClickEvt_BallClicked()
    {
        ballShrinkTimes--;
        // With three targets, clicks use indices 2, 1 and 0, and the fourth click pops the ball;
        // an empty list pops on the first click.
        if (ballShrinkTimes == -1)
        {
            soundMgr.PlaySfx("ui_general_bubble", 0.8f);
            ballGO.SetActive(false);
            DisappearEffectComponent.GenerateDisappearEffect(ballGO.transform.position, objPool);
            // A 1 s pause, then pool and ball fade together over 1 s, the background fades over 1
            // s, and the part completes.
            DOTween.Sequence().SetId(this).AppendInterval(1.0f).Append(swimmingPoolSO.DOAlpha(0, 1.0f)).Join(ballSO.DOAlpha(0, 1.0f)).Append(backgroundSO.DOAlpha(0, 1.0f)).AppendCallback(() =>
            {
                onPartComplete?.Invoke();
            });
            return;
        }
        soundMgr.PlaySfx("scene4_yellowball_touch", 0.8f);
        // Scales from origScale rather than the current scale, so the steps do not compound.
        shrinkTarget = origScale * shrinkTargetList[ballShrinkTimes];
        ballGO.transform.DOScale(shrinkTarget, shrinkDuration).SetId(this);
    }
}
