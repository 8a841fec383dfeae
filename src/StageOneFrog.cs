/*
 * A clickable frog puzzle. Clock clicks report the inherited animalType to the stage controller,
 * and PlayAnim fires the BarkOnce trigger.
 */
using NORVATEC;
using UnityEngine;
using Zenject;

public class StageOneFrog : StageOnePuzzle
{
    public Animator animator;

    [Inject] private StageOneGameController stageOneGameController = default;

    public void OnClockClicked()
    {
        stageOneGameController.OnClockClicked(animalType);
    }

    public override void PlayAnim()
    {
        animator.SetTrigger("BarkOnce");
    }
}
