using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NORVATEC.SaveData;
using PELTARO.Game;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The save and achievement parts of the main scene, bound as ProjectInstaller and SceneInstaller
/// bind them and started in MainController.Awake's order, over a save folder of the test's own.
/// </summary>
internal static class SaveTestBoot
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string SaveFile(string folder)
    {
        return Path.Combine(folder, "Main", "savedata.dat");
    }

    /// <summary> A new start on the folder: bind, init, load. </summary>
    public static DiContainer Boot(string folder)
    {
        DiContainer c = Bind(folder);
        Start(c);
        return c;
    }

    public static DiContainer Bind(string folder)
    {
        Application.persistentDataPath = folder;
        var c = new DiContainer();
        // ProjectInstaller
        c.BindFactory<string, Transform, GameObject, GOFactory>().FromFactory<GOFromResFactory>();
        c.Bind<SceneObjectManager>().AsSingle();
        // SceneInstaller
        c.Bind<IResourcesManager>().FromFactory<ResourcesFactory>();
        var generalManagers = new List<Type>
        {
            typeof(GameConfigMgr), typeof(GameDataMgr), typeof(PlayerDataMgr), typeof(VarMgr),
            typeof(SceneInstanceManager), typeof(PlayerPrefManager), typeof(SaveMetaDataMgr),
        };
        var managers = new List<Type>(generalManagers) { typeof(AchievementManager) };
        c.Bind<AchievementManager>().To<SteamAchievementManager>().AsSingle();
        c.Bind(generalManagers).AsSingle();
        c.Bind<IManager>().To(managers).FromResolveAll();
        // SoundMgr is bound but left out of the IManager list: it needs the audio config.
        c.Bind<SoundMgr>().AsSingle();
        c.Bind(new List<Type> { typeof(ObjectPool), typeof(CoroutineManager) }).FromNewComponentOnNewGameObject().AsSingle();
        var modules = new List<Type> { typeof(GameMetaDataModule), typeof(ProgressModule), typeof(PaintingDataModule) };
        c.Bind(modules).AsSingle();
        c.Bind<IModule>().To(modules).FromResolveAll();
        c.Bind(new List<Type> { typeof(VarDictMgr), typeof(SaveDataMgr) }).AsSingle();
        return c;
    }

    /// <summary> MainController.Awake's order. </summary>
    public static void Start(DiContainer c)
    {
        c.Resolve<SaveDataMgr>().Init();
        c.Resolve<GameDataMgr>().Init();
        c.Resolve<List<IManager>>().ForEach(mgr => mgr.Init());
        c.Resolve<List<IModule>>().ForEach(module => module.Init());
        c.Resolve<SaveDataMgr>().Load();
    }
}

public class SaveTests : IDisposable
{
    private readonly string folder;

