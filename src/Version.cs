/*
 * Writes the Version setting into this object's Text at Start, adding an underscore and the
 * version config's compile time when the ShowCompileTime setting is on.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Version : MonoBehaviour
{
    [Inject]
    GameConfigMgr gameConfigMgr;

    Text text;

    void Start()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        // With no Text on this object, nothing is shown and no settings are read.
        if (text == null)
        {
            return;
        }

        // With the flag on, the text looks like "1.2_<compileTime>".
        bool showCompileTime = gameConfigMgr.GetSettingValue<bool>("ShowCompileTime");
        string versionStr = gameConfigMgr.GetSettingValue<string>("Version");
        if (showCompileTime)
        {
            string compileTime = gameConfigMgr.GetConfig<VersionConfig>(GameConfigNameGeneral.VERSION).compileTime;
            text.text = $"{versionStr}_{compileTime}";
        }
        else
        {
            text.text = versionStr;
        }
    }
}
