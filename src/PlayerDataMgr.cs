using System.Collections.Generic;
using NORVATEC.SaveData;
using UnityEngine;
using Zenject;

/// <summary>
/// Owns the "PlayerData" save block: one sub-block per <see cref="PlayerDataID"/>, kept through a
/// reset of the game's progress.
/// </summary>
public class PlayerDataMgr : Manager
{
    [Inject] private SaveDataMgr saveDataMgr;

    /// <summary> Sub-block index of each PlayerDataID inside the PlayerData block. </summary>
    private Dictionary<string, int> dataIndexDict = new Dictionary<string, int>
    {
        { PlayerDataID.META, 0 },
        { PlayerDataID.ACHIEVEMENT, 1 },
    };

    private MultiStreamHandler multiStreamHandler;

    public override void Init()
    {
        if (multiStreamHandler != null)
            return;
        multiStreamHandler = new MultiStreamHandler();
        saveDataMgr.SetStreamHandler(SaveDataID.PLAYER_DATA, multiStreamHandler);
    }

    public void SetStreamHandler(string _dataId, IStreamHandler streamHandler)
    {
        if (!dataIndexDict.ContainsKey(_dataId))
        {
            Debug.LogError($"[PlayerDataMgr SetStreamHandler] invalid dataId , _dataId: {_dataId}");
            return;
        }
        multiStreamHandler.SetStreamHandler(dataIndexDict[_dataId], streamHandler);
    }

    public void RemoveStreamHandler(string _dataId)
    {
        SetStreamHandler(_dataId, null);
    }
}
