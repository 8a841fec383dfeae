/*
 * Persist tool that resolves save paths under Application.persistentDataPath, adding the Steam
 * user ID as a subfolder when SteamInit has succeeded.
 */
using System.IO;
using System.Text;
using PELTARO.Steam;
using NORVATEC;
using NORVATEC.SaveData;
using UnityEngine;

/// <summary>
/// PC平台下按Steam账号区分存储路径的存储工具
/// </summary>
public class PCAndMacWithSteamWeGamePersistTool : PCAndMacPersistTool
{
    protected override string GetFullPath(string _path)
    {
        // The root is built once and cached, so Steam's state at the first call fixes it; with ID
        // 123, _path lands under persistentDataPath/123/.
        if (fullPath == null)
        {
            //1.在SteamInit未初始化成功时，仍使用原路径_persistentDataPath
            //2.在SteamInit初始化成功后，存储路径需要修改为 _persistentDataPath + $"/{steamID}"

            var pathSb = new StringBuilder();
            pathSb.Append(Application.persistentDataPath);
            if (SteamInit.Initialized)
            {
                var steamID = PELTAROSteamSDK.Instance.GetSteamUserID();
                pathSb.Append(Path.DirectorySeparatorChar).Append(steamID);
            }
            pathSb.Append(Path.DirectorySeparatorChar);

            fullPath = pathSb.ToString();
        }

        return Path.Combine(fullPath, _path);
    }
}
