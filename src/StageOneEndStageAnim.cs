/*
 * Receives events from the end-stage animation. The bark event plays the lullaby, fires the Bark
 * trigger and tells the stage controller that the animals start barking. The other two events play
 * the stage-move and floodlight sounds.
 */
using NORVATEC;
using UnityEngine;
using Zenject;

public class StageOneEndStageAnim : MonoBehaviour
{
    public Animator endStageAnimator;
    public AudioSource stageMoveAS;

    [Inject] SoundMgr soundMgr = default;
    [Inject] StageOneGameController stageOneGameController = default;

    private void AnimEvt_OnAnimalsStartToBark()
    {
        soundMgr.PlaySfx("scene1_music_lullaby", 0.8f);
        endStageAnimator.SetTrigger("Bark");
        stageOneGameController.OnAnimalsStartToBark();
    }

    private void AnimEvt_OnStageMoveUp()
    {
        stageMoveAS.Play();
    }

    private void AnimEvt_OnLightsOn()
    {
        soundMgr.PlaySfx("scene0_floodlight_on", 0.8f);
    }
}
