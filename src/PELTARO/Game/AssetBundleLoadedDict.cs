/*
 * Tracks which asset ids are currently loaded, grouped by the bundle each belongs to, so callers
 * can ask whether any asset of a bundle is still in use. Bundle names come from the
 * AssetBundleInfoDict passed to Init, which must be called first; ids with no known bundle are
 * ignored by the id-based methods. A bundle has an entry only while at least one of its ids is
 * loaded, because AssetUnloaded removes the entry once its list empties.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELTARO.Game
{
    public class AssetBundleLoadedDict
    {
        private Dictionary<string, List<string>> abNameToAssetDict = new Dictionary<string, List<string>>();
        private AssetBundleInfoDict assetBundleInfoDict;

        public void Init(AssetBundleInfoDict _assetBundleInfoDict) 
        {
            assetBundleInfoDict = _assetBundleInfoDict;
        }

        public bool IfAssetLoaded(string id)
        {
            string abName = assetBundleInfoDict.GetAssetBundleName(id);
            if (string.IsNullOrEmpty(abName)) { return false; }
            if (!abNameToAssetDict.ContainsKey(abName)) { return false; }
            return abNameToAssetDict[abName].Contains(id);
        }

        public void AssetLoaded(string id)
        {
            string abName = assetBundleInfoDict.GetAssetBundleName(id);
            if (string.IsNullOrEmpty(abName)) { return; }
            if (!abNameToAssetDict.ContainsKey(abName))
            {
                abNameToAssetDict[abName] = new List<string>();
            }
            var assetList = abNameToAssetDict[abName];
            // Loading the same id twice keeps one entry, so a single AssetUnloaded frees it
            // however many loads came before.
            if (!assetList.Contains(id))
            {
                assetList.Add(id);
            }
        }

        public void AssetUnloaded(string id)
        {
            string abName = assetBundleInfoDict.GetAssetBundleName(id);
            if (string.IsNullOrEmpty(abName)) { return; }
            if (!abNameToAssetDict.ContainsKey(abName)) { return; }
            List<string> assetList = abNameToAssetDict[abName];
            if (assetList.Contains(id))
            {
                assetList.Remove(id);
            }
            // Example: with ids a and b loaded from one bundle, unloading a leaves [b] and the
            // bundle stays; unloading b empties the list, and CheckIfAssetBundleNameLoaded then
            // returns false.
            if (assetList.Count == 0)
            {
                abNameToAssetDict.Remove(abName);
            }
        }

        public bool CheckIfAssetBundleNameLoaded(string abName)
        {
            if (string.IsNullOrEmpty(abName)) { return false; }
            return abNameToAssetDict.ContainsKey(abName);
        }
    }
}
