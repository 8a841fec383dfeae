/*
 * Loads config data listed in the GameConfig index and hands it out as typed objects. Inject must
 * supply the resources manager before Init, because Init reads the index text through it and
 * builds a GameConfigDict. GetConfig then resolves a key to a path in that index, deserializes
 * that file's JSON into T and caches the object per key. The debug and setting getters read named
 * entries out of two such configs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTARO.Game;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

public class GameConfigMgr : Manager
{
    public const string GAME_CONFIG = "GameConfig";
    private GameConfigDict gameConfigDict;
    private Dictionary<string,object> gameConfigObjectDict = new Dictionary<string, object>();
    private IResourcesManager resMgr;
    DebugLogger logger= new DebugLogger(false, "GameConfig");

    [Inject]
    public void Inject(IResourcesManager _resMgr) 
    {
        this.resMgr = _resMgr;
    }

    public override void Init()
    {
        logger.Log("[Init]");
        var configText =  ReadConfigText(GAME_CONFIG);
        this.gameConfigDict = new GameConfigDict(configText);
    }

    /// <summary>
    /// 取得 GameConfig 內的指定內容
    /// </summary>
    /// <param name="_key">index</param>
    public T GetConfig<T>(string _key) where T : class
    {
        // The cache is read only in play mode, so outside it each call reloads the data. A cached
        // key must always be requested with the same T, or the cast throws.
        if (UnityEngine.Application.isPlaying && gameConfigObjectDict.ContainsKey(_key))
        {
            return (T)gameConfigObjectDict[_key];
        }

        var jsonString = "";
        var path = ""; 
        T config = null;

        // In the editor outside play mode the file is read straight from disk: pathInEditor is
        // appended to the Assets folder path, so "/Configs/Audio.json" gives
        // "<project>/Assets/Configs/Audio.json".
        if (UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
        {
            path = UnityEngine.Application.dataPath + gameConfigDict[_key].pathInEditor;
            jsonString = System.IO.File.ReadAllText(path);
        
            try{    
                config = JsonConvert.DeserializeObject<T>(jsonString);
            }catch(Exception exception) {
                Debug.LogError("[DataConfig GetConfig] Failed to deserialize file, key: " + _key + " path: " + path + " exception: " + exception.ToString());
                return default(T);
            }
        }
        else
        {
            // Otherwise the path from the index is loaded as a resource through the resources
            // manager.
            path = gameConfigDict[_key].path;
            config = ReadConfig<T>(path, "[DataConfig GetConfig] cannot find Config, please check, key: " + _key);
        }


     
        // Only the first result for a key is stored, including a null from a failed ReadConfig.
        if (!gameConfigObjectDict.ContainsKey(_key))
        {
            gameConfigObjectDict.Add(_key, config);
        }

        return config;
    }

    /// <summary>
    /// 取得 GameConfig / DebugValue 內的指定內容
    /// </summary>
    /// <param name="_key">index</param>
    public T GetDebugValue<T>(string _key)
    {
        var debugValue = this.GetConfig<Dictionary<string, object>>(GameConfigNameGeneral.DEBUG_VALUE);
        // Entries missing from the DebugValue config are logged and return default(T) rather than
        // throwing.
        if (!debugValue.ContainsKey(_key))
        {
            Debug.LogError("[DataConfig GetDebugValue] debugValue does not contains key, key: " + _key);
            return default;
        }
        
        return ParsableObject.Parse<T>(debugValue[_key]);
    }

    /// <summary>
    /// 取得 GameConfig / General 內的指定內容
    /// </summary>
    /// <param name="_key">index</param>
    public T GetSettingValue<T>(string _key)
    {
        var generalSetting = this.GetConfig<Dictionary<string, object>>(GameConfigNameGeneral.GENERAL);
        if (!generalSetting.ContainsKey(_key))
        {
            Debug.LogError("[DataConfig GetGeneralSettingValue] generalSetting does not contains key, key: " + _key);
            return default;
        }
        
        return ParsableObject.Parse<T>(generalSetting[_key]);
    }

    /// <summary>
    /// 取得 GameConfig / General 內的指定內容
    /// </summary>
    /// <param name="_key">index</param>
    public object GetSettingValue(string _key)
    {
        return this.GetSettingValue<object>(_key);
    }

    /// <summary>
    /// Deserializes a resource's text as T. On a parse error it logs the supplied message with the
    /// exception and returns default(T).
    /// </summary>
    private T ReadConfig<T>(string path, string errorMessage)
    {
        logger.Log("[DataConfig ReadConfig]");
        var text = ReadConfigText(path);
        try
        {
            return JsonConvert.DeserializeObject<T>(text);
        }catch (Exception exception)
        {
            Debug.LogError(string.Format("{0} {1}",errorMessage, exception));
        }
        return default;
    }

    private string ReadConfigText(string path)
    {
        var textAsset = this.resMgr.Load<TextAsset>(path);
        logger.Log(string.Format("[DataConfig ReadConfig] textAsset: {0}",textAsset));
        return textAsset.text;
    }

}
