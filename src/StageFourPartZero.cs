/*
 * Runs a bottle puzzle in three states. The first click turns the bottle to 0 degrees. Each later
 * click shakes it harder and tosses the ball, until enough shakes hide the cap and let the ball
 * fall out. Trigger callbacks wired in Awake then play the ball-out animation and let the rope be
 * cut by a click or a fast swipe. When the ball leaves the screen, the bottle fades, the root
 * rises and onPartComplete is invoked.
 */
using DG.Tweening;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

public class StageFourPartZero : StagePart
{
    private const string SFX_CLICK_SAND_GLASS = "scene1_sandglass_clink";
    private const string SFX_BOTTLE_SHAKE = "scene4_bottle_shake";
    private const string SFX_BALL_SLIDES_OUT = "scene4_ball_slideout";
    private const string SFX_BALL_STRETCH_ROPE = "scene4_rope_stretch";
    private const string SFX_CUT_ROPE = "scene4_cut_rope";

    /// <summary>
    /// BallOut has no case in the click switch, so bottle clicks do nothing once the cap is open.
    /// </summary>
    private enum BottleState
    {
        Start,
        UpsideDown,
        BallOut,
    }
    
    public int clickTimesBeforeCapOpen;
    public Transform rootTrans;
    public Collider2D clickCollider;
    public ClickableCollider2D bottleClickable2D;
    public Rigidbody2D bottleRigid;
    public GameObject cap;
    public Trigger2DEvent ballTrigger;
    public Animator animator;
    public Rigidbody2D ballRigid;
    public CursorSetter cursorSetter;
    public Trigger2DEvent partZeroTrigger;
    public Transform bottleTransform;
    public SpriteObject bottleSpriteObject;
    public Transform bottleDisappearTarget;
    public S4P0BottleClickHint bottleClickHint;
    public S4P0BallCollide ballCollide;
    public S4P0CursorRopeWipe cursorTrigger;
    public GameObject ropeGO;
    public AnimEventHandler rootAnimEventHandler;
    private BottleState curState;
    /// <summary>
    /// Counts finished shakes, and also sets the speed and length of the next shake.
    /// </summary>
    private int shakeTimes;
    [Inject] VarDictMgr varDictMgr;
    [Inject] SoundMgr soundMgr;
    [Inject] TipsModule tipsModule;

    void Awake()
    {
        // The animator stays off until the ball leaves the bottle, and the swipe detector stays
        // off until a shake finishes.
        animator.enabled = false;
        ballTrigger.onEnter = BallOutOfBottle;
        partZeroTrigger.onEnter = BallOutOfScreen;
        cursorTrigger.actionOnTrigger = OnRopeWiped;
        rootAnimEventHandler.OnEventTriggeredByString += RootAnimEventHandler_OnEventTriggeredByString;
        cursorTrigger.enabled = false;
    }

