/*
 * Exercises saving end to end through the booted container. It saves progress, a painting, player
 * prefs and an achievement, checks the file is not plain JSON, zip or gzip, restarts on the same
 * folder and compares. Other tests cover reset, defaults with no file, variable unregistration,
 * unknown ids, the Steam user folder, a damaged file and partial saves. The last test reads the
 * raw block layout: each block is an 8-byte absolute end offset followed by its data.
 */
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

public class SaveTests : GameTest
{
    /// <summary>The save file under a persistent data folder, the test's own unless given.</summary>
    private static string SaveFile(string folder = null)
    {
        // The save lives at Main/savedata.dat under the given folder.
        return Path.Combine(folder ?? Application.persistentDataPath, "Main", "savedata.dat");
    }

    [Fact]
    public void SaveLoadAndResetProgress()
    {
        var c = Boot();
        var progress = c.Resolve<ProgressModule>();
        // Setting StageFive and then StageTwo leaves latest at StageTwo and furthest at StageFive,
        // as checked after the restart.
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
        // Game data and player prefs go into the same file through separate calls.
        c.Resolve<SaveDataMgr>().Save("PlayerPref");

        // Zipped and encrypted: neither JSON nor a zip or gzip file, and no plain text inside.
        byte[] bytes = File.ReadAllBytes(SaveFile());
        // Rules out a leading '{', the PK zip signature and the 0x1f 0x8b gzip signature, and
        // checks that no field name shows as plain text.
        Assert.NotEqual((byte)'{', bytes[0]);
        Assert.False(bytes[0] == 'P' && bytes[1] == 'K');
        Assert.False(bytes[0] == 0x1f && bytes[1] == 0x8b);
        Assert.DoesNotContain("latestStage", Encoding.UTF8.GetString(bytes));

        // A restart on the same folder.
        c = Restart();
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
        // The first available resolution is restored, which has a width of 1280 here.
        Assert.Equal(1280, Screen.width);
        Assert.Equal(GameDataParams.CurSaveDataEdition, c.Resolve<SaveMetaDataMgr>().DataRef.edition);
        Assert.Equal(GameDataParams.RELEASE_SAVE_DATA_VERSION, c.Resolve<SaveMetaDataMgr>().DataRef.version);
        Assert.Equal(1, Progress(c, "Challenge_S2Like"));

        // Reset progress clears game data only, and a new start still finds it cleared.
        c.Resolve<GameDataMgr>().ClearData();
        // ClearData resets progress to ThreeDays and empties the painting, leaving prefs and
        // achievements untouched.
        Assert.Equal(StageStateEnum.ThreeDays, progress.LatestStageEnum);
        Assert.Empty(c.Resolve<PaintingDataModule>().DataRef.partList);
        c = Restart();
        Assert.Equal(StageStateEnum.ThreeDays, c.Resolve<ProgressModule>().FurthestStageEnum);
        Assert.Empty(c.Resolve<PaintingDataModule>().DataRef.partList);
        Assert.Equal(0.3f, c.Resolve<PlayerPrefManager>().BGMVolume);
        Assert.Equal(1, Progress(c, "Challenge_S2Like"));
    }

    internal static int Progress(DiContainer c, string id)
    {
        // Single throws if the id is missing or listed twice.
        return c.Resolve<AchievementManager>().DataRef.itemList.Single(item => item.id == id).progress;
    }

