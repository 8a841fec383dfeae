/*
 * Runs an ordered-click puzzle: the clickables must be pressed in list order, and each correct
 * click advances the animator by a numbered trigger. A wrong click plays a failure, locks the
 * clickables and speeds the animator up until its "Restart" event re-arms them. Other animator
 * events play sounds, switch on the moonball and shelf colliders in turn, and finally unlock the
 * background drag whose callback ends the part. Start locks every input before OnPartStart wires
 * them, and curIndex is the progress counter shared by the click and press-highlight handlers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fungus;
using UniRx;
using UnityEngine;
using Zenject;

public class StageSevenPartThree : StagePart
{
    public float rightX;
    public float bgDragDuration;
    public float bgDragTargetLength;
    public float animatorSpeedUpDuration;
    public float maxAnimatorSpeedUp;
    public Animator animator;
    public List<ClickableCollider2D> clickableList;
    public Draggable2D bgDraggable2D;
    public GameObject failGO;
    public ClickableCollider2D moonballColli;
    public ClickableCollider2D shelfColli;
    public List<SpriteRenderer> scaleUpSRList;
    public SpriteRenderer moonballScaleSR;
    public SpriteRenderer shelfScaleSR;

    /// <summary>
    /// Index of the next clickable expected in clickableList; reset to 0 on part start and on any
    /// out-of-order click.
    /// </summary>
    private int curIndex;
    
    [Inject]
    private TipsModule tipsModule;
    [Inject]
    private SoundMgr soundMgr;
    
    private List<string> paperCurmpleList = new List<string>()
    {
        "scene7_paper_crumple01",
        "scene7_paper_crumple02",
        "scene7_paper_crumple03",
    };

    /// <summary>
    /// Ramp on animator.speed after a failure; it is killed before a new ramp starts and on
    /// "Restart", where the speed goes back to 1.
    /// </summary>
    private Tween speedTween;

    private void Start()
    {
        bgDraggable2D.DragEnabled = false;
        clickableList.ForEach(clickable =>
        {
            clickable.enabled = false;
        });
        moonballColli.enabled = false;
        shelfColli.enabled = false;
        scaleUpSRList.ForEach(sr => sr.enabled = false);
    }

    public override void OnPartStart()
    {
        curIndex = 0;
        // Sound-only channel of the animator's events, and unlisted messages are ignored. State
        // changes come through the separate OnEventTriggeredByString handler attached further
        // down.
        animator.GetComponent<AnimEventHandler>().EventTriggeredStream.Subscribe(msg =>
        {
            switch (msg)
            {
                case "PaperCrumple":
                    soundMgr.PlaySfxRandom("S7P3PaperCrumple", paperCurmpleList, pitch:true);
                    break;
                case "YellowPaperBallScroll":
                    soundMgr.PlaySfx("scene7_paper_scroll");
                    break;
                case "PaperCabinetOpen":
                    soundMgr.PlaySfx("scene7_papercabinet_open");
                    break;
            }
        });
        clickableList.ForEach(clickable =>
        {
            clickable.SetEnabled(true);
            clickable.ClickStream.Subscribe(clickedTarget =>
            {
                int clickedIndex = clickableList.IndexOf(clickedTarget);
                // Only indices above curIndex fail. Example: with curIndex 2, clicking index 4
                // fails and resets progress, while clicking index 2 fires "3To4" and moves
                // curIndex to 3.
                if (clickedIndex > curIndex)
                {
                    animator.SetTrigger("Failed");
                    clickableList.ForEach(otherClickable => otherClickable.SetEnabled(false));
                    curIndex = 0;
                    speedTween?.Kill();
                    // Ramps animator.speed from its current value to maxAnimatorSpeedUp over
                    // animatorSpeedUpDuration, starting slowly under InQuart; the earlier ramp is
                    // killed first so two tweens never drive the speed at once.
                    speedTween = DOTween.To(() => animator.speed, value => animator.speed = value, maxAnimatorSpeedUp, animatorSpeedUpDuration)
                        .SetEase(Ease.InQuart);
                }
                else
                {
                    animator.SetTrigger($"{clickedIndex+1}To{clickedIndex+2}");
                    clickedTarget.SetEnabled(false);

                    curIndex += 1;
                }
            });

            clickable.PointerDownScaleStream.Subscribe(data =>
            {
                int clickableIndex = clickableList.IndexOf(data.Item1);
                // scaleUpSRList is indexed in parallel with clickableList, so it needs an entry
                // for every clickable. The enlarged sprite follows the press only for clickables
                // already reachable, and a later one stays hidden.
                if (clickableIndex <= curIndex)
                {
                    scaleUpSRList[clickableIndex].enabled = data.Item2;
                }
                else
                {
                    scaleUpSRList[clickableIndex].enabled = false;
                }
            });
        });

        moonballScaleSR.enabled = false;
        shelfScaleSR.enabled = false;
        // These two presses only mirror the pointer state onto their own sprite, with no order
        // check.
        moonballColli.PointerDownScaleStream.Subscribe(GetPointerDownScaleFunc(moonballScaleSR));
        shelfColli.PointerDownScaleStream.Subscribe(GetPointerDownScaleFunc(shelfScaleSR));
        animator.GetComponent<AnimEventHandler>().OnEventTriggeredByString += AnimEventHandler_OnEventTriggeredByString;
        moonballColli.ClickStream.Subscribe(clickedTarget =>
        {
            animator.SetTrigger("12To13");
            moonballColli.enabled = false;
            // Turning off both the component and its Collider2D makes this step fire once.
            moonballColli.GetComponent<Collider2D>().enabled = false;
        });
        shelfColli.ClickStream.Subscribe(clickedTarget =>
        {
            animator.SetTrigger("13To14");
            shelfColli.enabled = false;
            shelfColli.GetComponent<Collider2D>().enabled = false;
        });

        Action<System.ValueTuple<ClickableCollider2D, bool>> GetPointerDownScaleFunc(SpriteRenderer sr)
        {
            return data =>
            {
                bool isPointerDown = data.Item2;
                sr.enabled = isPointerDown;
            };
        }
        
        tipsModule.TipsStateVar.Value = TipsName.STAGESEVEN_P3WOODS;
        bgDraggable2D.BeginDragStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene7_background_liftup");
        });
    }
    
    private void AnimEventHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            // Re-arms the puzzle after the failure animation; curIndex was already reset by the
            // failing click.
            case "Restart":
                clickableList.ForEach(clickable =>
                {
                    clickable.SetEnabled(true);
                });
                animator.speed = 1;
                speedTween?.Kill();
                speedTween = null;
                break;
            case "EnableBallClickable":
                moonballColli.enabled = true;
                break;
            case "EnableShelfClickable":
                shelfColli.enabled = true;
                break;
            case "DragBG":
                {
                    bgDraggable2D.DragEnabled = true;
                    failGO.SetActive(false);
                    // Passes the background drag stream, target length, duration and bounds
                    // mirrored around rightX to S7DragOutOfBox; the callback turns the tips off
                    // and reports the part complete.
                    new S7DragOutOfBox(bgDraggable2D.DragStream.Select(data => data.Item1), bgDragTargetLength, bgDragDuration, rightX, -rightX,
                        rightX, -rightX,
                        () =>
                        {
                            tipsModule.TipsStateVar.Value = TipsName.OFF;
                            onPartComplete?.Invoke();
                        });
                }
                break;
        }
    }
}
