using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using Zenject;

public class StartTests : GameTest
{
    // J1: the start boots the main scene: managers, then modules, then the save is loaded, then the
    // entry script runs; a progress saved by an earlier run is there after the boot.
    [Fact]
    public void BootInitsInOrderLoadsTheSaveAndRunsTheEntryScript()
    {
        var first = GameHost.Boot();
        Assert.Empty(first.Exceptions);
        first.Container.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageThree;
        first.Container.Resolve<GameDataMgr>().Save();

        PlayerLoop.Reset();
        CultureInfo.DefaultThreadCurrentCulture = null;
        InitProbe.Seen.Clear();
        var boot = GameHost.Boot(() => UnityEngine.Object.FindObjectOfType<SceneContext>().Installers.Add(
            new GameObject("Probe").AddComponent<InitProbe>()));

        Assert.Empty(boot.Exceptions);
        Assert.Equal(CultureInfo.InvariantCulture, CultureInfo.DefaultThreadCurrentCulture);
        Assert.Equal(new[] { "manager: vars True, progress False", "module: vars True, progress False" }, InitProbe.Seen);
        Assert.Equal(StageStateEnum.StageThree, boot.Container.Resolve<ProgressModule>().LatestStageEnum);
        Assert.Equal("StageThree", boot.Container.Resolve<VarMgr>().GetValueByString("LatestStage").Object);
        Assert.True(boot.EntryScriptReached);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Warning && m.message.Contains("flowchart Game is not in the scene"));
    }

    // Bound after the game's own managers and modules, so its Init runs last among each.
    private class InitProbe : MonoInstaller
    {
        public static readonly List<string> Seen = new List<string>();

        public override void InstallBindings()
        {
            Container.Bind<IManager>().To<ProbeManager>().AsSingle();
            Container.Bind<IModule>().To<ProbeModule>().AsSingle();
        }

        private class ProbeManager : Manager
        {
            [Inject] VarDictMgr varDictMgr;

            public override void Init()
            {
                Seen.Add($"manager: vars {varDictMgr.Has("returnValue")}, progress {varDictMgr.Has("LatestStage")}");
            }
        }

        private class ProbeModule : Module
        {
            [Inject] VarDictMgr varDictMgr;

            public override void Init()
            {
                Seen.Add($"module: vars {varDictMgr.Has("returnValue")}, progress {varDictMgr.Has("LatestStage")}");
            }
        }
    }
}
