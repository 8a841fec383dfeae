/*
 * Runs one section of a ball puzzle by passing string messages between animators and switching
 * colliders on and off. Click handlers fire triggers on prop animators. The props' animation
 * events then set bool parameters on the ball animator, which decide where the ball can go next.
 * The ball's own animation events in turn enable colliders and start reactions in other props.
 * Three flags link events that arrive at different times. On "Success" the section fades out,
 * moves up and raises onPartComplete. Handlers are subscribed in Start, so messages raised before
 * Start runs are not handled.
 */
using DG.Tweening;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;

public class StageFourPartOne : StagePart
{
    public SpriteObject spriteObj;
    public Transform rootTrans;
    public Animator ballAnimator;
    public AnimEventHandler ballAnimEvtHandler;
    public Collider2D ballCollider;
    public Collider2D latterBallCollider;
    public Collider2D fishColli;
    public Collider2D sheepColli;
    public Animator fishSheepToyAnimator;
    public AnimEventHandler fishSheepToyAnimEventHandler;
    public Collider2D bucketColli;
    public Collider2D teapotColli;
    public Animator bucketAndTeapotAnimator;
    public AnimEventHandler bucketAndTeapotAnimEvtHandler;
    public Animator windowCurtainAnimator;
    public AnimEventHandler windowCurtainAnimEvtHandler;
    public Animator windowAnimator;
    public AnimEventHandler windowAnimEvtHandler;
    public Animator modelAnimator;
    public Animator statueAnimator;
    public AnimEventHandler modelAnimEvtHandler;
    public AnimEventHandler statueAnimEvtHandler;
    public Collider2D modelColli;
    public Collider2D statueColli;
    public Animator drawerAnimator;
    public AnimEventHandler drawerAnimEvtHandler;
    public Collider2D drawerColli;
    public Animator bagAnimator;
    public AnimEventHandler bagAnimEvtHandler;
    public ClickableCollider2D bagColli;
    public Animator deskAnimator;
    public AnimEventHandler deskAnimEvtHandler;
    public Collider2D bookColli;
    public GameObject deskLightGO;
    public Animator plantAnimator;
    public AnimEventHandler plantAnimEvtHandler;
    public Collider2D plantColli;

    public System.Action setP1ClockCheckPointAction;

    public System.Action onPartFail;

    /// <summary>
    /// Set true only by the ball's "MoveIntoBucket" message and never cleared in this class. It is
    /// read on "BucketUp" to send the ball on to the pillar.
    /// </summary>
    private bool ballInBucket = false;
    /// <summary>
    /// The model and statue flags are set by their own animation events. latterBallCollider is
    /// enabled by whichever of those two events comes second, or on "BallFallOnDrawer" if both are
    /// already set.
    /// </summary>
    private bool modelReady = false;
    private bool statueReady = false;

    [Inject]
    private SoundMgr soundMgr;
    [Inject]
    private TipsModule tipsModule;
    [Inject]
    private HUDMgr hudMgr;

    // Start is called before the first frame update
    public void Start()
    {
        // Each handler receives the string raised by an animation event and switches on it.
        // Unknown strings fall through to default and do nothing.
        ballAnimEvtHandler.OnEventTriggeredByString += BallAnimEvtHandler_OnEventTriggeredByString;
        bucketAndTeapotAnimEvtHandler.OnEventTriggeredByString += BucketAndTeapotAnimEvtHandler_OnEventTriggeredByString;
        windowCurtainAnimEvtHandler.OnEventTriggeredByString += WindowCurtainAnimEvtHandler_OnEventTriggeredByString;
        windowAnimEvtHandler.OnEventTriggeredByString += WindowAnimEvtHandler_OnEventTriggeredByString;
        modelAnimEvtHandler.OnEventTriggeredByString += ModelAnimEvtHandler_OnEventTriggeredByString;
        statueAnimEvtHandler.OnEventTriggeredByString += StatueAnimEvtHandler_OnEventTriggeredByString;
        drawerAnimEvtHandler.OnEventTriggeredByString += DrawerAnimEvtHandler_OnEventTriggeredByString;
        bagAnimEvtHandler.OnEventTriggeredByString += BagAnimEvtHandler_OnEventTriggeredByString;
        deskAnimEvtHandler.OnEventTriggeredByString += DeskAnimEvtHandler_OnEventTriggeredByString;
        plantAnimEvtHandler.OnEventTriggeredByString += PlantAnimEvtHandler_OnEventTriggeredByString;
        fishSheepToyAnimEventHandler.OnEventTriggeredByString += FishSheepToyAnimEventHandler_OnEventTriggeredByString;

        // Alpha is forced to 0 first so the one-second fade always starts from fully transparent.
        spriteObj.Alpha = 0;
        spriteObj.DOAlpha(1, 1.0f);

        // The ball cannot be clicked until its "WaitOnPillar" message enables this collider again.
        ballCollider.enabled = false;

        tipsModule.TipsStateVar.Value = TipsName.STAGEFOUR_ROLLBALL;
    }

