/*
 * Translates variable strings by looking them up in a dictionary built from the
 * VARIABLE_LOCALIZATION config. Init loads customInfoList and then generatedInfoList into
 * infoDict, keyed by content, and then marks initChecker initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Zenject;
using NORVATEC;

public class VariableLocalizationMgr : Manager
{
    InitializationErrorChecker initChecker = new InitializationErrorChecker(nameof(VariableLocalizationMgr));
    Dictionary<string, VariableLocalizationInfo> infoDict = new Dictionary<string, VariableLocalizationInfo>();

    [Inject]
    GameConfigMgr gameConfigMgr;

    public override void Init()
    {
        //加载可变字符串翻译配置
        VariableLocalizationConfig config = gameConfigMgr.GetConfig<VariableLocalizationConfig>(GameConfigNameGeneral.VARIABLE_LOCALIZATION);
        foreach (VariableLocalizationInfo info in config.customInfoList)
        {
            infoDict[info.content] = info;
        }
        // Indexer assignment overwrites, so a generated entry replaces a custom one with the same
        // content.
        foreach (VariableLocalizationInfo info in config.generatedInfoList)
        {
            infoDict[info.content] = info;
        }

        initChecker.Init();
    }

    public string GetTranslation(string _content)
    {
        // Unknown content comes back unchanged; a null _content makes ContainsKey throw.
        if (!infoDict.ContainsKey(_content))
            return _content;

        return infoDict[_content].term.GetChineseOrTranslation(_content);
    }
}
