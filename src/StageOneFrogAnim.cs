/*
 * When the frog lands on the tree, this plays the landing sound, stops its bark loop and reports
 * Frog to the controller.
 */
using NORVATEC;
using UnityEngine;

public class StageOneFrogAnim : StageOneAnimalBaseAnim
{
    private void AnimEvt_FrogJumpTreeFinished()
    {
        soundMgr.PlaySfx("scene1_tree_landing", 0.8f);
        isMoving = false;
        stageOneGameController.OnTreeJumpFinished(StageOneAnimalEnum.Frog);
    }
}
