/*
 * Plays the demo finale's trailer. A script event builds one DOTween sequence that moves the
 * two-camera view, reveals the trailer sprite and runs seven curtain hide/show cycles. Each cycle
 * swaps the left-screen image and then the trailer sprite, and the script's continue callback runs
 * at the end. While enabled, the component registers an input table that maps the pause-menu
 * action to an empty event and pushes a cursor state; both are removed on disable.
 */
using System;
using System.Collections.Generic;
using PELTARO.Game;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Fungus;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class DemoFinaleController : BaseStageController
{
    /// <summary>
    /// Kept as a field so that OnDisable removes the same table instance that OnEnable added.
    /// </summary>
    InputTable inputTable = new InputTable("");
    public void ScriptEvt_AfterCurtainShaked(StringObjectDictionary paramDict)
    {
        // The callback may be absent, which is why the final callback invokes it with a null
        // check.
        var continueAction = paramDict.Get<Action>("continue");
        var createSeq = DOTween.Sequence();
        // DOTween sequences start playing on their own, and each appended step waits for the one
        // before, so the trailer cycles begin only after the camera move.
        createSeq.Append(twoCameraControl.ToLeftSmall());
        createSeq.AppendCallback(() =>
        {
            trailerSprite.gameObject.SetActive(true);
        });
        // Trailer indices run 1 to 6 and index 0 is never used, so stageTrailerSprites needs at
        // least seven entries.
        ShowStagesTrailer(createSeq, "6_捂额头", "32_向右翻身皱眉", 1);
        ShowStagesTrailer(createSeq, "28_枕头睁眼捂耳朵", "5_向左翻身", 2);
        ShowStagesTrailer(createSeq, "25_向右看手机", "22_趴着看手机", 3);
        ShowStagesTrailer(createSeq, "23_趴着搭着手机", "31_向右翻身摸额头", 4);
        ShowStagesTrailer(createSeq, "3_正面深度皱眉", "35_双手捂脸", 5);
        ShowStagesTrailer(createSeq, "13_倒药在手上", "15_喝水吞药", 6);
        // Index 6 is reused, so the last two cycles end on the same trailer sprite.
        ShowStagesTrailer(createSeq, "4_正面睁眼", "17_空枕头", 6);
        createSeq.AppendCallback(() =>
        {
            continueAction?.Invoke();
        });
    }

    /// <summary>
    /// Appends one cycle: hideLeft is set as the curtain's hide tween starts, showLeft as its show
    /// tween starts, the trailer sprite changes once the curtain has shown, and a 0.3 s pause
    /// follows. If each curtain tween lasts trailerCurtainDuration, a duration of 1 gives 2.3 s per
    /// cycle.
    /// </summary>
    void ShowStagesTrailer(Sequence seq, string hideLeft, string showLeft, int trailerIndex)
    {
        // LazyInject resolves the curtain controller on the first Value access, not when this
        // component is injected.
        seq.Append(curtainCtrl.Value.HideCurtain(trailerCurtainDuration).OnStart(() =>
        {
            leftScreenCtrl.Set(hideLeft);
        }));
        seq.Append(curtainCtrl.Value.ShowCurtain(trailerCurtainDuration).OnStart(() =>
        {
            leftScreenCtrl.Set(showLeft);
        }));
        seq.AppendCallback(() =>
        {
            trailerSprite.sprite = stageTrailerSprites[trailerIndex];
        });
        seq.AppendInterval(0.3f);
    }

    [Inject] InputMgr inputMgr;
    void OnEnable()
    {
        // Kept hidden until the sequence's first callback, after the camera move.
        trailerSprite.gameObject.SetActive(false);
        inputTable.RegisterEvent(GameActionEnum.PauseMenu, InputEvent.Empty);
        inputMgr.Add(inputTable);
        // The state is keyed by this component, so RemoveState in OnDisable drops exactly this
        // entry.
        cursorMgr.AddState(this,CursorState.None,5);
    }
    void OnDisable()
    {
        inputMgr.Remove(inputTable);
        cursorMgr.RemoveState(this);
    }

    [Inject]
    TwoCameraControl twoCameraControl;
    public List<Sprite> stageTrailerSprites;
    public SpriteRenderer trailerSprite;
    [Inject] LazyInject<StageCurtainController> curtainCtrl;
    public float trailerCurtainDuration;
    [Inject] LeftScreenController leftScreenCtrl;
    [Inject] CursorMgr cursorMgr;
}
