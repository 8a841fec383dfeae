using System;
using UnityEngine;

/// <summary>
/// Where I2 Localization looks for its assets outside its own resources: the game's Resources.
/// </summary>
public class LocalizationCustomBundlesLoader : I2.Loc.IResourceManager_Bundles
{
    public UnityEngine.Object LoadFromBundle(string path, Type assetType)
    {
        return Resources.Load(path, assetType);
    }
}
