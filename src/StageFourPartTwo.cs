/*
 * Runs the next section of the ball puzzle, with an escalator, elevator, bird cage and shelf, and
 * chair. Clicks trigger prop animators, and the props' animation events set ball-animator
 * parameters that open the ball's path. One moving-up variable is shared with both escalator
 * button components and written by the click handlers. A flag limits escalator events to the time
 * the ball waits on the escalator. Listed objects stay hidden during the fade-in, and "Success"
 * hides them again before fading out and raising onPartComplete.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;

public class StageFourPartTwo : StagePart
{
    /// <summary>
    /// The same keys are passed to both PlaySfx and StopSfx, so a stop only matches a play that
    /// used the same string.
    /// </summary>
    private const string SFX_BUTTON = "scene4_escalator_button";
    private const string ESCALATOR_RUN_LOOP = "scene4_escalator_runloop";

    public Transform rootTrans;
    public SpriteObject spriteObj;

    public Animator ballAnimator;
    public AnimEventHandler ballAnimEvtHandler;

    public Collider2D chartColli;
    public Animator chartAnimator;

    public Animator computerAnimator;

    public Animator escalatorAnimator;
    public AnimEventHandler escalatorAnimEvtHandler;
    public Collider2D escalatorLeftButton;
    public Collider2D escalatorRightButton;
    public S4P2EscalatorBtn escalatorLeftBtn;
    public S4P2EscalatorBtn escalatorRightBtn;

    public Animator elevatorAnimator;
    public AnimEventHandler elevatorAnimEventHandler;
    public Collider2D elevatorColli;

    public Animator birdCageAnimator;
    public AnimEventHandler birdCageAnimEventHandler;
    public Collider2D shelfColli;
    public Collider2D leftHandrailColli;
    public Collider2D rightHandrailColli;

    public Animator chairAnimator;
    public AnimEventHandler chairAnimEventHandler;
    public Collider2D chairColli;

    public List<GameObject> closeGOBeforeFadeInFinished;

    public Action onPartFail;

    private bool ballInBucket = false;
    private bool modelReady = false;
    private bool statueReady = false;

    [Inject]
    private CursorMgr cursorMgr;

    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private TipsModule tipsModule;

    /// <summary>
    /// One instance is passed to both buttons in Start. It starts false, is set true by the left
    /// click and false by the right click.
    /// </summary>
    private IVariable<bool> isEscalatorMovingUpVar = new NoKeyVar<bool>(false);

    /// <summary>
    /// True between the ball's "WaitingForEscalator" and "MoveOutEscalator" messages; escalator
    /// events are ignored at other times.
    /// </summary>
    private bool isBallInEscalator = false;

    // Start is called before the first frame update
    public void Start()
    {
        ballAnimEvtHandler.OnEventTriggeredByString += BallAnimEvtHandler_OnEventTriggeredByString;
        elevatorAnimEventHandler.OnEventTriggeredByString += ElevatorAnimEventHandler_OnEventTriggeredByString;
        birdCageAnimEventHandler.OnEventTriggeredByString += BirdCageAnimEventHandler_OnEventTriggeredByString;
        chairAnimEventHandler.OnEventTriggeredByString += ChairAnimEventHandler_OnEventTriggeredByString;
        escalatorAnimEvtHandler.OnEventTriggeredByString += EscalatorAnimEvtHandler_OnEventTriggeredByString;

        // The completion callback runs about one second later. The synchronous deactivation
        // further down has already happened by then, so the listed objects are off during the
        // whole fade.
        spriteObj.Alpha = 0;
        spriteObj.DOAlpha(1.0f, 1.0f).OnComplete(() => {
            closeGOBeforeFadeInFinished.ForEach((go) => {
                go.SetActive(true);
            });
        });

        escalatorLeftBtn.Init(isEscalatorMovingUpVar);
        escalatorRightBtn.Init(isEscalatorMovingUpVar);

        closeGOBeforeFadeInFinished.ForEach((go) => {
            go.SetActive(false);
        });

        birdCageAnimator.SetBool("BirdOutside", true);

        // The run loop starts at Start with true as the last argument, and plays until
        // "MoveOutEscalator" or a button press stops it.
        soundMgr.PlaySfx(ESCALATOR_RUN_LOOP, 0.8f, true);
    }

    private void BallAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Fail":
                onPartFail?.Invoke();
                break;
            case "HitCupOnComputer":
                computerAnimator.SetTrigger("ToStateTwo");
                break;
            case "WaitingForEscalator":
                this.isBallInEscalator = true;
                break;
            // This re-enables the buttons that the escalator handler disabled once the ball
            // started riding.
            case "MoveOutEscalator":
                this.isBallInEscalator = false;
                escalatorLeftButton.enabled = true;
                escalatorRightButton.enabled = true;
                soundMgr.StopSfx(ESCALATOR_RUN_LOOP, 1.0f);
                break;
            case "EnterElevator":
                elevatorColli.enabled = false;
                elevatorAnimator.SetTrigger("BallEnter");
                break;
            case "EnterChair":
                chairColli.enabled = false;
                chairAnimator.SetTrigger("TakeBall");
                break;
            case "Success":
                // The listed objects are hidden before the fade. The sequence then matches the
                // fade-in timing: tips are off and onPartComplete fires at 1.0s, while the move to
                // local Y 14 runs from 0.5 to 1.5s.
                closeGOBeforeFadeInFinished.ForEach((go) => {
                    go.SetActive(false);
                });

                var seq = DOTween.Sequence();
                seq.SetId(this);

                seq
                    .Append(spriteObj.DOAlpha(0, 1.0f))
                    .AppendCallback(() => {
                        this.tipsModule.TipsStateVar.Value = TipsName.OFF;
                        onPartComplete?.Invoke();
                    })
                    .Insert(0.5f, rootTrans.DOLocalMoveY(14, 1.0f, false));

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A one-shot click: the chart collider is not re-enabled in this class.
    /// </summary>
    public void ClickEvt_OnClickChart()
    {
        chartAnimator.SetTrigger("ToStateTwo");
        chartColli.enabled = false;
        ballAnimator.SetTrigger("ChartModeDown");
    }

    /// <summary>
    /// This acts only while the ball waits and EscalatorState is still 0. Example: after a left
    /// click the variable is true, so the state becomes 1; otherwise it becomes -1. Nothing here
    /// sets the state back to 0, so later events leave it unchanged.
    /// </summary>
    private void EscalatorAnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        if (!this.isBallInEscalator) {
            return;
        }

        if (ballAnimator.GetInteger("EscalatorState") == 0)
        {
            if (isEscalatorMovingUpVar.Value)
            {
                ballAnimator.SetInteger("EscalatorState", 1);
                escalatorLeftButton.enabled = false;
                escalatorRightButton.enabled = false;
            }
            else
            {
                ballAnimator.SetInteger("EscalatorState", -1);
                escalatorLeftButton.enabled = false;
                escalatorRightButton.enabled = false;
            }
        }
    }

    /// <summary>
    /// Left sets moving up with Speed -1, and right sets the opposite with Speed 1. The run loop is
    /// stopped with 0 and replayed, so each press restarts it.
    /// </summary>
    public void ClickEvt_OnClickEscalatorLeft()
    {
        isEscalatorMovingUpVar.Value = true;
        escalatorAnimator.SetFloat("Speed", -1);
        soundMgr.PlaySfx(SFX_BUTTON, 0.8f, false);

        soundMgr.StopSfx(ESCALATOR_RUN_LOOP, 0);

        soundMgr.PlaySfx(ESCALATOR_RUN_LOOP, 0.8f, true);
    }

    public void ClickEvt_OnClickEscalatorRight()
    {
        isEscalatorMovingUpVar.Value = false;
        escalatorAnimator.SetFloat("Speed", 1);
        soundMgr.PlaySfx(SFX_BUTTON, 0.8f, false);

        soundMgr.StopSfx(ESCALATOR_RUN_LOOP, 0);
        
        soundMgr.PlaySfx(ESCALATOR_RUN_LOOP, 0.8f, true);
    }

    public void ClickEvt_OnClickElevator()
    {
        elevatorAnimator.SetTrigger("Open");
        soundMgr.PlaySfx(SFX_BUTTON, 0.8f, false);
    }

    /// <summary>
    /// ElevatorOpen mirrors the doors both ways. "BallOut" hands the ball on by setting BallEntered
    /// on the bird cage animator.
    /// </summary>
    private void ElevatorAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "Opened":
                ballAnimator.SetBool("ElevatorOpen", true);
                break;
            case "Closed":
                ballAnimator.SetBool("ElevatorOpen", false);
                break;
            case "BallEntered":
                elevatorAnimator.SetTrigger("Light");
                break;
            case "BallOut":
                birdCageAnimator.SetBool("BallEntered", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The shelf and both handrails are locked once the shelf door opens. The shelf comes back on
    /// "ShelfKnocking"; the handrails are not re-enabled in this class.
    /// </summary>
    public void ClickEvt_OnClickShelf()
    {
        birdCageAnimator.SetTrigger("ShelfDoorOpen");
        shelfColli.enabled = false;
        leftHandrailColli.enabled = false;
        rightHandrailColli.enabled = false;
    }

    public void ClickEvt_OnClickLeftHandrail()
    {
        HandRailSwitch();
    }

    public void ClickEvt_OnClickRightHandrail()
    {
        HandRailSwitch();
    }

    private void HandRailSwitch()
    {
        birdCageAnimator.SetTrigger("Switch");
    }

    /// <summary>
    /// "Shelf" and "Cage" both fire both reset triggers, in opposite order. They differ in
    /// BirdOutside, which starts true in Start, and "Shelf" also disables the shelf collider.
    /// </summary>
    private void BirdCageAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "Shelf":
                birdCageAnimator.SetTrigger("ResetShelf");
                birdCageAnimator.SetTrigger("ResetBirdCage");
                shelfColli.enabled = false;
                birdCageAnimator.SetBool("BirdOutside", false);
                break;
            case "Cage":
                birdCageAnimator.SetTrigger("ResetBirdCage");
                birdCageAnimator.SetTrigger("ResetShelf");
                birdCageAnimator.SetBool("BirdOutside", true);
                break;
            case "ShelfKnocking":
                shelfColli.enabled = true;
                break;
            case "ShelfOpened":
                ballAnimator.SetTrigger("ShelfOpen");
                break;
            default:
                break;
        }
    }

    public void ClickEvt_OnClickChair()
    {
        chairAnimator.SetTrigger("MoveDown");
        soundMgr.PlaySfx("scene4_barstool_holddown", 0.8f, false);
    }

    /// <summary>
    /// ChairReady is cleared as soon as the chair starts rising and set only when it is down, so
    /// the ball can enter only during the down phase.
    /// </summary>
    private void ChairAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "StartUp":
                ballAnimator.SetBool("ChairReady", false);
                break;
            case "Down":
                ballAnimator.SetBool("ChairReady", true);
                break;
            default:
                break;
        }
    }
}
