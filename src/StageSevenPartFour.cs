/*
 * Runs a clay ball puzzle and the ending that follows it. colorClickableList, colorAnimatorList,
 * animEventHandlerList, sfxInfoList and the status list are matched by index, so a click or
 * animation event for ball i reads and writes the tuple at i. Animation events report when a ball
 * enters or leaves the answer area. Clicking a ball inside the area locks it as pressed, while a
 * later click outside only pauses or resumes its animation. When every ball is pressed, the balls
 * vanish one by one and the end animation appears; its events play shelf footsteps and, on
 * Complete, end the part.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

public class StageSevenPartFour : StagePart
{
    public List<ClickableCollider2D> colorClickableList;
    public List<Animator> colorAnimatorList;
    public List<AnimEventHandler> animEventHandlerList = new List<AnimEventHandler>();
    public Animator endAnimator;
    public AnimEventHandler endAnimEvtHandler;
    public GameObject clickGO;
    public ClickableCollider2D boxClickable;

    /// <summary>
    /// Status per ball: enabled means the ball is in the answer area, pressed means it was locked
    /// in there, and clickedEver means its first click has started it. Entries are only added in
    /// OnPartStart, so the list is empty before the part starts.
    /// </summary>
    List<(bool enabled, bool pressed, bool clickedEver)> colorAnswerStatusList = new List<(bool enabled, bool pressed, bool clickedEver)>();

    [Inject]
    ObjectPool objPool;
    [Inject]
    TipsModule tipsModule;
    [Inject]
    SoundMgr soundMgr;

    class ClayballSfxInfo
    {
        public string start;
        public string pause;

        public ClayballSfxInfo(string start, string pause)
        {
            this.start = start;
            this.pause = pause;
        }
    }

    /// <summary>
    /// Start and stop sounds for each ball, matched by index with colorClickableList.
    /// </summary>
    List<ClayballSfxInfo> sfxInfoList = new List<ClayballSfxInfo>()
    {
        new ClayballSfxInfo("scene7_clayball_orange", "scene7_clayball_orange_stop"),
        new ClayballSfxInfo("scene7_clayball_blue", "scene7_clayball_blue_stop"),
        new ClayballSfxInfo("scene7_clayball_white", "scene7_clayball_white_stop")
    };

    void Start()
    {
        colorClickableList.ForEach(clickable2D =>
        {
            clickable2D.SetEnabled(false);
        });
        endAnimator.gameObject.SetActive(false);
        endAnimEvtHandler.OnEventTriggeredByString += EndAnimEvtHandler_OnEventTriggeredByString;
        // First() keeps only the first box click, so the Leave trigger is set once.
        boxClickable.ClickStream.First().Subscribe(_ =>
        {
            endAnimator.SetTrigger("Leave");
        });
    }

    /// <summary>
    /// Messages other than the four cases below are ignored.
    /// </summary>
    private void EndAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch(msg)
        {
            case "ShelfStep1":
                soundMgr.PlaySfx("scene7_fs_bare01", 0.8f);
                break;
            case "ShelfStep2":
                soundMgr.PlaySfx("scene7_fs_bare02", 0.8f);
                break;
            case "ShelfStep3":
                soundMgr.PlaySfx("scene7_fs_bare03", 0.8f);
                break;
            case "Complete":
                onPartComplete?.Invoke();
                break;
        }
    }

    /// <summary>
    /// Subscriptions and status entries are created here rather than in Start, so this method is
    /// expected to run once per part.
    /// </summary>
    public override void OnPartStart()
    {
        base.OnPartStart();
        colorClickableList.ForEach(clickable2D =>
        {
            clickable2D.SetEnabled(true);
            clickable2D.ClickStream.Subscribe(clickedTarget =>
            {
                // The index is found from the clicked object, which relies on each clickable
                // appearing only once in the list.
                int selectedIndex = colorClickableList.IndexOf(clickedTarget);
                Animator selectedAnimator = colorAnimatorList[selectedIndex];
                var selectedAnswerStatus = colorAnswerStatusList[selectedIndex];

                // On the first click the ball plays its start sound, gets the Clicked trigger and
                // records clickedEver, while enabled and pressed keep their values.
                if(!selectedAnswerStatus.clickedEver)
                {
                    soundMgr.PlaySfx(sfxInfoList[selectedIndex].start, 0.8f);
                    selectedAnimator.SetTrigger("Clicked");
                    colorAnswerStatusList[selectedIndex] = (selectedAnswerStatus.enabled, selectedAnswerStatus.pressed, true);
                }
                else
                {
                    // A later click outside the answer area switches the animator speed between 0
                    // and 1, and plays the stop sound only when pausing.
                    if (!selectedAnswerStatus.enabled)
                    {
                        bool isPaused = selectedAnimator.speed == 0;
                        if (!isPaused)
                            soundMgr.PlaySfx(sfxInfoList[selectedIndex].pause, 0.8f);

                        selectedAnimator.speed = isPaused ? 1 : 0;
                    }
                    else
                    {
                        // A click inside the area locks the ball as pressed, plays the stop sound,
                        // triggers Clicked and disables the clickable until an animation event
                        // turns it back on.
                        soundMgr.PlaySfx(sfxInfoList[selectedIndex].pause, 0.8f);
                        colorAnswerStatusList[selectedIndex] = (selectedAnswerStatus.enabled, true, selectedAnswerStatus.clickedEver);
                        selectedAnimator.SetTrigger("Clicked");
                        clickedTarget.SetEnabled(false);
                    }
                }
            });

            // The status entry is added in the same iteration as the subscription, which keeps the
            // list aligned with colorClickableList.
            colorAnswerStatusList.Add((false, false, false));
        });

        animEventHandlerList.ForEach(animEvtHandler =>
        {
            var selectedAnimEvtHandler = animEvtHandler;
            animEvtHandler.OnEventTriggeredByString += msg =>
            {
                // Looking up the captured handler links this event to the ball at the same
                // position in the other lists.
                int selectedIndex = animEventHandlerList.IndexOf(selectedAnimEvtHandler);
                var selectedAnswerStatus = colorAnswerStatusList[selectedIndex];
                var selectedColorAnimator = colorAnimatorList[selectedIndex];
                var selectedClickable = colorClickableList[selectedIndex];

                switch(msg)
                {
                    case "IntoAnswerArea":
                        // Entering the area sets enabled and clears pressed, and keeps
                        // clickedEver.
                        colorAnswerStatusList[selectedIndex] = (true, false, selectedAnswerStatus.clickedEver);
                        break;
                    case "OutOfAnswerArea":
                        // On leaving, only a ball that is not pressed has its status reset and its
                        // clickable re-enabled; a pressed ball keeps its status and stays
                        // disabled.
                        if(!colorAnswerStatusList[selectedIndex].pressed)
                            colorAnswerStatusList[selectedIndex] = (false, false, selectedAnswerStatus.clickedEver);
                        else
                            break;
                        selectedClickable.SetEnabled(true);
                        break;
                    case "Clicked":
                        // All balls must be pressed; for example, with statuses pressed, pressed,
                        // not pressed, the loop stops at the third, and this ball's clickable is
                        // re-enabled instead.
                        bool allComplete = true;
                        foreach (var it in colorAnswerStatusList)
                        {
                            if(!it.pressed)
                            {
                                allComplete = false;
                                break;
                            }
                        }

                        if(allComplete)
                        {
                            tipsModule.TipsStateVar.Value = TipsName.OFF;
                            colorClickableList.ForEach(clickable2D =>
                            {
                                clickable2D.SetEnabled(false);
                            });
                            // After a 1-second wait the balls vanish in list order, 0.5 seconds
                            // apart, each leaving a pooled disappear effect; with three balls they
                            // vanish at 1, 1.5 and 2 seconds, and the end animator appears at 2.5
                            // seconds.
                            var seq = DOTween.Sequence().SetId(this);
                            seq.AppendInterval(1f);
                            for (int clickableIndex = 0; clickableIndex < colorClickableList.Count; clickableIndex++)
                            {
                                // The loop index is copied so each callback hides its own ball.
                                int colorClickableIndex = clickableIndex;
                                seq.AppendCallback(() =>
                                {
                                    var comp = colorClickableList[colorClickableIndex];
                                    DisappearEffectComponent.GenerateDisappearEffect(comp.transform.position, objPool);
                                    comp.gameObject.SetActive(false);
                                });
                                seq.AppendInterval(0.5f);
                            }
                            seq.AppendCallback(() =>
                            {
                                clickGO.gameObject.SetActive(false);
                                endAnimator.gameObject.SetActive(true);
                            });
                        }
                        else
                            selectedClickable.SetEnabled(true);

                        break;
                    case "IntoA":
                        // IntoA and IntoB set and clear the ball animator's StateA flag.
                        selectedColorAnimator.SetBool("StateA", true);
                        break;
                    case "IntoB":
                        selectedColorAnimator.SetBool("StateA", false);
                        break;
                }
            };
        });

        // Shows the colour hint when the part starts; it is switched OFF once every ball is
        // pressed.
        tipsModule.TipsStateVar.Value = TipsName.STAGESEVEN_P4COLOR;
    }
}
