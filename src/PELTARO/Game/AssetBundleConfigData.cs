/*
 * Serializable config containers for asset bundles: a hand-written list of resource groups, each a
 * name with tags, and a generated set of lists linking ids and types to bundles, bundles to their
 * asset ids, and dynamic to static dependencies. Each list starts empty, so a field absent from
 * the data stays an empty list.
 */
using System;
using System.Collections.Generic;

namespace PELTARO.Game
{
    [Serializable]
    public class AssetBundleConfig
    {
        public List<ResGroupConfig> resGroupConfigList = new List<ResGroupConfig>();
    }
    [Serializable]
    public class AssetBundleGeneratedConfig
    {
        public List<IdABNameStruct> abInfoList = new List<IdABNameStruct>();
        public List<TypeABNameStruct> typeABInfoList = new List<TypeABNameStruct>();
        public List<AssetBundleAssetListStruct> abAssetIdInfoList = new List<AssetBundleAssetListStruct>();
        public List<DynamicToStaticDependencyStruct> dynamicToStaticDependencyList = new List<DynamicToStaticDependencyStruct>();
    }
    [Serializable]
    public class ResGroupConfig
    {
        public string groupName = string.Empty;
        public List<ResTag> tagList = new List<ResTag>();
    }
}
