using UnityEngine;
using Zenject;

namespace PELTARO.Game
{
    public class ResourcesFactory : IFactory<IResourcesManager>
    {
        const string CONFIG_PATH = "ResourcesLoad/ResourcesManagerConfig";
        const string RES_LOAD_CONFIG_PATH = "ResourcesLoad/ResourcesLoadConfig";
        const string RES_LOAD_GENERATED_CONFIG_PATH = "ResourcesLoad/ResourcesLoadGeneratedConfig";
        const string AB_CONFIG_PATH = "ResourcesLoad/AssetBundleConfig";
        const string AB_GENERATED_CONFIG_PATH = "ResourcesLoad/AssetBundleGeneratedConfig";
        const string RELEASE_EDITION = "Release";
        const string DEBUG_EDITION = "Debug";
        DebugLogger logger = new DebugLogger(false, "ResourcesFactory");
        public IResourcesManager Create()
        {
            ResourcesManagerConfig config = null;
    #if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.BeginSample("BehaviourLoadConfig ResourcesManagerConfig");
    #endif
            config = ResConfigLoad.LoadConfig<ResourcesManagerConfig>(CONFIG_PATH);
            config.editionName = Boot.ResourcesEdition ?? config.editionName;
            if(config.baseEditionName == string.Empty)
            {
                config.baseEditionName = RELEASE_EDITION;
            }
            if(string.IsNullOrEmpty(config.editionName))
            {
                config.editionName = RELEASE_EDITION;
            }
    #if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.EndSample();
    #endif
            AssetBundleResourcesLoaderConfigData loaderAssetBundleConfigData = new AssetBundleResourcesLoaderConfigData();


            logger.Log($"resourcesLoadType: {config.loaderType}", "Init");
    #if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.BeginSample("ConfigPathLoader LoadConfig");
    #endif
            ResourcesLoadConfig rlConfig = ResConfigLoad.LoadConfig<ResourcesLoadConfig>(RES_LOAD_CONFIG_PATH);
            ResourcesLoadGeneratedConfig rlGeneratedConfig = 
                ResConfigLoad.LoadConfig<ResourcesLoadGeneratedConfig>(RES_LOAD_GENERATED_CONFIG_PATH);
    #if ENABLE_UNITY_PROFILER
            UnityEngine.Profiling.Profiler.EndSample();
    #endif
            switch (config.loaderType)
            {
                case ResourcesLoaderTypeEnum.AssetBundle:
                    {
    #if ENABLE_UNITY_PROFILER
                        UnityEngine.Profiling.Profiler.BeginSample("BehaviourLoadConfig ConfigPathLoader");
    #endif
                        AssetBundleConfig abConfig =
                             ResConfigLoad.LoadConfig<AssetBundleConfig>(AB_CONFIG_PATH);
                        AssetBundleGeneratedConfig abGeneratedConfig =
                            ResConfigLoad.LoadConfig<AssetBundleGeneratedConfig>(AB_GENERATED_CONFIG_PATH);
                        AssetBundleResourcesManager assetBundleResManager = new AssetBundleResourcesManager();
                        assetBundleResManager.Init(config, abConfig, abGeneratedConfig, rlConfig, rlGeneratedConfig);
    #if ENABLE_UNITY_PROFILER
                        UnityEngine.Profiling.Profiler.EndSample();
    #endif
    #if ENABLE_UNITY_PROFILER
                        UnityEngine.Profiling.Profiler.BeginSample("resGroupTagLoader");
    #endif
                        ResGroupTagDict resGroupTagLoader = new ResGroupTagDict();
                        resGroupTagLoader.Init(abGeneratedConfig.abAssetIdInfoList, abConfig.resGroupConfigList);

                        IResDownloader webResDownLoader = assetBundleResManager.GetLoader();
                        IResourcesLoader abLoader = assetBundleResManager.GetLoader();
    #if ENABLE_UNITY_PROFILER
                        UnityEngine.Profiling.Profiler.EndSample();
    #endif
                        return assetBundleResManager;
                    }
                case ResourcesLoaderTypeEnum.ResourcesLoad:
                default:
                    {
                        ResourcesLoadResourcesManager resourcesLoadResManager = new ResourcesLoadResourcesManager();
                        resourcesLoadResManager.Init(config, rlConfig, rlGeneratedConfig);
                        return resourcesLoadResManager;
                    }
            }
        }
    }

}
