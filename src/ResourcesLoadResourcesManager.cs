/*
 * Implements the resource-manager interface over Resources-based loading, with a cache in front.
 * Init builds the loader from the common and resources-load configs and turns the cache on, so it
 * must run before any other call. Load returns a cached object when one of the requested type
 * exists; otherwise it asks the loader and caches any non-null result. Both existence checks ask
 * the loader.
 */
using PELTARO.Game;
using UnityEngine;

public class ResourcesLoadResourcesManager : IResourcesManager
{
    private const string CLASS_NAME = "ResourcesLoadResourcesManager";
    private DebugLogger logger = new DebugLogger(false, CLASS_NAME);
    private ResourcesCache cache = new ResourcesCache();
    private ResourcesLoadResourcesLoader loader;

    public void Init(ResourcesManagerConfig _common, ResourcesLoadConfig _config, ResourcesLoadGeneratedConfig _genConfig)
    {
        loader = new ResourcesLoadResourcesLoader();
        loader.Init(_common, _config, _genConfig);

        cache.Init(true);
    }

    public bool IfAssetPreloaded(string _name)
    {
        return loader.IfAssetExist(_name);
    }

    public bool IfAssetExist(string _name)
    {
        return loader.IfAssetExist(_name);
    }

    public T Load<T>(string _id) where T : Object
    {
        logger.Log("[ResoucesManager LoadAsset]");

        if (cache.IfCached(_id))
        {
            T cachedObj = cache.Load<T>(_id);
            if (cachedObj != null) { return cachedObj; }
        }
        
        T result = loader.Load<T>(_id);
        // A failed load returns null and leaves the cache unchanged.
        if (result == null) { return null; }

        cache.AfterLoaded(_id, result);

        return result;
    }

    /// <summary>
    /// Only the cache entry is dropped; the loader keeps no record to clear.
    /// </summary>
    public void Unload(string _id)
    {
        if (cache.IfCached(_id))
        {
            cache.Remove(_id);
        }
    }

    public ResourcesLoaderTypeEnum GetLoaderType()
    {
        return ResourcesLoaderTypeEnum.ResourcesLoad;
    }
}