    /// <summary>
    /// Only true has an effect. It starts the ball animator from the clock and puts the toys in the
    /// state that "FallOnToy" and "MoveOutOfToy" would leave them in. False leaves every parameter
    /// and collider unchanged.
    /// </summary>
    public void SetCheckPoint(bool checkPoint)
    {
        if (checkPoint)
        {
            ballAnimator.SetBool("StartFromClock", true);
            fishColli.enabled = true;
            sheepColli.enabled = true;
            fishSheepToyAnimator.SetBool("BallIsMoving", false);
        }
    }

    private void BallAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Fail":
                onPartFail?.Invoke();
                break;
            case "FallOnToy":
                fishColli.enabled = true;
                sheepColli.enabled = true;
                break;
            case "MoveOutOfToy":
                fishSheepToyAnimator.SetBool("BallIsMoving", false);
                break;
            // The bucket and teapot colliders are off for the whole move into or out of the
            // bucket. This stops a click from starting a switch mid-move; the matching end message
            // turns them back on.
            case "StartMoveIntoBucket":
                bucketColli.enabled = false;
                teapotColli.enabled = false;
                break;
            case "MoveIntoBucket":
                ballInBucket = true;
                bucketColli.enabled = true;
                teapotColli.enabled = true;
                break;
            case "StartMoveOutOfBucket":
                bucketColli.enabled = false;
                teapotColli.enabled = false;
                break;
            case "MoveOutOfBucket":
                bucketColli.enabled = true;
                teapotColli.enabled = true;
                break;
            case "WaitOnPillar":
                ballCollider.enabled = true;
                break;
            case "EnterWindowCurtain":
                windowCurtainAnimator.SetBool("BallIn", true);
                break;
            case "FallingIntoWindow":
                windowAnimator.SetTrigger("FallingIntoWindow");
                break;
            case "FallingIntoWindowFinished":
                windowAnimator.SetTrigger("FallingIntoWindowFinished");
				// Raised after the window trigger, so the checkpoint owner is told once the fall
				// into the window has finished.
				setP1ClockCheckPointAction?.Invoke();
                break;
            case "BallOutOfClock":
                windowCurtainAnimator.SetBool("BallIn", false);
                break;
            case "BallFallOnDrawer":
                // If model or statue is not ready yet, the collider stays off here. The later
                // ModelAnim or StatueAnim handler enables it instead.
                if (modelReady && statueReady) {
                    latterBallCollider.enabled = true;
                }
                break;
            case "BallMoveIntoDrawer":
                drawerAnimator.SetBool("BallIn", true);
                break;
            case "BallFallOnBag":
                drawerAnimator.SetBool("BallIn", false);
                bagAnimator.SetTrigger("Open");
                break;
            case "BallPassDeskLightSwitch":
                deskLightGO.SetActive(false);
                break;
            case "FallOnPlant":
                plantAnimator.SetTrigger("Open");
                break;
            case "Success":
                // SetId(this) tags the sequence with this object as its id. Timeline: the fade
                // runs from 0 to 1.0s, the callback sits at 1.0s, and the inserted move runs from
                // 0.5 to 1.5s. So onPartComplete fires while the root is still moving toward local
                // Y 14.
                var seq = DOTween.Sequence();
                seq.SetId(this);

                seq
                    .Append(spriteObj.DOAlpha(0, 1.0f))
                    .AppendCallback(() => {
                        onPartComplete?.Invoke();
                    })
                    .Insert(0.5f, rootTrans.DOLocalMoveY(14, 1.0f, false));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The collider is turned off before the trigger so one wait on the pillar takes a single
    /// click. It comes back on at the next "WaitOnPillar".
    /// </summary>
    public void ClickEvt_OnClickBall()
    {
        ballCollider.enabled = false;
        ballAnimator.SetTrigger("PillarClicked");
    }

    /// <summary>
    /// One click per enable. The collider is enabled again only through the model/statue readiness
    /// checks.
    /// </summary>
    public void ClickEvt_OnClickLatterBall()
    {
        latterBallCollider.enabled = false;
        ballAnimator.SetTrigger("StatueClicked");
    }

