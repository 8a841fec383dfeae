/*
 * Animation event handler that fires the tree's "grow" trigger once the hourglass has fallen.
 */
using UnityEngine;

public class StageOneHourGlassDownAnim :MonoBehaviour
{
    public Animator treeAnimator;

    public void AnimEvt_OnDownAnimationFinished()
    {
        treeAnimator.SetTrigger("grow");
    }
}
