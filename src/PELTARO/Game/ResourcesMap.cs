/*
 * Asset created from Unity's Create menu that holds an ordered list of AssetBundle group names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO.Game
{
	[CreateAssetMenu(fileName = "ResourcesMap", menuName = "PELTARO Game/Resources Map")]
	public class ResourcesMap:ScriptableObject
	{
		public List<string> assetBundleGroupNameList = new List<string>();
	}
}
