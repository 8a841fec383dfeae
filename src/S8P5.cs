/*
 * Plays the closing animation of the stage and keeps the finished painting. SetPaintingPart takes
 * the pieces from the puzzle, records each one's index, position, direction and stack order into
 * OnePaintingData, stores it, sets an achievement and saves, then copies the layout onto two
 * transform sets and captures an image. Once started, a click advances the animator, named
 * animation events are mapped to sound cues, and the "Complete" event ends the part.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class S8P5 : StagePart
{
    public Animator animator;
    public Transform paintingPartParent;
    public ClickableCollider2D clickableCollider;

    public List<Transform> paintingOnPaperTransList;
    public List<Transform> paintingForExportTransList;
    public PlayerImageExporter playerImageExporter;

    AnimEventHandler animEvtHandler;
    
    [Inject] private PaintingDataModule paintingDataModule;
    [Inject] private SoundMgr soundMgr;
    [Inject] private GameDataMgr gameDataMgr;
    [Inject] private AchievementManager achievementMgr;

    private void Awake()
    {
        animEvtHandler = animator.GetComponent<AnimEventHandler>();
    }

    public override void OnPartStart()
    {
        base.OnPartStart();
        animator.gameObject.SetActive(true);

        // Both subscriptions are added on each call, so the part is meant to start once.
        animEvtHandler.OnEventTriggeredByString += AnimEvtHandler_OnEventTriggeredByString;
        clickableCollider.ClickStream.Subscribe(clickable =>
        {
            // The collider is disabled on the first click so the Next trigger fires only once.
            clickableCollider.SetEnabled(false);
            animator.SetTrigger("Next");
            soundMgr.StopSfx("threedays_alarm");
            soundMgr.PlaySfx("threedays_alarm_shutdown");
        });
    }
    
    /// <summary>
    /// Unlisted event names are ignored. The roll loops hand over from pen to pencil to crayon,
    /// each new loop fading in from zero while the previous one is stopped with a fade time.
    /// </summary>
    private void AnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "PenDropOnBook":
                soundMgr.PlaySfx("finale_pen_putdown", pitch:0.8f);
                soundMgr.PlaySfx("finale_pen_book_roll_lp", pitch:0.8f, loop: true);
                break;
            case "PenFallFromBook":
                soundMgr.StopSfx("finale_pen_book_roll_lp");
                break;
            case "PenFallOnFloor":
                soundMgr.PlaySfx("finale_pen_drop");
                break;
            case "PenStartRoll":
                soundMgr.PlaySfx("finale_pen_roll_lp", pitch:0.8f , loop: true, startVol: 0, startVolTime: 1);
                break;
            case "PencilStartRoll":
                soundMgr.StopSfx("finale_pen_roll_lp",1);
                soundMgr.PlaySfx("finale_pencil_roll_lp", pitch:0.8f , loop: true, startVol: 0, startVolTime: 1);
                break;
            case "CrayonStartRoll":
                soundMgr.StopSfx("finale_pencil_roll_lp",1);
                soundMgr.PlaySfx("finale_crayon_roll_lp", pitch:0.8f , loop: true, startVol: 0, startVolTime: 1);
                break;
            case "CrayonStopRoll":
                soundMgr.StopSfx("finale_crayon_roll_lp",1.5f);
                break;
            case "StopBgm":
                soundMgr.StopBgm("失眠logo背景音乐0715", 5);
                break;
            case "Complete":
                onPartComplete?.Invoke();
                break;
        }
    }

    /// <summary>
    /// The parent gets a uniform x and y scale with z left at 1. Pieces are reparented before their
    /// localPosition is read, so positions are stored relative to that parent, and order is the
    /// list index, which is the stacking order left by the puzzle.
    /// </summary>
    public void SetPaintingPart(List<S8P4.PaintingPartRef> refList, float targetScale)
    {
        //大小
        OnePaintingData onePaintingData = new OnePaintingData();
        paintingPartParent.localScale = new Vector3(targetScale,targetScale,1);
        //父亲
        
        for (int i = 0; i < refList.Count; i++)
        {
            var partRef = refList[i];
            partRef.trans.SetParent(paintingPartParent);
            var part = new OnePaintingData.Part()
            {
                index = partRef.index,
                localPosition = partRef.trans.localPosition,
                direciton = partRef.direction,
                order = i
            };
            onePaintingData.partList.Add(part);
        }

        paintingDataModule.Set(onePaintingData);
        
        //统计
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S8Painting,1);
        gameDataMgr.Save();
        
        
        ChangeTransListByData(onePaintingData,paintingOnPaperTransList);
        ChangeTransListByData(onePaintingData,paintingForExportTransList);

        playerImageExporter.Capture();
    }

    /// <summary>
    /// Each part picks its transform by index, so transList needs an entry for every index used;
    /// rotation is direction * 45 degrees and depth is order * -0.01, so order 2 gives z = -0.02.
    /// </summary>
    private void ChangeTransListByData(
        OnePaintingData paintingData,
        List<Transform> transList)
    {
        foreach (var part in paintingData.partList)
        {
            var index = part.index;
            var partTrans = transList[index];
            partTrans.localRotation = Quaternion.Euler(0, 0, (int)part.direciton *45);
            partTrans.localPosition = part.localPosition.Change(z: part.order * -0.01f);
        }
    }
}
