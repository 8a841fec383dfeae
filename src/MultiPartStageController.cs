/*
 * Runs a stage as an ordered chain of parts. Every part starts hidden, only the part at the shared
 * index is shown and started, and each part's completion moves the index on by one. The last
 * part's completion raises the stage's own completion instead.
 */
using UnityEngine;
using Fungus;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using Zenject;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

public abstract class MultiPartStageController : BaseStageController
{
    public bool debug;
    public int debugIndex;

    public List<StagePart> stagePartList;

    protected int index;

    protected virtual void Start()
    {
        RegAllPart();
        ActiveCurPart();
    }

    protected void RegAllPart()
    {
        index = 0;
        for (int i = 0; i < stagePartList.Count; i++)
        {
            var stagePart = stagePartList[i];
            stagePart.gameObject.SetActive(false);
            stagePart.onPartComplete += () =>
            {
                // With three parts, a completion at index 2 fails 2 < 2, so onComplete fires
                // instead of the index advancing.
                if (index < stagePartList.Count - 1)
                {
                    index += 1;
                    ActiveCurPart();
                }
                else
                {
                    onComplete?.Invoke();
                }
            };
        }
    }

    protected void ActiveCurPart()
    {
        if (index > 0)
        {
            // Only the immediately preceding part is hidden, which is enough because parts run
            // strictly in order.
            stagePartList[index - 1].gameObject.SetActive(false);
        }
        stagePartList[index].gameObject.SetActive(true);
        stagePartList[index].OnPartStart();
    }
}
