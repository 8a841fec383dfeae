/*
 * A resource loader that initialises SimpleResourcesLoader with a nested load function, which
 * passes each path straight to Resources.Load<T>.
 */
using UnityEngine;

namespace PELTARO.Game
{
    public class ResourcesLoadResourcesLoader : SimpleResourcesLoader
    {
        public void Init(ResourcesManagerConfig _common, ResourcesLoadConfig _config, ResourcesLoadGeneratedConfig _genConfig)
        {
            base.Init(_common, _config, _genConfig,
            new ResourcesLoadFunc());
        }
        class ResourcesLoadFunc : LoadAssetFunc
        {
            public T Load<T>(string path) where T : Object
            {
                return Resources.Load<T>(path);
            }
        }
    }

}
