/*
 * Checks GameConfigMgr, resolved from a booted container: indexed configs load once and are then
 * kept, settings parse to several types, and a missing key, a wrong type or a broken index logs an
 * error and gives a default or null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTest
{
    [Fact]
    public void IndexedConfigsLoadAndSettingsParse()
    {
        GameConfigMgr config = Boot().Resolve<GameConfigMgr>();

        List<PoolSetting> pool = config.GetConfig<List<PoolSetting>>(GameConfigNameGeneral.OBJECT_POOL);
        Assert.Contains(pool, p => p.prefabName == "AudioSource" && p.amountToBuffer == 2);
        // A second read returns the same list instance, so the first read's result is cached.
        Assert.Same(pool, config.GetConfig<List<PoolSetting>>(GameConfigNameGeneral.OBJECT_POOL));

        Assert.Equal("1.0.0", config.GetSettingValue<string>("Version"));
        Assert.False(config.GetSettingValue<bool>("ShowCompileTime"));
        Assert.Equal(1f, config.GetSettingValue<float>("MoveUpSpeed"));
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Error);

        // A missing key gives the type's default, 0 for int, together with a logged error.
        Assert.Equal(0, config.GetSettingValue<int>("NoSuchSetting"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("generalSetting does not contains key, key: NoSuchSetting"));
    }

    [Fact]
    public void SettingOfAnotherTypeLogsAndGivesDefault()
    {
        GameConfigMgr config = Boot().Resolve<GameConfigMgr>();

        // The string "1.0.0" cannot be parsed as an int, so the result is 0 and the parse error is
        // logged.
        Assert.Equal(0, config.GetSettingValue<int>("Version"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("[ParsableObject Parse]"));
    }

    [Fact]
    public void BrokenIndexLogsAndUnknownKeysAreReported()
    {
        // Text that is not JSON still builds the index but logs an error, and any lookup in it
        // then gives null with a message naming the key.
        var index = new GameConfigDict("not json");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error);

        Assert.Null(index["General"]);
        Assert.Contains(Debug.Messages, m => m.message.Contains("GameConfig does not contains key, please check config of config, key: General"));
    }
}
