using System;
using System.Collections.Generic;
using NORVATEC.SaveData;
using UnityEngine;
using Zenject;

/// <summary>
/// Owns the "GameData" save block: one sub-block per <see cref="GameDataID"/>, each filled by the
/// module that registers it.
/// </summary>
public class GameDataMgr : Manager
{
    [Inject] private SaveDataMgr saveDataMgr;

    /// <summary> Sub-block index of each GameDataID inside the GameData block. </summary>
    private Dictionary<string, int> dataIndexDict = new Dictionary<string, int>
    {
        { GameDataID.META, 0 },
        { GameDataID.SERIAL_VAR, 1 },
        { GameDataID.PROGRESS, 2 },
        { GameDataID.PAINTING, 3 },
    };

    private MultiStreamHandler multiStreamHandler;

    /// <summary> Raised by ClearData once the sub-blocks have started over, before they are saved. </summary>
    public event Action OnDataCleared;

    /// <summary>
    /// MainController calls this directly and again through the IManager list; the second call
    /// keeps the handler the modules registered with.
    /// </summary>
    public override void Init()
    {
        if (multiStreamHandler != null)
            return;
        multiStreamHandler = new MultiStreamHandler();
        saveDataMgr.SetStreamHandler(SaveDataID.GAME_DATA, multiStreamHandler);
    }

    public void SetStreamHandler(string _dataId, IStreamHandler streamHandler)
    {
        if (!dataIndexDict.ContainsKey(_dataId))
        {
            Debug.LogError($"[GameDataMgr SetStreamHandler] invalid dataId , _dataId: {_dataId}");
            return;
        }
        multiStreamHandler.SetStreamHandler(dataIndexDict[_dataId], streamHandler);
    }

    public void RemoveStreamHandler(string _dataId)
    {
        SetStreamHandler(_dataId, null);
    }

    /// <summary>
    /// Saves the game's progress together with the player data (achievements) and the meta block;
    /// player prefs are saved on their own.
    /// </summary>
    public void Save()
    {
        saveDataMgr.Save(SaveDataID.META, SaveDataID.PLAYER_DATA, SaveDataID.GAME_DATA);
    }

    /// <summary>
    /// Reset progress: every game data sub-block starts over and is saved so; player data and
    /// prefs are left alone.
    /// </summary>
    public void ClearData()
    {
        multiStreamHandler.ClearData();
        OnDataCleared?.Invoke();
        saveDataMgr.Save(SaveDataID.GAME_DATA);
    }
}