    public SaveTests()
    {
        PlayerLoop.Reset();
        folder = SaveTestBoot.NewFolder();
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SaveLoadAndResetProgress()
    {
        var c = SaveTestBoot.Boot(folder);
        var progress = c.Resolve<ProgressModule>();
        progress.LatestStageEnum = StageStateEnum.StageFive;
        progress.LatestStageEnum = StageStateEnum.StageTwo;
        c.Resolve<PaintingDataModule>().Set(new OnePaintingData
        {
            partList =
            {
                new OnePaintingData.Part { index = 2, localPosition = new Vector3(1.5f, -2f, 0f), direciton = OnePaintingData.Direction.Up, order = 0 },
                new OnePaintingData.Part { index = 0, localPosition = new Vector3(3f, 0.25f, 0f), direciton = OnePaintingData.Direction.DownRight, order = 1 },
            }
        });
        var prefs = c.Resolve<PlayerPrefManager>();
        prefs.BGMVolume = 0.3f;
        prefs.Fullscreen = false;
        prefs.Resolution = prefs.AvailableScreenResList[0];
        c.Resolve<AchievementManager>().SetAchievement(AchievementEnum.Challenge_S2Like);
        c.Resolve<GameDataMgr>().Save();
        c.Resolve<SaveDataMgr>().Save("PlayerPref");

        // Zipped and encrypted: neither JSON nor a zip or gzip file, and no plain text inside.
        byte[] bytes = File.ReadAllBytes(SaveTestBoot.SaveFile(folder));
        Assert.NotEqual((byte)'{', bytes[0]);
        Assert.False(bytes[0] == 'P' && bytes[1] == 'K');
        Assert.False(bytes[0] == 0x1f && bytes[1] == 0x8b);
        Assert.DoesNotContain("latestStage", Encoding.UTF8.GetString(bytes));

        // A restart on the same folder.
        PlayerLoop.Reset();
        c = SaveTestBoot.Boot(folder);
        progress = c.Resolve<ProgressModule>();
        Assert.Equal(StageStateEnum.StageTwo, progress.LatestStageEnum);
        Assert.Equal(StageStateEnum.StageFive, progress.FurthestStageEnum);
        var parts = c.Resolve<PaintingDataModule>().DataRef.partList;
        Assert.Equal(2, parts.Count);
        Assert.Equal((2, new Vector3(1.5f, -2f, 0f), OnePaintingData.Direction.Up, 0),
            (parts[0].index, parts[0].localPosition, parts[0].direciton, parts[0].order));
        Assert.Equal(OnePaintingData.Direction.DownRight, parts[1].direciton);
        prefs = c.Resolve<PlayerPrefManager>();
        Assert.Equal(0.3f, prefs.BGMVolume);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(GameDataParams.CurSaveDataEdition, c.Resolve<SaveMetaDataMgr>().DataRef.edition);
        Assert.Equal(1, Progress(c, "Challenge_S2Like"));

        // Reset progress clears game data only, and a new start still finds it cleared.
        c.Resolve<GameDataMgr>().ClearData();
        Assert.Equal(StageStateEnum.ThreeDays, progress.LatestStageEnum);
        Assert.Empty(c.Resolve<PaintingDataModule>().DataRef.partList);
        PlayerLoop.Reset();
        c = SaveTestBoot.Boot(folder);
        Assert.Equal(StageStateEnum.ThreeDays, c.Resolve<ProgressModule>().FurthestStageEnum);
        Assert.Empty(c.Resolve<PaintingDataModule>().DataRef.partList);
        Assert.Equal(0.3f, c.Resolve<PlayerPrefManager>().BGMVolume);
        Assert.Equal(1, Progress(c, "Challenge_S2Like"));
    }

    internal static int Progress(DiContainer c, string id)
    {
        return c.Resolve<AchievementManager>().DataRef.itemList.Single(item => item.id == id).progress;
    }

    [Fact]
    public void NoSaveFileStartsFromDefaultsWithVariablesRegistered()
    {
        var c = SaveTestBoot.Boot(folder);
        Assert.False(File.Exists(SaveTestBoot.SaveFile(folder)));
        Assert.Equal(StageStateEnum.ThreeDays, c.Resolve<ProgressModule>().LatestStageEnum);
        Assert.Equal("ThreeDays", c.Resolve<VarDictMgr>().Get<string>("LatestStage").Value);
        Assert.Equal(1f, c.Resolve<PlayerPrefManager>().BGMVolume);
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Error);
    }

    [Fact]
    public void UnknownDataIdsAreLoggedAndSkipped()
    {
        var c = SaveTestBoot.Boot(folder);
        var saveDataMgr = c.Resolve<SaveDataMgr>();
        saveDataMgr.Save("Progress");
        Assert.False(File.Exists(SaveTestBoot.SaveFile(folder)));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("invalid dataId , target: Progress"));

        saveDataMgr.SetStreamHandler("Settings", new JsonDataHandler<ProgressData>());
        c.Resolve<GameDataMgr>().SetStreamHandler("Achievement", new JsonDataHandler<ProgressData>());
        Assert.Contains(Debug.Messages, m => m.message.Contains("[SaveDataMgr SetStreamHandler] invalid dataId , _dataId: Settings"));
        Assert.Contains(Debug.Messages, m => m.message.Contains("[GameDataMgr SetStreamHandler] invalid dataId , _dataId: Achievement"));

