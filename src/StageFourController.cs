/*
 * Runs stage four as a chain of parts. Parts zero and three are scene objects, while parts one and
 * two are created from S4P1 and S4P2 under partParent and destroyed when done. A failed part one
 * or two adds to a challenge achievement, covers the screen with the right black curtain, rebuilds
 * the part and uncovers it. Part one's checkpoint flag is held here, so it outlives each rebuild.
 * Music switches from the part one track to the part two track between parts and stops when part
 * three completes.
 */
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Fungus;

public class StageFourController : BaseStageController
{
    [Inject]
    private SceneInstanceManager sceneInstanceMgr;
    [Inject]
    private HUDMgr hudMgr;
    [Inject]
    private LazyInject<RightBlackCurtainController> rightBlackCurtainController;
    public float resetBlackDuration;

    public Transform partParent;

    public bool isDebug;
    public int debugStartPart;

    public StageFourPartZero partZero;
    public StageFourPartThree partThree;
    private StageFourPartOne partOne;
    private StageFourPartTwo partTwo;

    /// <summary>
    /// Set by part one's checkpoint callback and passed to every new part one through
    /// SetCheckPoint.
    /// </summary>
    private bool partOneCheckPointReached;

    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private AchievementManager achievementMgr;

    private void Awake()
    {
        partZero.gameObject.SetActive(false);
        partThree.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Callbacks are assigned before part zero is reactivated, after Awake turned both scene
        // parts off.
        partZero.onPartComplete = OnPartZeroComplete;
        partThree.onPartComplete = OnPartThreeComplete;
        partZero.gameObject.SetActive(true);
        partThree.gameObject.SetActive(false);
    }

    public override void ScriptEvt_OnShowCurtainFinished(StringObjectDictionary paramDict)
    {
        base.ScriptEvt_OnShowCurtainFinished(paramDict);
        PlayPartOneBgm();
    }

    private void OnEnable()
    {
        hudMgr.Activate(HUDName.RIGHT_BLACK_CURTAIN, null);
    }

    private void OnDisable()
    {
        hudMgr.Deactivate(HUDName.RIGHT_BLACK_CURTAIN);
        // Stops tracks played with this controller as token, which both PlayBgm calls pass.
        soundMgr.StopBgmsByToken(this);
    }

    private void OnPartZeroComplete()
    {
        partZero.gameObject.SetActive(false);
        InitPartOne();
    }

    private void InitPartOne()
    {
        partOne = sceneInstanceMgr.Get<StageFourPartOne>("S4P1", partParent);
        partOne.onPartComplete = OnPartOneComplete;
        partOne.onPartFail = OnPartOneReset;
        partOne.setP1ClockCheckPointAction = OnPartOneCheckPointReached;
        partOne.SetCheckPoint(partOneCheckPointReached);
    }

    private void OnPartOneCheckPointReached()
    {
        partOneCheckPointReached = true;
    }

    private void OnPartOneReset()
    {
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S4Laugh, 1, SetOperator.Add);
        // Destroy and rebuild run inside the Show callback while the curtain covers the screen;
        // Hide then reveals the new part, with both using resetBlackDuration.
        rightBlackCurtainController.Value.Show(() =>
        {
            sceneInstanceMgr.Destroy(partOne);
            InitPartOne();
            rightBlackCurtainController.Value.Hide(null, resetBlackDuration);
        }, resetBlackDuration);
    }

    private void OnPartOneComplete()
    {
        sceneInstanceMgr.Destroy(partOne);
        InitPartTwo();
        StopPartOneBgm();
        // Part two's music starts 1.5 s after part one's track is told to stop.
        DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() => {
            PlayPartTwoBgm();
        });
    }

    private void PlayPartOneBgm()
    {
        soundMgr.PlayBgm("失眠-第四幕关卡1_1029", 1, true, 0, 1, this);
    }

    private void StopPartOneBgm()
    {
        soundMgr.StopBgm("失眠-第四幕关卡1_1029", 1);
    }

    private void PlayPartTwoBgm()
    {
        soundMgr.PlayBgm("失眠-第四幕关卡2_1104", 0.6f, true, 0, 1, this);
    }

    private void StopPartTwoBgm()
    {
        // Stopped with 6 as the second argument, where part one's track uses 1.
        soundMgr.StopBgm("失眠-第四幕关卡2_1104", 6f);
    }

    private void InitPartTwo()
    {
        partTwo = sceneInstanceMgr.Get<StageFourPartTwo>("S4P2", partParent);
        partTwo.onPartComplete = OnPartTwoComplete;
        partTwo.onPartFail = OnPartTwoReset;
    }

    private void OnPartTwoReset()
    {
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S4Laugh, 1, SetOperator.Add);
        rightBlackCurtainController.Value.Show(() =>
        {
            sceneInstanceMgr.Destroy(partTwo);
            InitPartTwo();
            rightBlackCurtainController.Value.Hide(null, resetBlackDuration);
        }, resetBlackDuration);
    }

    private void OnPartTwoComplete()
    {
        sceneInstanceMgr.Destroy(partTwo);
        // Part three's completion handler was assigned in Start.
        partThree.gameObject.SetActive(true);
    }

    private void OnPartThreeComplete()
    {
        StopPartTwoBgm();
        onComplete?.Invoke();
    }

}
