/*
 * Animation event handlers for the tree: the grow event plays its sound, and the finished event
 * tells the stage controller the tree has grown.
 */
using UnityEngine;
using Zenject;

public class StageOneTreeAnim : MonoBehaviour
{
    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private StageOneGameController stageOneGameController;

    private void AnimEvt_OnTreeGrowFinished()
    {
        stageOneGameController.OnTreeGrowFinished();
    }

    private void AnimEvt_OnTreeGrow()
    {
        soundMgr.PlaySfx("scene1_tree_grow", 0.8f);
    }
}
