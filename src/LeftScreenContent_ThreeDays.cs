/*
 * Plays a three-day sequence on two Animators and keeps the sound effects in step with it. Script
 * commands arrive through SetParam. Each 按闹钟 command advances curDay and changes the main
 * animator's speed for later days. Animation events then call the AnimEvt_ methods in a fixed
 * order. Each of those methods stops the clip started by the previous stage before starting its
 * own, and curDay picks that day's clip. Clock and completion events are passed to the script
 * manager as named events.
 */
using System.Collections.Generic;
using PELTARO.Game.Menu;
using NORVATEC;
using UnityEngine;
using Zenject;

public class LeftScreenContent_ThreeDays : LeftScreenContent
{
    public Animator animator;
    public Animator faceAnimator;

    public float day2AnimatorSpeed;
    public float day3AnimatorSpeed;

    /// <summary>
    /// Counts handled 按闹钟 commands, starting from 0. The sound events index their lists with curDay
    /// - 1, so day 1 uses entry 0 and the three entries cover days 1 to 3.
    /// </summary>
    int curDay;

    [Inject] ScriptMgr scriptMgr = default;
    [Inject] CursorMgr cursorMgr = default;
    [Inject] SoundMgr soundMgr = default;

    List<string> gameSfxList = new List<string>() { "threedays_playgame_1", "threedays_playgame_2", "threedays_playgame_3" };
    List<string> officeSfxList = new List<string>() { "threedays_office_1", "threedays_office_2", "threedays_office_1" };
    List<string> daySubwaySfxList = new List<string>() { "threedays_subway_1", "threedays_subway_2", "threedays_subway_3" };
    List<string> nightSubwaySfxList = new List<string>() { "threedays_subway_night", "threedays_subway_night", "threedays_subway_night" };

    const string toothbrushSfx = "threedays_toothbrush";
    const string waterTipSfx = "threedays_watertip";
    const string ambSfx = "threedays_amb_night_tiktok";
    const string birdSfx = "end_amb_birdchirp";
    const string urbanTrafficSfx = "threedays_amb_urbantraffic_day";

    void OnEnable()
    {
        // The cursor state is keyed by this component, so OnDisable removes exactly that state.
        cursorMgr.AddState(this, CursorState.None, 5);
    }

    void OnDisable()
    {
        cursorMgr.RemoveState(this);
    }

    public override void SetParam(string param, System.Action _onComplete = null)
    {
        switch (param)
        {
            case "天亮了":
                animator.SetTrigger("天亮了");
                break;

            case "按闹钟":
                animator.SetTrigger("按闹钟");
                faceAnimator.SetTrigger("按闹钟");

                // The animators get the count from before the increment. The first alarm sends 0
                // and leaves the speed unchanged. The second sends 1 and applies
                // day2AnimatorSpeed. The third sends 2 and applies day3AnimatorSpeed.
                animator.SetInteger("天数", curDay);
                faceAnimator.SetInteger("天数", curDay);
                curDay++;
                if (curDay == 2)
                {
                    animator.speed = day2AnimatorSpeed;
                }
                else if(curDay == 3)
                {
                    animator.speed = day3AnimatorSpeed;
                }
                break;
        }

        // This runs for every param, including ones that no case matches.
        if (_onComplete != null)
        {
            _onComplete();
        }
    }

    public void AnimEvt_ShowClock()
    {
        scriptMgr.TriggerEvent("ThreeDays_OnClockShow");
    }

    public void AnimEvt_ThreeDaysFinished()
    {
        scriptMgr.TriggerEvent("ThreeDays_OnAnimComplete");
    }

    // SFX

    public void AnimEvt_DayStart()
    {
        faceAnimator.SetTrigger("准备工作");

        // Clears the night ambience and the looping sunrise birds and traffic left over from the
        // previous day.
        soundMgr.StopBgm(ambSfx, 0);
        soundMgr.StopSfx(birdSfx, 0);
        soundMgr.StopSfx(urbanTrafficSfx, 0);

        soundMgr.PlaySfx(toothbrushSfx, volume:0.8f);
    }

    public void AnimEvt_DaySubway()
    {
        soundMgr.StopSfx(toothbrushSfx);

        soundMgr.PlaySfx(daySubwaySfxList[curDay - 1], volume: 0.8f);
    }

    public void AnimEvt_DayWork()
    {
        soundMgr.StopSfx(daySubwaySfxList[curDay - 1]);

        soundMgr.PlaySfx(officeSfxList[curDay - 1], volume: 0.8f);
    }

    public void AnimEvt_NightSubway()
    {
        soundMgr.StopSfx(officeSfxList[curDay - 1]);

        soundMgr.PlaySfx(nightSubwaySfxList[curDay - 1], volume: 0.4f);
    }

    public void AnimEvt_NightBathroom()
    {
        soundMgr.StopSfx(nightSubwaySfxList[curDay - 1]);

        soundMgr.PlaySfx(waterTipSfx, volume: 0.8f);
    }

    public void AnimEvt_NightPlayGame()
    {
        soundMgr.StopSfx(waterTipSfx);

        soundMgr.PlaySfx(gameSfxList[curDay - 1], volume: 0.8f);

        soundMgr.PlayBgm(ambSfx, 0.6f);
    }

    public void AnimEvt_GoodNight()
    {
        faceAnimator.SetTrigger("准备睡觉");
    }

    public void AnimEvt_DayFinished()
    {
        // Returns the animator to normal speed. The next 按闹钟 raises it again for days 2 and 3.
        animator.speed = 1f;

        soundMgr.StopSfx(gameSfxList[curDay - 1]);
    }


    public void AnimEvt_SunriseBirdSing()
    {
        soundMgr.PlaySfx(birdSfx, 0.8f, loop: true, delay: 1);
    }

    public void AnimEvt_SunriseTrafficSing()
    {
        soundMgr.PlaySfx(urbanTrafficSfx, 0.8f, loop: true, delay: 4);
    }

}
