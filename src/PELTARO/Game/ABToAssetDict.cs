/*
 * Maps each asset bundle name to the list of asset ids it contains, built once from the generated
 * list. Init copies each entry's ids into a fresh list, so later changes to the source list
 * objects do not reach this table. Get returns default for an unknown name instead of throwing.
 */
using System.Collections.Generic;

namespace PELTARO.Game
{
    public class ABToAssetDict
    {
        private Dictionary<string, AssetBundleAssetList> abAssetIdInfoDict = new Dictionary<string, AssetBundleAssetList>();

        public void Init(List<AssetBundleAssetListStruct> _abAssetIdInfoList)
        {
            foreach (var abAssetIdInfo in _abAssetIdInfoList)
            {
                var abList = new AssetBundleAssetList
                {
                    abName = abAssetIdInfo.abName,
                    assetIdList = new List<string>()
                };
                // Dictionary.Add throws ArgumentException if two entries share a bundle name,
                // which aborts Init partway.
                abAssetIdInfoDict.Add(abAssetIdInfo.abName, abList);

                foreach (var assetId in abAssetIdInfo.assetIdList)
                {
                    abList.assetIdList.Add(assetId);
                }
            }
        }
        public bool Contains(string abName)
        {
            return abAssetIdInfoDict.ContainsKey(abName);
        }
        public AssetBundleAssetList Get(string abName)
        {
            if (!abAssetIdInfoDict.ContainsKey(abName)) { return default; }

            return abAssetIdInfoDict[abName];
        }
    }
}
