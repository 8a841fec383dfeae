
//尚未实现，使用时可参考SteamAchievementManager的实现
public class WeGameAchievementManager : AchievementManager
{
    /// <summary>
    /// Leaves inited false, so the base class's SetAchievement, HasAchieved and CheckPlatinumTrophy
    /// return before reaching the hooks below.
    /// </summary>
    protected override void platformInitImpl()
    {
        
    }

    /// <summary>
    /// Adds nothing beyond the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override bool hasAchievedImpl(string id)
    {
        return false;
    }

    protected override void setAchievementImpl(Achievement achievement)
    {

    }

    protected override void setAchievementProgressImpl(Achievement achievement)
    {
    }

    protected override void clearAchievementImpl()
    {

    }
}
