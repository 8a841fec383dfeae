/*
 * Animation event and click handlers for the jumping hourglass. A click fires the "Clicked"
 * trigger, and the sound events play their effects. When the jump ends, the standing hourglass
 * takes its place and this object hides itself.
 */
using UnityEngine;
using Zenject;

public class StageOneHourGlassJump : MonoBehaviour
{
    public GameObject hourGlassStandGO;
    public Animator anim;

    [Inject]
    private SoundMgr soundMgr;

    public void AnimEvt_OnJumpAnimationFinished()
    {
        hourGlassStandGO.SetActive(true);
        gameObject.SetActive(false);
    }

    public void AnimEvt_OnTurnOver()
    {
        soundMgr.PlaySfx("scene1_sandglass_clink", 0.8f);
        soundMgr.PlaySfx("scene1_sandglass_turnover", 0.8f);
    }

    public void AnimEvt_OnDropBoard()
    {
        soundMgr.PlaySfx("scene1_sandglass_dropboard", 0.8f);
    } 

    public void ClickEvt_OnHourGlassClick()
    {
        anim.SetTrigger("Clicked");
    }
}
