using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// The main scene booted as the host does, with the HUD pieces made from their prefab files
/// (Resources/HUD) in place of bare components.
/// </summary>
internal static class UiScene
{
    static readonly string[] HudIds = { "BlackCurtain", "StageCurtain", "RightBlackCurtain", "左上方对话底", "Tips", "分割图片" };

    public static DiContainer Boot(string persistentDataPath)
    {
        PlayerLoop.Reset();
        GameHost.SetDataPaths(null, persistentDataPath);
        return GameHost.Boot(() =>
        {
            var ids = new List<string>(HudIds);
            foreach (var reg in Object.FindObjectsOfType<SceneObjectAutoReg>(true))
            {
                if (ids.Contains(reg.id))
                    Object.DestroyImmediate(reg.gameObject);
            }
            foreach (var id in HudIds)
                Object.Instantiate(Resources.Load<GameObject>("HUD/" + id)).name = id;
        }).Container;
    }
}
