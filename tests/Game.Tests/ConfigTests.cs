using System;
using System.Collections.Generic;
using PELTARO.Game;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The infra parts bound the way ProjectInstaller and SceneInstaller bind them, in a project
/// context so that ITickables tick and NonLazy bindings are made.
/// </summary>
public class InfraInstaller : ScriptableObjectInstaller
{
    public override void InstallBindings()
    {
        // ProjectInstaller
        Container.BindFactory<string, Transform, GameObject, GOFactory>().FromFactory<GOFromResFactory>();
        Container.Bind<SceneObjectManager>().AsSingle().NonLazy();
        // SceneInstaller
        Container.BindFactory<GameObject, GameState, ComponentFactory<GameState>>().FromFactory<NewComponentFactory<GameState>>();
        Container.BindInterfacesAndSelfTo<InputMgr>().AsSingle().NonLazy();
        Container.Bind<IResourcesManager>().FromFactory<ResourcesFactory>();
        Container.Bind(new List<Type> { typeof(GameConfigMgr), typeof(SceneInstanceManager), typeof(SceneObjectByPathMgr), typeof(GameStateMgr) }).AsSingle().NonLazy();
        Container.Bind(new List<Type> { typeof(ObjectPool), typeof(TimeMgr) }).FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind(new List<Type> { typeof(VarDictMgr) }).AsSingle().NonLazy();
        Container.Bind<SceneObjectFunc>().AsSingle();
    }

    /// <summary>The container, with GameConfigMgr initialised as MainController does first.</summary>
    public static DiContainer Boot()
    {
        var container = ProjectContext.Create(ScriptableObject.CreateInstance<InfraInstaller>()).Container;
        container.Resolve<GameConfigMgr>().Init();
        return container;
    }
}

public class ConfigTests
{
    public ConfigTests()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void IndexedConfigsLoadAndSettingsParse()
    {
        GameConfigMgr config = InfraInstaller.Boot().Resolve<GameConfigMgr>();

        List<PoolSetting> pool = config.GetConfig<List<PoolSetting>>(GameConfigNameGeneral.OBJECT_POOL);
        Assert.Contains(pool, p => p.prefabName == "AudioSource" && p.amountToBuffer == 2);
        Assert.Same(pool, config.GetConfig<List<PoolSetting>>(GameConfigNameGeneral.OBJECT_POOL));

        Assert.Equal("1.0.0", config.GetSettingValue<string>("Version"));
        Assert.False(config.GetSettingValue<bool>("ShowCompileTime"));
        Assert.Equal(1f, config.GetSettingValue<float>("MoveUpSpeed"));
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Error);

        Assert.Equal(0, config.GetSettingValue<int>("NoSuchSetting"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("generalSetting does not contains key, key: NoSuchSetting"));
    }

    [Fact]
    public void SettingOfAnotherTypeLogsAndGivesDefault()
    {
        GameConfigMgr config = InfraInstaller.Boot().Resolve<GameConfigMgr>();

        Assert.Equal(0, config.GetSettingValue<int>("Version"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("[ParsableObject Parse]"));
    }

    [Fact]
    public void BrokenIndexLogsAndUnknownKeysAreReported()
    {
        var index = new GameConfigDict("not json");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error);

        Assert.Null(index["General"]);
        Assert.Contains(Debug.Messages, m => m.message.Contains("GameConfig does not contains key, please check config of config, key: General"));
    }
}
