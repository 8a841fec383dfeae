/*
 * Maps save-data ids to blocks of save files and groups save requests by file. Init must run
 * first: it builds one MultiBlockFileHandler at GameDataParams.DataSavePath over a
 * ZipAndEncryptedPersistProvider and maps four data ids to its blocks 0 to 3. Callers attach a
 * stream handler per id. Save passes the requested block indexes to each file handler in one call,
 * and Load calls Load on each file handler in pathDict.
 */
using System.Collections.Generic;
using System.Linq;
using NORVATEC.SaveData;
using UnityEngine;
using Zenject;

public class SaveDataMgr
{
    /// <summary>. dataId dict，dataId _ serializer _ dataIndex </summary>
    Dictionary<string, (IFileHandler, int)> dataIdDict;

    /// <summary> dataId dict，dataId _ serializer _ dataIndex </summary>
    Dictionary<(IFileHandler, int), string> reverseDataIdDict;

    /// <summary>. save path dict，persistTool _ path </summary>
    Dictionary<IFileHandler, string> pathDict;

    public void Init()
    {
        var iPersistTool = new ZipAndEncryptedPersistProvider(new PCAndMacWithSteamWeGamePersistTool(), GameDataParams.View);
        var multiBlockHandler = new MultiBlockFileHandler(GameDataParams.DataSavePath, iPersistTool);

        // One entry per file handler; Load walks this dictionary, so each file is read once.
        pathDict = new Dictionary<IFileHandler, string>
        {
            { multiBlockHandler, GameDataParams.DataSavePath }
        };

        dataIdDict = new Dictionary<string, (IFileHandler, int)>
        {
            { SaveDataID.META, (multiBlockHandler, 0) },
            { SaveDataID.PLAYER_DATA, (multiBlockHandler, 1) },
            { SaveDataID.PLAYER_PREF, (multiBlockHandler, 2) },
            { SaveDataID.GAME_DATA, (multiBlockHandler, 3) },
        };

        // 初始化反向dict
        reverseDataIdDict = new Dictionary<(IFileHandler, int), string>();
        // Dictionary.Add throws if two ids share a handler and block, so every id must own a
        // distinct block.
        foreach (var kvp in dataIdDict)
            reverseDataIdDict.Add(kvp.Value, kvp.Key);
    }


    #region Stream托管

    /// <param name="_dataId">存档序列化的数据id，<see cref="NORVATEC.SaveData.DataID"/></param>
    /// <param name="streamHandler">序列化或反序列化使用的工具，实现了<see cref="IStreamHandler"/>或<see cref="ISplitable"/></param>
    public void SetStreamHandler(string _dataId, IStreamHandler streamHandler)
    {
        // A null handler is rejected here; RemoveStreamHandler is the way to clear a block.
        if (streamHandler == null)
        {
            Debug.LogError($"[SaveDataMgr SetStreamHandler] _serializer is null , _dataId: {_dataId}");
            return;
        }

        if (!dataIdDict.ContainsKey(_dataId))
        {
            Debug.LogError($"[SaveDataMgr SetStreamHandler] invalid dataId , _dataId: {_dataId}");
            return;
        }

        var (fileHandler, dataIndex) = dataIdDict[_dataId];
        fileHandler.SetStreamHandler(dataIndex, streamHandler);
    }

    /// <summary>
    /// 移除有传入的StreamHandler的存档序列化数据，写入读取存档会跳过对应存档
    /// </summary>
    /// <param name="_dataId">存档序列化的数据id，<see cref="NORVATEC.SaveData.DataID"/></param>
    public void RemoveStreamHandler(string _dataId)
    {
        if (!dataIdDict.ContainsKey(_dataId))
        {
            Debug.LogError($"[SaveDataMgr RemoveStreamHandler] invalid dataId , _dataId: {_dataId}");
            return;
        }

        var (fileHandler, dataIndex) = dataIdDict[_dataId];
        fileHandler.SetStreamHandler(dataIndex, null);
    }

    #endregion


    public void Save(params string[] targets)
    {
        // The params form copies the ids into a list and takes the same path.
        Save(targets.ToList());
    }
    public void Save(List<string> targetList)
    {
        // For example, Save(PLAYER_DATA, GAME_DATA) yields {multiBlockHandler: [1, 3]}, so the
        // file handler saves both blocks in one call.
        var fileHandlerDict = GetFileHandlerDictByTargetList(targetList);

        foreach (var kvp in fileHandlerDict)
        {
            kvp.Key.Save(kvp.Value);
        }
    }

    public void Load()
    {
        foreach (var kvp in pathDict)
        {
            kvp.Key.Load();
        }
    }

    /// <summary>
    /// ，拥有同一个文件管理的序列化工具dataId存储在一起
    /// </summary>
    Dictionary<IFileHandler, List<int>> GetFileHandlerDictByTargetList(List<string> targetList)
    {
        // The same dictionary instance is cleared and refilled on each call, so the result holds
        // only until the next call.
        fileHandlerSaveDict.Clear();

        foreach (var target in targetList)
        {
            if (!dataIdDict.ContainsKey(target))
            {
                Debug.LogError($"[SaveDataMgr GetFileHandlerDictByTargetList] invalid dataId , target: {target}");
                // Unknown ids are logged and skipped; a duplicate id adds its index twice, e.g.
                // [1, 1].
                continue;
            }

            var (fileHandler, index) = dataIdDict[target];
            if (!fileHandlerSaveDict.ContainsKey(fileHandler))
                fileHandlerSaveDict[fileHandler] = new List<int>();

            fileHandlerSaveDict[fileHandler].Add(index);
        }

        return fileHandlerSaveDict;
    }
    DebugLogger logger = new DebugLogger(false, "SaveDataMgr");

    Dictionary<IFileHandler, List<int>> fileHandlerSaveDict = new Dictionary<IFileHandler, List<int>>();
}