        // A known id among unknown ones is still saved.
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        saveDataMgr.Save("Nope", "GameData");
        Assert.Equal(StageStateEnum.StageOne, SaveTestBoot.Boot(folder).Resolve<ProgressModule>().LatestStageEnum);
    }

    [Fact]
    public void WithSteamTheSaveSitsInTheUsersOwnFolder()
    {
        PELTARO.Steam.SteamInit.Initialized = true;
        var c = SaveTestBoot.Boot(folder);
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        c.Resolve<GameDataMgr>().Save();
        string userFolder = Path.Combine(folder, PELTARO.Steam.PELTAROSteamSDK.Instance.GetSteamUserID().ToString());
        Assert.True(File.Exists(SaveTestBoot.SaveFile(userFolder)));
        Assert.False(File.Exists(SaveTestBoot.SaveFile(folder)));

        PELTARO.Steam.SteamInit.Initialized = false;
        Assert.Equal(StageStateEnum.ThreeDays, SaveTestBoot.Boot(folder).Resolve<ProgressModule>().LatestStageEnum);
    }

    [Fact]
    public void ADamagedFileFailsTheLoad()
    {
        var c = SaveTestBoot.Boot(folder);
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        c.Resolve<GameDataMgr>().Save();
        string file = SaveTestBoot.SaveFile(folder);
        byte[] bytes = File.ReadAllBytes(file);
        bytes[bytes.Length / 2] ^= 0xFF;
        bytes[bytes.Length - 1] ^= 0xFF;
        File.WriteAllBytes(file, bytes);

        c = SaveTestBoot.Bind(folder);
        Assert.ThrowsAny<Exception>(() => SaveTestBoot.Start(c));
    }

    [Fact]
    public void SavingOneBlockKeepsTheOthersFromTheLoadedFile()
    {
        var c = SaveTestBoot.Boot(folder);
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageThree;
        c.Resolve<GameDataMgr>().Save();

        c = SaveTestBoot.Boot(folder);
        c.Resolve<PlayerPrefManager>().SFXVolume = 0.5f;
        c.Resolve<SaveDataMgr>().Save("PlayerPref");

        c = SaveTestBoot.Boot(folder);
        Assert.Equal(StageStateEnum.StageThree, c.Resolve<ProgressModule>().LatestStageEnum);
        Assert.Equal(0.5f, c.Resolve<PlayerPrefManager>().SFXVolume);
    }

    [Fact]
    public void MultiBlockFileHandlerWritesEachBlockAfterItsEndPosition()
    {
        Application.persistentDataPath = folder;
        var first = new JsonDataHandler<ProgressData>();
        var second = new JsonDataHandler<ProgressData>();
        second.DataRef.latestStage = StageStateEnum.StageSix;
        var handler = new MultiBlockFileHandler("plain.dat");
        handler.SetStreamHandler(0, first);
        handler.SetStreamHandler(2, second);
        handler.Save();

        byte[] bytes = File.ReadAllBytes(Path.Combine(folder, "plain.dat"));
        long end0 = BitConverter.ToInt64(bytes, 0);
        long end1 = BitConverter.ToInt64(bytes, (int)end0);
        long end2 = BitConverter.ToInt64(bytes, (int)end1);
        Assert.Contains("\"latestStage\":-2", Encoding.UTF8.GetString(bytes, 8, (int)end0 - 8));
        Assert.Equal(end0 + 8, end1);
        Assert.Equal(bytes.Length, end2);
        Assert.Contains("\"latestStage\":6", Encoding.UTF8.GetString(bytes, (int)end1 + 8, (int)(end2 - end1 - 8)));

        var reread = new JsonDataHandler<ProgressData>();
        var loader = new MultiBlockFileHandler("plain.dat");
        loader.SetStreamHandler(2, reread);
        loader.Load();
        Assert.Equal(StageStateEnum.StageSix, reread.DataRef.latestStage);
    }
}
