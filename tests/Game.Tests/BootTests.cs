/*
 * Checks how Boot reads its boot config from Resources: the flags in the shipped config, and the
 * logged fallback when no config can be found.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BootTests
{
    public BootTests()
    {
        PlayerLoop.Reset();
        // Clearing Boot's private static bootConfig by reflection makes the first read of a flag
        // in each test load the config afresh.
        typeof(Boot).GetField("bootConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void ReadsTheShippedBootConfig()
    {
        Assert.False(Boot.NeedEncrypt);
        Assert.False(Boot.NeedDescrypt);
        Assert.Null(Boot.ResourcesEdition);
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Error);
    }

    [Fact]
    public void MissingConfigFallsBackToPlainAndLogs()
    {
        string saved = Resources.RootPath;
        Resources.RootPath = Path.Combine(Path.GetTempPath(), "no-resources-here");
        try
        {
            Assert.False(Boot.NeedEncrypt);
            Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Failed to deserialize boot config"));
        }
        finally
        {
            // Clearing the field again drops the config read from the missing folder, so later
            // tests load the real one.
            Resources.RootPath = saved;
            typeof(Boot).GetField("bootConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
