/*
 * Drives stage six, where the user moves water between containers so a fish can travel toward a
 * fish tank and then break out of it. Water clicks move one unit from the container recorded in
 * waterPosQueue into the clicked one. The fish animator is triggered, and it calls back through
 * "Next" to re-enable input. Once "ReachFishTank" arrives, state becomes 1, and later clicks crack
 * the tank one sprite at a time. Completion needs both the ending track's timer and the tank
 * animator's "Complete" event.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class StageSixController : BaseStageController
{
    public List<S6Water> waterList;
    public List<ClickableCollider2D> waterClickables;
    public ClickableCollider2D fishTankClickable;
    public Animator fishAnimator;
    public AnimEventHandler fishAnimEventHandler;
    public List<GameObject> fishTankCrackSpriteList;
    public Animator fishTankWaterAnim;
    public AnimEventHandler fishTankAnimEventHandler;
    public List<GameObject> deactiveGOsAtStart;
    public ClickableCollider2D fishClickable;
    public List<string> waterUpSfxList;
    public List<string> glassCrackSfxList;

    /// <summary>
    /// Records the container that last received water, which is the source for the next move. It
    /// holds one entry except after the final move.
    /// </summary>
    private Queue<int> waterPosQueue = new Queue<int>();

    /// <summary>
    /// This is the index of the container the fish is heading to next. It starts at 1 and
    /// increments after each successful step.
    /// </summary>
    private int target;
    /// <summary>
    /// State 0 means moving water. State 1 means knocking on the tank.
    /// </summary>
    private int state;
    private bool inputAvailable;
    /// <summary>
    /// The count starts at -1 so the first knock increments it to 0 and shows the first crack
    /// sprite.
    /// </summary>
    private int fishTankClickedTimes = -1;

    /// <summary>
    /// Receives 1 from the tank animator and 0 from the ending timer.
    /// </summary>
    private Subject<int> completeStream = new Subject<int>();

    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private TipsModule tipsModule;

    private void Start()
    {
        for (int i = 0; i < waterList.Count; i++)
        {
            waterList[i].SetWaterVolume(0);
            // A per-iteration copy, so each callback passes its own index instead of the loop's
            // final value.
            var iCopy = i;
            waterList[i].OnClicked = () =>
            {
                OnWaterClicked(iCopy);
            };
        }

        // The first container starts filled to its highest position index, and the queue records
        // it as the source.
        waterList[0].SetWaterVolume(waterList[0].posList.Count - 1);
        waterPosQueue.Enqueue(0);
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(2f);
        sequence.AppendCallback(() => fishAnimator.SetTrigger("Next"));

        target = 1;
        fishAnimEventHandler.OnEventTriggeredByString += FishAnimEventHandler_OnEventTriggeredByString;
        fishTankAnimEventHandler.OnEventTriggeredByString += FishTankAnimEventHandler_OnEventTriggeredByString;
        state = 0;
        fishTankClickable.enabled = false;
        fishTankWaterAnim.enabled = false;
        fishTankWaterAnim.gameObject.SetActive(false);
        deactiveGOsAtStart.ForEach(go => go.SetActive(false));

        fishClickable.SetEnabled(false);
        fishClickable.ClickStream.Subscribe(_ =>
        {
            fishTankWaterAnim.SetTrigger("FishClicked");
        });

        soundMgr.PlayBgm("scene6_amb_ocean_loop", 0.8f, true, 0f, 0f, inToken: this);
        // Distinct followed by Skip(1) fires onComplete on the second different value. That means
        // both 0 and 1 must arrive, in either order, and repeats of the same value are ignored.
        completeStream.Distinct()
            .Skip(1)
            .Subscribe(_ => onComplete?.Invoke());
    }

    private void OnDisable()
    {
        soundMgr.StopBgmsByToken(this);
    }

    private void OnWaterClicked(int index)
    {
        if (inputAvailable == false)
        {
            return;
        }
        if (state == 0)
        {
            var nextWater = waterList[index];
            // A click is ignored if the clicked container is full or is the container the water
            // would come from.
            if (nextWater.IsFull)
            {
                return;
            }
            var previousPos = waterPosQueue.Peek();
            if (previousPos == index)
            {
                return;
            }

            var result = nextWater.AddWater(1);
            soundMgr.PlaySfx(waterUpSfxList[index], 0.8f);
            waterPosQueue.Dequeue();
            waterList[previousPos].RemoveWater();

            // Reaching the last container needs only a matching index, regardless of AddWater's
            // result. This branch leaves the queue empty.
            if (target == waterList.Count - 1 && target == index)
            {
                inputAvailable = false;
                fishAnimator.SetTrigger("Next");
            }
            else if (target == index && result == true)
            {
                inputAvailable = false;
                // The source is reset to the container before the current target. For example,
                // with target 1 the queue becomes [0] and the target becomes 2.
                var tmpTarget = target - 1;
                waterPosQueue.Clear();
                waterPosQueue.Enqueue(tmpTarget);
                fishAnimator.SetTrigger("Next");
                ++target;
                if (target == 5)
                {
                    fishTankClickable.enabled = true;
                }
                if (target == 2)
                {
                    soundMgr.PlayBgm("scene6_amb_roomtone_loop", 0.8f, true, 0f, 1f, inToken: this);
                }
            }
            else
            {
                waterPosQueue.Enqueue(index);
            }
            soundMgr.StopBgm("scene6_fish_swim_loop");
        }
        else
        {
            soundMgr.PlaySfx("scene6_aquarium_knock", 0.8f);

            ++fishTankClickedTimes;
            // Each knock within range shows only its own crack sprite. glassCrackSfxList is
            // indexed the same way, so it needs at least as many entries as there are sprites.
            if (fishTankClickedTimes < fishTankCrackSpriteList.Count)
            {
                soundMgr.PlaySfx(glassCrackSfxList[fishTankClickedTimes], 0.8f);

                for (int i = 0; i < fishTankCrackSpriteList.Count; i++)
                {
                    fishTankCrackSpriteList[i].SetActive(i == fishTankClickedTimes);
                }
            }
            else
            {
                // The knock after the last crack sprite breaks the tank. It starts the water
                // animation and the ending track, then emits 0 once the track's length has
                // elapsed.
                fishTankClickable.enabled = false;
                fishTankWaterAnim.gameObject.SetActive(true);
                fishTankWaterAnim.enabled = true;
                soundMgr.StopBgm("scene6_fish_swim_loop");
                soundMgr.StopBgm("scene6_amb_ocean_loop", 1);
                soundMgr.PlayBgm("失眠-第六幕 ending_1117_3", 0.8f, false);

                var length = soundMgr.GetSoundLength("失眠-第六幕 ending_1117_3");
                DOTween.Sequence()
                .AppendInterval(length)
                .AppendCallback(() => completeStream.OnNext(0))
                .SetId(this);
            }
        }
    }

    private void FishAnimEventHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Next":
                inputAvailable = true;
                // The swim loop gets louder as the fish advances. For example, target 3 gives a
                // volume of 0.3.
                var volume = 0.1f * target;
                soundMgr.PlayBgm("scene6_fish_swim_loop", volume, true, 0f, 0f, this);
                //開啟提示
                tipsModule.TipsStateVar.Value = TipsName.STAGESIX_FISHDIRECTION;
                break;
            case "AddWaterToFishTank":
                // One unit moves from the second-to-last container into the last one.
                waterList[waterList.Count - 1].AddWater(1);
                waterList[waterList.Count - 2].RemoveWater();
                break;
            case "ReachFishTank":
                inputAvailable = true;
                // Switching to state 1 sends all later clicks to the tank-knocking branch, and the
                // water clickables are disabled.
                state = 1;
                soundMgr.PlayBgm("scene6_fish_swim_loop", 0.7f, true, 0f, 0f, inToken: this);
                waterClickables.ForEach(clickable => clickable.enabled = false);
                //關閉提示
                tipsModule.TipsStateVar.Value = TipsName.OFF;
                break;
            default:
                break;
        }
    }

    private void FishTankAnimEventHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "WaitForClick":
                // The fish becomes clickable here. A click sends "FishClicked" to the tank
                // animator.
                fishClickable.SetEnabled(true);
                break;
            case "Complete":
                completeStream.OnNext(1);
                break;
            default:
                break;
        }
    }
}
