/*
 * Builds a key-to-entry lookup from a JSON array of GameConfigInfo entries and serves entries by
 * key through a read-only indexer. Bad JSON is logged and leaves the lookup empty, and a missing
 * key is logged and returns null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GameConfigDict 
{
    private Dictionary<string,GameConfigInfo> gameConfigDict = new Dictionary<string, GameConfigInfo>();
    public GameConfigDict(string configText)
    {
        List<GameConfigInfo> gameConfigInfoList;
        try
        {
            gameConfigInfoList = JsonConvert.DeserializeObject<List<GameConfigInfo>>(configText);
        }catch(Exception e)
        {
            Debug.LogError(string.Format("{0}",e));
            gameConfigInfoList = new List<GameConfigInfo>();
        }

        foreach(var info in gameConfigInfoList)
        {
            // Indexer assignment instead of Add means a repeated key keeps the last entry in the
            // array.
            this.gameConfigDict[info.key] = info;
        }
    }


    public GameConfigInfo this[string _key]
    {
        get{
            if(!gameConfigDict.ContainsKey(_key))
            {
                Debug.LogError("[DataConfig GetConfig] GameConfig does not contains key, please check config of config, key: " + _key);
                return null;
            }
            return gameConfigDict[_key];
        }
    }
}
