/*
 * Serializable save record of the latest and furthest stages, both defaulting to ThreeDays.
 */
using System;

[Serializable]
public class ProgressData
{
    public StageStateEnum furthestStage = StageStateEnum.ThreeDays;
    public StageStateEnum latestStage = StageStateEnum.ThreeDays;
}
