/*
 * Serializable settings for the resource managers. The common settings choose a loader type, a
 * caching flag and edition names. The resources-load configs pair ids with Resources paths, and
 * the generated one also carries a plain list of paths. Lists start empty so absent fields never
 * read as null.
 */
using System;
using System.Collections.Generic;

namespace PELTARO.Game
{
    [Serializable]
    public class ResourcesManagerConfig
    {
        public ResourcesLoaderTypeEnum loaderType;
        public bool doCacheResources;
        
        public string baseEditionName = "";
        public string editionName = "";
    }

    [Serializable]
    public class ResourcesLoadConfig
    {
        public List<ResourcesLoadIDPathPair> pairList = new List<ResourcesLoadIDPathPair>();
    }

    [Serializable]
    public class ResourcesLoadGeneratedConfig
    {
        public List<ResourcesLoadIDPathPair> pairList = new List<ResourcesLoadIDPathPair>();
        public List<string> pathList = new List<string>();
    }

    [Serializable]
    public class ResourcesLoadIDPathPair
    {
        public string id;
        public string path;
    }
}
