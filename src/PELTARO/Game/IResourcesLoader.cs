/*
 * Contract for id-based asset loading, either synchronous or with loaded and failed callbacks,
 * plus an existence check.
 */
using UnityEngine;
namespace PELTARO.Game
{
	public interface IResourcesLoader
	{
		T Load<T>(string _name) where T : UnityEngine.Object;
		AsyncOpt LoadAsync<T>(string _name, System.Action<string, T> _onAssetLoaded, System.Action<string> _onAssetLoadFailed) where T : UnityEngine.Object;
		bool IfAssetExist(string _name);
	}
}
