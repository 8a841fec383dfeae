/*
 * Plain records that map type names or asset ids to AssetBundle names, and bundle names to their
 * asset id lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

namespace PELTARO.Game
{
	[Serializable]
	public struct TypeABNameStruct
	{
		public string typeName;
		public string abName;
	}
	
	[Serializable]
	public struct IdABNameStruct
	{
		public string id;
		public string abName;
	}

	/// <summary>
	/// Unlike AssetBundleAssetListStruct, this one is not marked Serializable.
	/// </summary>
	public struct AssetBundleAssetList
	{
		public string abName;
		public List<string> assetIdList;
	}

	[Serializable]
	public struct AssetBundleAssetListStruct
	{
		public string abName;
		public List<string> assetIdList;
	}
}