    [Fact]
    public void NoSaveFileStartsFromDefaultsWithVariablesRegistered()
    {
        var c = Boot();
        // Booting alone writes no save file.
        Assert.False(File.Exists(SaveFile()));
        Assert.Equal(StageStateEnum.ThreeDays, c.Resolve<ProgressModule>().LatestStageEnum);
        Assert.Equal("ThreeDays", c.Resolve<VarDictMgr>().Get<string>("LatestStage").Value);
        Assert.Equal(1f, c.Resolve<PlayerPrefManager>().BGMVolume);
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Error);
    }

    [Fact]
    public void ClosingTheMainSceneUnregistersTheProgressVariables()
    {
        var varDictMgr = Boot().Resolve<VarDictMgr>();
        // Destroying MainController's object unregisters all four progress variables after a
        // frame.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<MainController>().gameObject);
        PlayerLoop.Step();
        Assert.DoesNotContain(new[] { "LatestStage", "FurthestStage", "IsIntroCompleted", "FurthestStageIndex" }, varDictMgr.Has);
    }

    [Fact]
    public void UnknownDataIdsAreLoggedAndSkipped()
    {
        var c = Boot();
        var saveDataMgr = c.Resolve<SaveDataMgr>();
        // "Progress" is not a save id, so it is logged and no file is written.
        saveDataMgr.Save("Progress");
        Assert.False(File.Exists(SaveFile()));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("invalid dataId , target: Progress"));

        // Each manager logs its own error for an id it does not own.
        saveDataMgr.SetStreamHandler("Settings", new JsonDataHandler<ProgressData>());
        c.Resolve<GameDataMgr>().SetStreamHandler("Achievement", new JsonDataHandler<ProgressData>());
        Assert.Contains(Debug.Messages, m => m.message.Contains("[SaveDataMgr SetStreamHandler] invalid dataId , _dataId: Settings"));
        Assert.Contains(Debug.Messages, m => m.message.Contains("[GameDataMgr SetStreamHandler] invalid dataId , _dataId: Achievement"));

        // A known id among unknown ones is still saved.
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        saveDataMgr.Save("Nope", "GameData");
        Assert.Equal(StageStateEnum.StageOne, Restart().Resolve<ProgressModule>().LatestStageEnum);
    }

    [Fact]
    public void WithSteamTheSaveSitsInTheUsersOwnFolder()
    {
        // With the Steam flag set, the save goes under a folder named by the user's Steam id.
        PELTARO.Steam.SteamInit.Initialized = true;
        var c = Boot();
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        c.Resolve<GameDataMgr>().Save();
        string userFolder = Path.Combine(Application.persistentDataPath, PELTARO.Steam.PELTAROSteamSDK.Instance.GetSteamUserID().ToString());
        Assert.True(File.Exists(SaveFile(userFolder)));
        Assert.False(File.Exists(SaveFile()));

        // A new start without Steam (the reset leaves it off) finds no save in the folder itself.
        Assert.Equal(StageStateEnum.ThreeDays, Restart().Resolve<ProgressModule>().LatestStageEnum);
    }

    [Fact]
    public void ADamagedFileFailsTheLoad()
    {
        var c = Boot();
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageOne;
        c.Resolve<GameDataMgr>().Save();
        string file = SaveFile();
        byte[] bytes = File.ReadAllBytes(file);
        // Flipping one middle byte and the last byte damages the stored data.
        bytes[bytes.Length / 2] ^= 0xFF;
        bytes[bytes.Length - 1] ^= 0xFF;
        File.WriteAllBytes(file, bytes);

        // A new start: MainController's Awake throws in the load, and the boot logs it.
        PlayerLoop.Reset();
        // Resets the loop and boots directly so the exceptions from the failed load can be read.
        Assert.NotEmpty(GameHost.Boot().Exceptions);
    }

    [Fact]
    public void SavingOneBlockKeepsTheOthersFromTheLoadedFile()
    {
        var c = Boot();
        c.Resolve<ProgressModule>().LatestStageEnum = StageStateEnum.StageThree;
        c.Resolve<GameDataMgr>().Save();

        // After a restart has loaded the file, saving only PlayerPref keeps the progress block
        // written earlier.
        c = Restart();
        c.Resolve<PlayerPrefManager>().SFXVolume = 0.5f;
        c.Resolve<SaveDataMgr>().Save("PlayerPref");

        c = Restart();
        Assert.Equal(StageStateEnum.StageThree, c.Resolve<ProgressModule>().LatestStageEnum);
        Assert.Equal(0.5f, c.Resolve<PlayerPrefManager>().SFXVolume);
    }

    [Fact]
    public void MultiBlockFileHandlerWritesEachBlockAfterItsEndPosition()
    {
        var first = new JsonDataHandler<ProgressData>();
        var second = new JsonDataHandler<ProgressData>();
        second.DataRef.latestStage = StageStateEnum.StageSix;
        var handler = new MultiBlockFileHandler("plain.dat");
        handler.SetStreamHandler(0, first);
        handler.SetStreamHandler(2, second);
        handler.Save();

        byte[] bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "plain.dat"));
        // The first 8 bytes give where block 0 ends. Block 1 has no handler, so its record is just
        // its 8-byte end (end1 = end0 + 8). Block 2's end equals the file length.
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
