using System.Linq;
using Fungus;
using PELTARO.Steam;
using UnityEngine;
using Xunit;
using Zenject;

public class AchievementTests : GameTest
{
    /// <summary>A scene object that sets an achievement when the scene injects it, before MainController's Awake inits the managers.</summary>
    private class EarlyAchiever : MonoBehaviour
    {
        public AchievementManager achievementManager;

        [Inject]
        private void SetBeforeInit(AchievementManager manager)
        {
            achievementManager = manager;
            // Runs while SceneContext injects the scene's behaviours, so the later asserts show
            // this call had no effect.
            manager.SetAchievement(AchievementEnum.Challenge_S2Like);
        }
    }

    [Fact]
    public void ProgressUnlocksAndPlatinumReachSteamAndSurviveASave()
    {
        var c = Boot();
        var achievementMgr = c.Resolve<AchievementManager>();
        var steam = PELTAROSteamSDK.Instance;

        // Counted: adds up, its stat follows, it unlocks at its max value.
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S4Laugh, 1, SetOperator.Add);
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S4Laugh, 1, SetOperator.Add);
        // 1 + 1 = 2, below the unlock point, so the stat follows but the achievement stays locked.
        Assert.Equal(2, SaveTests.Progress(c, "Challenge_S4Laugh"));
        Assert.Equal(2, steam.Stats["stat_Challenge_S4Laugh"]);
        Assert.DoesNotContain("Challenge_S4Laugh", steam.Achievements);
        // 2 + 8 = 10, which unlocks it; the restart later reads back the same 10.
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S4Laugh, 8, SetOperator.Add);
        Assert.Contains("Challenge_S4Laugh", steam.Achievements);

        // One-shots unlock at once; platinum waits for all of the others.
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S2Like);
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S5MinSteps);
        Assert.Contains("Challenge_S2Like", steam.Achievements);
        Assert.DoesNotContain("Challenge_Platinum", steam.Achievements);
        // Platinum appears only after this fourth other achievement.
        achievementMgr.SetAchievement(AchievementEnum.Challenge_S8Painting);
        Assert.Contains("Challenge_Platinum", steam.Achievements);
        // Writes the progress into the test's folder, which Restart keeps.
        c.Resolve<GameDataMgr>().Save();

        // A new start with a fresh platform: the saved progress comes back and is sent again.
        c = Restart();
        // Fetched again because the reset made a fresh platform instance.
        steam = PELTAROSteamSDK.Instance;
        Assert.Equal(10, SaveTests.Progress(c, "Challenge_S4Laugh"));
        // Sorted, so the check does not depend on the order the ids were sent.
        Assert.Equal(new[] { "Challenge_Platinum", "Challenge_S2Like", "Challenge_S4Laugh", "Challenge_S5MinSteps", "Challenge_S8Painting" },
            steam.Achievements.OrderBy(id => id));
    }

    [Fact]
    public void NothingIsRecordedBeforeInitOrForAnUnknownId()
    {
        EarlyAchiever early = null;
        // Runs during boot, so the object is in the scene before SceneContext injects it.
        var c = Boot(() => early = new GameObject("EarlyAchiever").AddComponent<EarlyAchiever>());
        Assert.Same(c.Resolve<AchievementManager>(), early.achievementManager);
        Assert.Equal(0, SaveTests.Progress(c, "Challenge_S2Like"));
        Assert.Empty(PELTAROSteamSDK.Instance.Achievements);

        c.Resolve<AchievementManager>().SetAchievement("Challenge_Unknown");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Can't find achievement info:Challenge_Unknown"));
        Assert.Empty(PELTAROSteamSDK.Instance.Achievements);
        Assert.Equal(0, PELTAROSteamSDK.Instance.StoreCount);
    }
}
