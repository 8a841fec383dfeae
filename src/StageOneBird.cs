/*
 * A clickable bird puzzle. Clicking its clock plays the cuckoo tick and reports Bird to the stage
 * controller, and PlayAnim fires the BarkOnce trigger.
 */
using NORVATEC;
using UnityEngine;
using Zenject;

public class StageOneBird : StageOnePuzzle
{
    public Animator animator;

    [Inject] private StageOneGameController stageOneGameController = default;

    public void OnClockClicked()
    {
        soundMgr.PlaySfx("scene1_cuckoo_timetick", 0.8f);
        stageOneGameController.OnClockClicked(StageOneAnimalEnum.Bird);
    }


    public override void PlayAnim()
    {
        animator.SetTrigger("BarkOnce");
    }
}
