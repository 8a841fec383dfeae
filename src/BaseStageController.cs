/*
 * Base MonoBehaviour for a stage. A script event stores a callback that runs a named Fungus
 * flowchart block, and the curtain-finished hook does nothing by default.
 */
using System;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Febucci.UI;

/// <summary>
/// 单个关卡机内部处理
/// 须继承单个关卡的具体实现
/// </summary>
public class BaseStageController : MonoBehaviour {
    protected Action onComplete;

    public void ScriptEvt_SetOnComplete(StringObjectDictionary paramDict) {
        var tobeExecutedBlockName = paramDict.Get<string>("onComplete");
        var flowchart = paramDict.Get<Fungus.Flowchart>("flowchart");
        // Replaces any earlier callback. The flowchart and block name are captured now, and the
        // block runs only when onComplete is invoked.
        onComplete = () => {
            flowchart.ExecuteBlock(tobeExecutedBlockName);
        };
    }

    public virtual void ScriptEvt_OnShowCurtainFinished(StringObjectDictionary _) {}

    protected void OnDestroy() {
        // Kills only the tweens whose target is this component.
        DOTween.Kill(this);
    }
}
