/*
 * Chains scene five's parts like any multi-part stage, but starts the first part only when the
 * curtain-showing script event finishes, not in Start.
 */
using UnityEngine;
using Fungus;
using UnityEngine.Events;
using DG.Tweening;
using Zenject;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

public class StageFiveController : MultiPartStageController
{
    protected override void Start()
    {
        RegAllPart();
    }

    public override void ScriptEvt_OnShowCurtainFinished(StringObjectDictionary paramDict)
    {
        base.ScriptEvt_OnShowCurtainFinished(paramDict);
        ActiveCurPart();
    }
}
