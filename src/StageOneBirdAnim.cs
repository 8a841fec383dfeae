/*
 * When the bird lands on the tree, this plays the landing sound, stops its bark loop and reports
 * Bird to the controller.
 */
using NORVATEC;
using UnityEngine;

public class StageOneBirdAnim : StageOneAnimalBaseAnim
{
    private void AnimEvt_BirdJumpTreeFinished()
    {
        soundMgr.PlaySfx("scene1_tree_landing", 0.8f);
        isMoving = false;
        stageOneGameController.OnTreeJumpFinished(StageOneAnimalEnum.Bird);
    }
}
