/*
 * When the dog lands on the tree, this plays the landing sound, stops its bark loop and reports
 * Dog to the controller.
 */
using NORVATEC;
using UnityEngine;

public class StageOneDogAnim : StageOneAnimalBaseAnim
{
    private void AnimEvt_DogJumpTreeFinished()
    {
        soundMgr.PlaySfx("scene1_tree_landing", 0.8f);
        isMoving = false;
        stageOneGameController.OnTreeJumpFinished(StageOneAnimalEnum.Dog);
    }
}
