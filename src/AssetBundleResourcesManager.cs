/*
 * Serves assets by id through a cache placed in front of an asset-bundle loader, and implements
 * the resource-manager interface. Init must run before any other call. It copies the generated and
 * hand-written config lists into the loader's config data, builds the id-to-bundle and
 * bundle-to-assets lookup tables, and passes them to the loader along with the resources-load
 * configs. Load checks the cache first, falls back to the loader, and caches any non-null result
 * under its id.
 */
using System.Collections.Generic;
using PELTARO.Game;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetBundleResourcesManager : IResourcesManager
{
    private const string CLASS_NAME = "AssetBundleResourcesManager";
    private DebugLogger logger = new DebugLogger(false, CLASS_NAME);
    private ResourcesCache cache = new ResourcesCache();
    private AssetBundleResourcesLoader loader;
    private ResourcesLoadResourcesLoader rlrLoader;

    public void Init(ResourcesManagerConfig _common, AssetBundleConfig _config, AssetBundleGeneratedConfig _genConfig, ResourcesLoadConfig _resLoadConfig, ResourcesLoadGeneratedConfig _resLoadGenConfig)
    {
        AssetBundleResourcesLoaderConfigData configData = new AssetBundleResourcesLoaderConfigData();
        configData.abInfoList = _genConfig.abInfoList;
        configData.typeABInfoList = _genConfig.typeABInfoList;
        configData.abConfigList = _config.resGroupConfigList;
        configData.abAssetIdInfoList = _genConfig.abAssetIdInfoList;

        AssetBundleInfoDict info = new AssetBundleInfoDict();
        info.Init(_genConfig.abInfoList);

        ABToAssetDict a2aDict = new ABToAssetDict();
        a2aDict.Init(_genConfig.abAssetIdInfoList);

        loader = new AssetBundleResourcesLoader();
        loader.Init(configData, info, a2aDict, _genConfig.dynamicToStaticDependencyList, _common, _resLoadConfig, _resLoadGenConfig);

        rlrLoader = new ResourcesLoadResourcesLoader();
        rlrLoader.Init(_common, _resLoadConfig, _resLoadGenConfig);

        // Turning the cache on here is what makes IfCached, Load and AfterLoaded do anything;
        // before Init every cache call is a no-op.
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
            // A cached object of another type reads as null through the cache's cast, so the
            // loader is asked again and its result replaces that entry.
            if (cachedObj != null) { return cachedObj; }
        }
        
        T result = loader.Load<T>(_id);
        // A failed load returns null and leaves the cache as it was.
        if (result == null) { return null; }

        cache.AfterLoaded(_id, result);

        return result;
    }

    /// <summary>
    /// Only the cached reference is forgotten; the loader is not told, so a later Load goes back to
    /// it.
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
        return ResourcesLoaderTypeEnum.AssetBundle;
    }

    public AssetBundleResourcesLoader GetLoader()
    {
        return loader;
    }
}