    /// <summary>
    /// These bools are set true here and never reset in this class, so a toy click stays recorded
    /// on the ball animator.
    /// </summary>
    private void FishSheepToyAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "FishClicked":
                ballAnimator.SetBool("FishClicked", true);
                break;
            case "SheepClicked":
                ballAnimator.SetBool("SheepClicked", true);
                break;
            default:
                break;
        }
    }

    public void ClickEvt_OnClickFish()
    {
        fishSheepToyAnimator.SetTrigger("ClickFish");

        soundMgr.PlaySfx("scene4_toy_squeeze", 0.8f);
        soundMgr.PlaySfx("scene4_toy_woodnoise", 0.8f);
    }

    public void ClickEvt_OnClickSheep()
    {
        fishSheepToyAnimator.SetTrigger("ClickSheep");

        soundMgr.PlaySfx("scene4_toy_squeeze", 0.8f);
        soundMgr.PlaySfx("scene4_toy_woodnoise", 0.8f);
    }

    public void ClickEvt_OnClickBucket()
    {
        BucketAndTeapotSwitchStart();
    }

    public void ClickEvt_OnClickTeapot()
    {
        BucketAndTeapotSwitchStart();
    }

    /// <summary>
    /// Both the bucket and teapot clicks route here. BucketReady is cleared and both colliders are
    /// locked until the bucket/teapot animation raises its next message.
    /// </summary>
    private void BucketAndTeapotSwitchStart()
    {
        bucketAndTeapotAnimator.SetTrigger("Switch");

        ballAnimator.SetBool("BucketReady", false);
        bucketColli.enabled = false;
        teapotColli.enabled = false;
    }

    private void BucketAndTeapotAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "BucketDown":
                ballAnimator.SetBool("BucketReady", true);
                break;
            case "BucketUp":
                if (ballInBucket) {
                    ballAnimator.SetTrigger("MoveToPillar");
                    bucketColli.enabled = false;
                }
                break;
            default:
                break;
        }

        // This runs after every message, including unknown ones, so any event from the
        // bucket/teapot animation ends the lock set by BucketAndTeapotSwitchStart.
        bucketColli.enabled = true;
        teapotColli.enabled = true;
    }

    public void ClickEvt_OnClickWindowCurtain()
    {
        windowCurtainAnimator.SetTrigger("Switch");
    }

    /// <summary>
    /// Only "Open" is handled, so WindowCurtainOpened is set true here but never set false by this
    /// class.
    /// </summary>
    private void WindowCurtainAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Open":
                ballAnimator.SetBool("WindowCurtainOpened", true);
                break;
            default:
                break;
        }
    }

    public void ClickEvt_OnClickWindow()
    {
        windowAnimator.SetTrigger("Switch");
    }

    /// <summary>
    /// Unlike the curtain, WindowOpened follows both directions, so closing the window blocks the
    /// ball again.
    /// </summary>
    private void WindowAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Open":
                ballAnimator.SetBool("WindowOpened", true);
                break;
            case "Close":
                ballAnimator.SetBool("WindowOpened", false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A one-shot click: the statue collider is not re-enabled anywhere in this class.
    /// </summary>
    public void ClickEvt_OnClickStatue()
    {
        statueAnimator.SetTrigger("ToStateTwo");
        statueColli.enabled = false;
    }

    public void ClickEvt_OnClickModel()
    {
        modelAnimator.SetTrigger("ToStateTwo");
        modelColli.enabled = false;
    }

    /// <summary>
    /// Any message from the statue animation counts as ready; the string is not checked.
    /// </summary>
    private void StatueAnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        ballAnimator.SetBool("StatueReady", true);
        statueReady = true;

        if (modelReady) {
            latterBallCollider.enabled = true;
        }
    }

    /// <summary>
    /// Any message counts here too. With the statue handler, this makes the latter-ball enable
    /// order-independent: whichever finishes second turns the collider on.
    /// </summary>
    private void ModelAnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        ballAnimator.SetBool("ModelReady", true);
        modelReady = true;

        if (statueReady) {
            latterBallCollider.enabled = true;
        }
    }

    public void ClickEvt_OnClickDrawer()
    {
        drawerAnimator.SetTrigger("ToStateTwo");
    }

    /// <summary>
    /// DrawerReady follows the drawer's own events both ways. "BallIn" is set by the ball's drawer
    /// and bag messages.
    /// </summary>
    private void DrawerAnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "DrawerReady":
                ballAnimator.SetBool("DrawerReady", true);
                break;
            case "DrawerNotReady":
                ballAnimator.SetBool("DrawerReady", false);
                break;
            default:
                break;
        }
    }

    public void ClickEvt_OnClickBag()
    {
        bagAnimator.SetTrigger("Ready");
    }

    /// <summary>
    /// The ball's "BallFallOnBag" message triggers the bag's "Open", which disables clicking.
    /// "Close" clears BagReady and allows a new click.
    /// </summary>
    private void BagAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Ready":
                ballAnimator.SetBool("BagReady", true);
                break;
            case "Close":
                ballAnimator.SetBool("BagReady", false);
                bagColli.enabled = true;
                break;
            case "Open":
                bagColli.enabled = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A one-shot click: the book collider is not re-enabled in this class.
    /// </summary>
    public void ClickEvt_OnClickBook()
    {
        deskAnimator.SetTrigger("ToStateTwo");
        bookColli.enabled = false;
    }

    /// <summary>
    /// Every desk message sets BookReady true, whatever its text.
    /// </summary>
    private void DeskAnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        ballAnimator.SetBool("BookReady", true);
    }

    public void ClickEvt_OnClickPlant()
    {
        plantAnimator.SetTrigger("Ready");
    }

    /// <summary>
    /// "Open" is listed but changes nothing. Only "Ready" and "Close" affect PlantReady.
    /// </summary>
    private void PlantAnimEvtHandler_OnEventTriggeredByString(string msg)
    {
        switch (msg)
        {
            case "Ready":
                ballAnimator.SetBool("PlantReady", true);
                break;
            case "Close":
                ballAnimator.SetBool("PlantReady", false);
                break;
            case "Open":
                break;
            default:
                break;
        }
    }
}
