/*
 * A resource loader that initialises SimpleResourcesLoader with a nested load function, which
 * passes each path to Resources.Load<T> so assets come from Resources folders.
 */
using UnityEngine;
namespace PELTARO.Game
{
    public class AssetDatabaseResourcesLoader : SimpleResourcesLoader
    {
        public void Init(ResourcesManagerConfig _common, ResourcesLoadConfig _config, ResourcesLoadGeneratedConfig _genConfig)
        {
            base.Init(_common, _config, _genConfig,
            new AssetDatabaseLoadFunc());
        }
        class AssetDatabaseLoadFunc : LoadAssetFunc
        {
            public T Load<T>(string path) where T : Object
            {
                return Resources.Load<T>(path);
            }
        }
    }
}