    public void ClickEvt_OnBottleClicked(Collider2D collider)
    {
        if (collider.name != "瓶子")
        {
            return;            
        }
        switch (curState)
        {
            case BottleState.Start:
                // Clicking is switched off during the turn so another click cannot start a second
                // rotation. The state advances only in the completion callback, which turns
                // clicking back on. Disabling the hint also runs its OnDisable, which kills its
                // rocking loop.
                bottleClickable2D.SetEnabled(false);
                clickCollider.enabled = false;
                bottleClickHint.DOKill();
                bottleClickHint.enabled = false;
                bottleRigid.DORotate(0, 2f).SetId(this).OnComplete(() =>
                {
                    curState = BottleState.UpsideDown;
                    bottleClickable2D.SetEnabled(true);
                    clickCollider.enabled = true;
                });
                soundMgr.PlaySfx(SFX_CLICK_SAND_GLASS);
                break;
            case BottleState.UpsideDown:
                clickCollider.enabled = false;
                bottleClickable2D.SetEnabled(false);
                ballRigid.AddForce(new Vector2(Random.Range(-5f, 5f), Random.Range(5f, 8f)),ForceMode2D.Impulse );
                var seq = DOTween.Sequence().SetId(this);
                // With shakeTimes 2 the multiplier is 2. That gives 4 back-and-forth cycles to ±20
                // degrees at 0.2 s per swing, then a 0.1 s return to 0.
                var shakeSpeedMultiplier = 1f + shakeTimes * 0.5f;
                for (int i = 0; i < 2+ shakeTimes; i++)
                {
                    // The shake sound plays only from the third shake click on, once per cycle.
                    if (shakeTimes > 1)
                    {
                        seq.AppendCallback(() =>
                        {
                            soundMgr.PlaySfx(SFX_BOTTLE_SHAKE);
                        });                
                    }
                    seq.Append(bottleRigid.DORotate(10f * shakeSpeedMultiplier, 0.4f/ shakeSpeedMultiplier).
                    SetEase(Ease.InQuad));

                    seq.Append(bottleRigid.DORotate(-10f * shakeSpeedMultiplier, 0.4f/ shakeSpeedMultiplier).
                    SetEase(Ease.OutQuad));
                }
                seq.Append(bottleRigid.DORotate(0, 0.2f / shakeSpeedMultiplier).
                SetEase(Ease.InOutQuad));
                seq.OnComplete(() =>
                {
                    // With clickTimesBeforeCapOpen 2, the first two finished shakes raise
                    // shakeTimes to 1 and 2. The third finished shake hides the cap, switches to
                    // BallOut and mutes the ball's clink sounds.
                    if (shakeTimes < clickTimesBeforeCapOpen)
                    {
                        shakeTimes++;
                    }
                    else if (shakeTimes == clickTimesBeforeCapOpen)
                    {
                        cap.SetActive(false);
                        curState = BottleState.BallOut;
                        ballCollide.SetDisable();
                    }
                    bottleClickable2D.SetEnabled(true);
                    clickCollider.enabled = true;
                    cursorTrigger.enabled = true;
                });
                soundMgr.PlaySfx(SFX_CLICK_SAND_GLASS);
                break;
        }
    }

    public void BallOutOfBottle(Collider2D collider)
    {
        if (collider.gameObject.name != "球")
        {
            return;
        }
        animator.enabled = true;
        animator.SetTrigger("BallOut");
        // The kinematic ball is no longer moved by gravity or collisions until RopeCut makes it
        // dynamic again. The cut-rope tip shown here stays up until RopeCut sets the tips to OFF.
        ballRigid.bodyType = RigidbodyType2D.Kinematic;
        cursorSetter.enabled = true;
        tipsModule.TipsStateVar.Value = TipsName.STAGEFOUR_CUTROPE;
        soundMgr.PlaySfx(SFX_BALL_SLIDES_OUT);
    }

    void RootAnimEventHandler_OnEventTriggeredByString(string obj)
    {
        if (obj == "BallOutFinished")
        {
            // The bitwise or adds frozen rotation to whatever constraints the ball already has.
            ballRigid.constraints |= RigidbodyConstraints2D.FreezeRotation;
        }
    }

    public void ClickEvt_OnRopeClicked(Collider2D collider)
    {
        if (collider.name != "绳子")
        {
            return;
        }
        RopeCut();
    }

    void OnRopeWiped()
    {
        RopeCut();
    }

    /// <summary>
    /// Both a rope click and a swipe end here.
    /// </summary>
    void RopeCut()
    {
        animator.enabled = false;
        ropeGO.SetActive(false);
        ballRigid.bodyType = RigidbodyType2D.Dynamic;
        tipsModule.TipsStateVar.Value = TipsName.OFF;
        soundMgr.PlaySfx(SFX_CUT_ROPE);
    }

    public void BallOutOfScreen(Collider2D collider)
    {
        if (collider.gameObject.name != "球")
        {
            return;
        }
        // The bottle fades over 1 s while the root starts rising 12 units at 0.5 s. Completion is
        // therefore reported at 1 s, before the move ends at 1.5 s.
        ballRigid.gameObject.SetActive(false);
        var seq = DOTween.Sequence().SetId(this);
        seq.Append(bottleSpriteObject.DOAlpha(0, 1f));
        seq.AppendCallback(() =>
        {
            onPartComplete?.Invoke();
            cursorTrigger.enabled = false;
        });
        seq.Insert(0.5f,rootTrans.DOLocalMoveY(12,1f));
    }
}
