/*
 * Gathers the generated id, type and asset lists with the hand-written group configs into one
 * object that is handed to the asset-bundle loader's Init.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO.Game
{
    public class AssetBundleResourcesLoaderConfigData
    {
        public List<IdABNameStruct> abInfoList;
        public List<TypeABNameStruct> typeABInfoList;
        public List<AssetBundleAssetListStruct> abAssetIdInfoList;
        public List<ResGroupConfig> abConfigList;
    }
}
