/*
 * When the cat lands on the tree, this plays the landing sound, stops its bark loop and reports
 * Cat to the controller.
 */
using NORVATEC;
using UnityEngine;

public class StageOneCatAnim : StageOneAnimalBaseAnim
{
    private void AnimEvt_CatJumpTreeFinished()
    {
        soundMgr.PlaySfx("scene1_tree_landing", 0.8f);
        isMoving = false;
        stageOneGameController.OnTreeJumpFinished(StageOneAnimalEnum.Cat);
    }
}
