/*
 * Chains the four parts of stage seven. Start gives each part a completion callback. Each callback
 * deactivates the finished part and starts the next one, and the fourth raises the stage's own
 * onComplete.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class StageSevenController : BaseStageController
{
    public bool isDebug;
    [Range(1, 4)]
    public int debugStartPart;

    public StageSevenPartOne partOne;
    public StageSevenPartTwo partTwo;
    public StageSevenPartThree partThree;
    public StageSevenPartFour partFour;

    void Start()
    {
        partOne.onPartComplete = OnPartOneComplete;
        partTwo.onPartComplete = OnPartTwoComplete;
        partThree.onPartComplete = OnPartThreeComplete;
        partFour.onPartComplete = OnPartFourComplete;
    }

    /// <summary>
    /// Starts the given part only at the end of the current frame, after that frame's other updates
    /// and rendering have run.
    /// </summary>
    IEnumerator DebugPart(StagePart _stagePart)
    {
        yield return new WaitForEndOfFrame();
        _stagePart.OnPartStart();
    }

    void OnPartOneComplete()
    {
        partOne.gameObject.SetActive(false);
        partTwo.OnPartStart();
    }

    void OnPartTwoComplete()
    {
        partTwo.gameObject.SetActive(false);
        partThree.OnPartStart();
    }

    void OnPartThreeComplete()
    {
        partThree.gameObject.SetActive(false);
        partFour.OnPartStart();
    }

    /// <summary>
    /// Part four stays active here; only the stage's completion event is raised.
    /// </summary>
    void OnPartFourComplete()
    {
        onComplete?.Invoke();
    }
}
