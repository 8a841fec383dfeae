/*
 * Connects AchievementManager to Steam through an SDK wrapper singleton. Init sets inited from the
 * current-stats request, and one-shot achievements are set directly. Progress achievements write a
 * stat named with a stat_ prefix and unlock at the target. Each write path ends by storing stats.
 */
using System;
using PELTARO.Steam;

public class SteamAchievementManager : AchievementManager
{
    protected override void platformInitImpl()
    {
        inited = PELTAROSteamSDK.Instance.UserStat_RequestCurrentStats();
        if (!inited)
        {
            m_logger.LogError("Steam request user stats failed");
        }
    }

    protected override void clearAchievementImpl()
    {
    }

    protected override void setAchievementImpl(Achievement achievement)
    {
        PELTAROSteamSDK.Instance.UserStat_SetAchievement(achievement.ID);
        PELTAROSteamSDK.Instance.UserStat_StoreStats();
    }

    protected override void setAchievementProgressImpl(Achievement achievement)
    {
        PELTAROSteamSDK.Instance.UserStat_SetStat("stat_" + achievement.ID, achievement.Progress);
        // Example: id A at progress 3 with target 3 sets stat_A to 3 and unlocks A.
        if(achievement.Progress >= achievement.TargetProgress)
            PELTAROSteamSDK.Instance.UserStat_SetAchievement(achievement.ID);
        PELTAROSteamSDK.Instance.UserStat_StoreStats();

    }

    protected override bool hasAchievedImpl(string id)
    {
        // The result of the call is ignored; achieved is read as the unlock state either way.
        PELTAROSteamSDK.Instance.UserStat_GetAchievement(id, out bool achieved);
        return achieved;
    }
}
