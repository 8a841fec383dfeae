/*
 * Looks up which asset bundle holds a given asset id. Init keeps the first bundle name seen for
 * each id and skips later duplicates instead of throwing; GetAssetBundleName returns null for an
 * id it has never seen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO.Game
{
    public class AssetBundleInfoDict
    {
        private Dictionary<string, string> assetToABNameDict = new Dictionary<string, string>();

        public void Init(List<IdABNameStruct> abInfoList)
        {
            foreach (var pair in abInfoList)
            {
                string id = pair.id;
                var aBName = pair.abName;
                if (!assetToABNameDict.ContainsKey(id))
                {
                    assetToABNameDict.Add(id, aBName);
                }
            }
        }

        public string GetAssetBundleName(string _id)
        {
            if (assetToABNameDict.ContainsKey(_id))
            {
                return assetToABNameDict[_id];
            }
            return null;
        }
    }
}
