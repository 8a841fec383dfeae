/*
 * Plugs AchievementManager into a platform with empty hooks. platformInitImpl leaves inited false,
 * so SetAchievement, HasAchieved and CheckPlatinumTrophy in the base class return early, and saved
 * progress is not changed through them. OnDataLoaded still pairs config rows with save records in
 * dict.
 */
using System.Collections.Generic;

//尚未实现，使用时可参考SteamAchievementManager的实现
public class XboxAchievementManager : AchievementManager
{
    /// <summary>
    /// Holds 54 achievement id strings grouped by prefix (Final, Mission, Handle, Collect,
    /// PROGRESS) in a fixed order. SetAchievement looks ids up in the base class's dict, which is
    /// built from the config table, not in this list.
    /// </summary>
    private List<string> trophyList = new List<string>() { 
        "Final_P_BelnoRio",
        "Mission_G_AllOver",
        "Mission_S_YangFan",
        "Mission_S_GuoYi",
        "Mission_S_SongJian",
        "Mission_S_Father",
        "Mission_S_Uncle",
        "Mission_S_KeYun",
        "Mission_S_OldGe",
        "Mission_G_LadyYang",
        "Mission_S_AllMissions",
        "Mission_G_Starlight",
        "Mission_B_OldWang",
        "Mission_B_OldYang",
        "Mission_B_CaoGe",
        "Mission_B_Fang",
        "Mission_B_TanGe",
        "Mission_B_Secret",
        "Mission_B_AuntQi",
        "Mission_B_SisterQi",
        "Handle_S_MiniRacer",
        "Handle_B_WanrioKeng",
        "Handle_S_Wanrio",
        "Handle_B_ContraKeng",
        "Handle_S_Contra",
        "Handle_B_Playstation",
        "Handle_B_Yoyo",
        "Handle_S_Egg",
        "Collect_B_AllCards",
        "Collect_S_AllShiningCards",
        "Collect_G_AllItems",
        "Collect_B_Aleminiemu",
        "Collect_B_Grandfather",
        "Collect_B_Money",
        "Collect_G_HumanFootprint",
        "Collect_S_Magazine",
        "PROGRESS_DAY_0_Lollipop",
        "PROGRESS_DAY_0_AbandonKe",
        "PROGRESS_DAY_0_Imperfect",
        "Collect_B_CaoMotor",
        "Collect_B_UrbanElegy",
        "Collect_B_KangDa",
        "Collect_B_KeyunDisappear",
        "Collect_B_NeZha",
        "Collect_B_SongJianFather",
        "Collect_B_Lottery",
        "Collect_B_Home",
        "Collect_B_KengDie",
        "Collect_B_UncleBai",
        "Collect_B_PoorFan",
        "Collect_B_PoorMe",
        "Collect_B_TakeYourHand",
        "Collect_B_GreetingCard",
        "Collect_B_BeatCai",
    };

    protected override void platformInitImpl()
    {
        
    }

    protected override void setAchievementImpl(Achievement achievement)
    {
        
    }

    protected override void setAchievementProgressImpl(Achievement achievement)
    {
        
    }

    /// <summary>
    /// Constant false, so no id ever reads as unlocked.
    /// </summary>
    protected override bool hasAchievedImpl(string id)
    {
        return false;
    }
}
