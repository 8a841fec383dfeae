/*
 * Fills the platform hooks with log calls and a constant false. platformInitImpl leaves inited
 * false, so the base class's SetAchievement returns before it reaches these hooks.
 */
using System;

//占位，除了测试可以不用
public class PlaceHolderAchievementManager : AchievementManager
{
    private DebugLogger debugLogger = new DebugLogger(true, "PlaceHolderAchievementManager");

    protected override void platformInitImpl()
    {
        
    }

    protected override void setAchievementImpl(Achievement achievement)
    {
        debugLogger.Log("SetAchievement " + achievement.ID);
    }

    protected override void setAchievementProgressImpl(Achievement achievement)
    {
        debugLogger.Log($"SetAchievementProgress Id:{achievement.ID} Progress:{achievement.Progress} TargetProgress:{achievement.TargetProgress}");
    }


    /// <summary>
    /// Constant false, so no id ever reads as unlocked.
    /// </summary>
    protected override bool hasAchievedImpl(string id)
    {
        return false;
    }
}
