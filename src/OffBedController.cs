/*
 * Plays a short bedside sequence of feet to the floor, taking a pill and a glass of water, then
 * the room scene, and finishes the stage. Three animation event handlers drive the hand-offs: the
 * foot animation's "Finished" event shows the med and glass, the two take animations advance to
 * the room once both have ended, and the room animation's final event reports completion.
 * Separately, the scroll position of viewBoundControl triggers the hand animation and the drinking
 * sound once each. Click handlers only set animator triggers, so the animations decide when each
 * stage moves on.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class OffBedController : BaseStageController
{
    //持续时间
    public float waitAfterTakeMedAndWater;
    //药物和水消失后黑屏渐隐
    public float medWaterToRoomBlackFadeDuration;
    /// <summary>
    /// Content x threshold checked in Start; once the position passes it, the drinking sound plays
    /// one time.
    /// </summary>
    public float drinkWaterSfxContentX;

    //其它参数
    public float glassAppearContentX;
    public GameObject footToGroundGO;
    public Animator footToGroundAnimator;
    public AnimEventHandler footToGroundAnimEventHandler;

    public GameObject medAndGlassGO;
    public Animator medAndGlassAniamtor;
    public AnimEventHandler medAndGlassAnimEventHandler;
    public GameObject medGO;
    public GameObject glassGO;


    public GameObject roomGO;
    public Animator roomAnimator;
    public AnimEventHandler roomAnimEventHandler;

    public ViewBoundsControl viewBoundControl;

    private bool handShowed;
    private bool waterDrinkedSfxPlayed;

    [Inject] Zenject.LazyInject<RightBlackCurtainController> rightBlackCurtainCtrler;
    [Inject] SoundMgr soundMgr;

    private const string ANIM_EVT_MED_CLICKED = "MedClicked";
    private const string ANIM_EVT_GLASS_CLICKED = "GlassClicked";

    /// <summary>
    /// The taking flags are set on the first click and never cleared, so each take animation can be
    /// started only once.
    /// </summary>
    private bool takingMed, takingGlass;
    /// <summary>
    /// The taken flags are set by the animation end events; both must be true before the room
    /// appears.
    /// </summary>
    private bool medTaken, glassTaken;

    void Start()
    {
        footToGroundAnimEventHandler.OnEventTriggeredByString += FootToGroundAnimEventHandler_OnEventTriggeredByString;
        medAndGlassAnimEventHandler.OnEventTriggeredByString += MedAndGlassAnimEventHandler_OnEventTriggeredByString;
        roomAnimEventHandler.OnEventTriggeredByString += RoomAnimEventHandler_OnEventTriggeredByString;
        // Only the foot stage is visible at first, and the event handlers turn the other two on in
        // turn.
        footToGroundGO.SetActive(true);
        medAndGlassGO.SetActive(false);
        roomGO.SetActive(false);
        // Each threshold is crossed once, since the flags stay set even if the content scrolls
        // back.
        viewBoundControl.ContentPosXVar.RegValueChange(this, (key, oldValue, newValue) =>
        {
            if (!handShowed && newValue > glassAppearContentX)
            {
                handShowed = true;
                roomAnimator.SetBool("ShowHand", true);
            }

            if (!waterDrinkedSfxPlayed && newValue > drinkWaterSfxContentX)
            {
                waterDrinkedSfxPlayed = true;
                soundMgr.PlaySfx("interlude_drinkwater");
            }
        });
    }

    private void FootToGroundAnimEventHandler_OnEventTriggeredByString(string evt)
    {
        if (evt == "Finished")
        {
            footToGroundGO.SetActive(false);
            // The med and glass objects appear only after the foot animation reports it has
            // finished.
            medAndGlassGO.SetActive(true);
        }
    }

    public void ClickEvt_OnMedClicked()
    {
        // The flag stops repeated clicks from setting the trigger again during the animation.
        if (!takingMed)
        {
            takingMed = true;
            medAndGlassAniamtor.SetTrigger("TakeMed");
        }
    }

    public void ClickEvt_OnGlassClicked()
    {
        if (!takingGlass)
        {
            takingGlass = true;
            medAndGlassAniamtor.SetTrigger("TakeGlass");
        }
    }

    /// <summary>
    /// The med and the glass can finish in either order; whichever finishes second moves on to the
    /// room, so ContinueToRoom runs once.
    /// </summary>
    private void MedAndGlassAnimEventHandler_OnEventTriggeredByString(string evt)
    {
        if (evt == "TakeMedFinished")
        {
            medGO.SetActive(false);
            medTaken = true;
            if (glassTaken)
            {
                ContinueToRoom();
            }
        }
        else if (evt == "TakeGlassFinished")
        {
            glassTaken = true;
            glassGO.SetActive(false);
            if (medTaken)
            {
                ContinueToRoom();
            }
        }
    }

    private void ContinueToRoom()
    {
        StartCoroutine(Cor_ContinueToRoom());
    }

    private IEnumerator Cor_ContinueToRoom()
    {
        // This delay runs before the curtain starts, so the total time to the room is this wait
        // plus the curtain fade.
        yield return new WaitForSeconds(waitAfterTakeMedAndWater);
        // The scene is swapped while the black curtain fully covers the screen, then the curtain
        // fades away using the same duration.
        rightBlackCurtainCtrler.Value.Show(() =>
        {
            medAndGlassGO.SetActive(false);
            roomGO.SetActive(true);
            rightBlackCurtainCtrler.Value.Hide(null, medWaterToRoomBlackFadeDuration);
        }, medWaterToRoomBlackFadeDuration);
    }

    public void ClickEvt_OnGlassInMirrorClicked()
    {
        // No flag guards this click, so every click sets the PutGlass trigger again.
        roomAnimator.SetTrigger("PutGlass");
    }

    private void RoomAnimEventHandler_OnEventTriggeredByString(string evt)
    {
        //手放杯子结束触发
        if (evt == "手放杯子结束")
        {
            // This is where the stage reports completion; with no listener set, nothing happens.
            onComplete?.Invoke();
        }
    }
}
