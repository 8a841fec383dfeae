/*
 * Common contract for resource managers: existence checks, loading by name, unloading and loader
 * kind.
 */
using UnityEngine;

namespace PELTARO.Game
{
    public interface IResourcesManager
    {
        public bool IfAssetPreloaded(string _name);
        public bool IfAssetExist(string _name);
        public T Load<T>(string _name) where T : UnityEngine.Object;
        /// <summary>
        /// The non-generic Load is a default method forwarding to Load&lt;Object&gt;, so
        /// implementers only write the generic one.
        /// </summary>
        public Object Load(string _name) => Load<Object>(_name);
        public void Unload(string _name);
        public ResourcesLoaderTypeEnum GetLoaderType();
    }
}
