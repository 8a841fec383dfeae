/*
 * Loads a typed, named asset from a given AssetBundle, either directly or through an AsyncOpt and
 * a callback.
 */
using System;

namespace PELTARO.Game
{
    interface IAssetBundleTypeLoader
    {
        T LoadAsset<T>(string _name, UnityEngine.AssetBundle _assetBundle) where T : UnityEngine.Object;

        AsyncOpt LoadAssetAsync<T>(string _name, UnityEngine.AssetBundle _assetBundle, Action<T> _onComplete) where T : UnityEngine.Object;
    }
}
