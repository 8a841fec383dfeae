/*
 * Loads id/value string pairs from the general game config into a dictionary keyed by id. Get
 * returns each value through a localized lookup whose term is built from the id. Init must run
 * before Get.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using Zenject;

public class ConstantsInCodeMgr : Manager
{
    private InitializationErrorChecker initChecker = new InitializationErrorChecker("ConstantsInCodeManager");
    private Dictionary<string, IDStringValuePair> dict = new Dictionary<string, IDStringValuePair>();

    [Inject]
    private GameConfigMgr gameConfigMgr;

    public override void Init()
    {
        // Outside edit mode a repeated Init logs an error and returns; in the editor when not
        // playing, it reloads.
        if (!Application.isEditor || Application.isPlaying)
        {
            if (this.initChecker.InitedLogError()) return;
        }

        this.initChecker.Init();

        List<IDStringValuePair> idDataList = gameConfigMgr.GetConfig<List<IDStringValuePair>>(GameConfigNameGeneral.CONST_IN_CODE);

        dict.Clear();
        foreach(IDStringValuePair idData in idDataList)
        {
            if (idData == null) continue;
            // Add throws on a duplicate id.
            this.dict.Add(idData.id, idData);
        }
    }

    public string Get(string _id)
    {
        if(!this.dict.ContainsKey(_id) || this.dict[_id] == null)
        {
            Debug.LogError("[ConstantsInCodeManager Get] Config does not contains id: " + _id + ", please check");
            return _id;
        }

        string chnValue = this.dict[_id].value;
        return LocalizedStringUtils.GetChineseOrTranslation(ConstantsInCodeMgr.GetTerm(_id), chnValue, null);
    }

    public static string GetTerm(string _id)
    {
        // For example, id " max " becomes CONST/CONST_MAX.
        return "CONST/" + "CONST_" + _id.ToUpper().Trim();
    }
}
