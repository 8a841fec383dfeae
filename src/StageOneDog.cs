/*
 * Links a dog clock to the injected stage-one controller: a click passes the inherited animalType
 * to it, and PlayAnim plays one bark by setting an animator trigger.
 */
using NORVATEC;
using UnityEngine;
using Zenject;

public class StageOneDog : StageOnePuzzle
{
    public Animator animator;

    [Inject] private StageOneGameController stageOneGameController = default;

    private protected string Name { get { return "Dog"; } }

    public void OnClockClicked()
    {
        // Reports this clock's type to the controller.
        stageOneGameController.OnClockClicked(animalType);
    }


    public override void PlayAnim()
    {
        animator.SetTrigger("BarkOnce");
    }
}
