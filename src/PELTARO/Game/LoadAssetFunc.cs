using UnityEngine;

namespace PELTARO.Game
{
    /// <summary>
    /// IResourcesLoader接口定义了对资源加载的接口, 样式包可以自定义加载资源的方法.
    /// 
    /// 对于 AssetBundle 的加载, 在编辑器中, AssetDatabase 加载和 AssetBundle 加载都是一种加载方式, 而样式包会使用 AssetDatabase 来加载, AssetBundle只是作为动态打包使用. 而在 Native 中, 则使用 CoreLoad 加载.
    /// 
    /// 所以, 由于编辑器中存在多种加载方式, 因此这里将接口暴露出来. 便于未来添加新的加载方式进来.
    /// 
    /// 目前提供三种模式: 
    /// 1. 样式包通过 AssetDatabase 从 源目录中加载其专有的 AssetBundle.
    /// 2. 加载 AssetBundle 资源 (非 AB 名本身)
    /// 3. 加载原始资源
    ///
    /// </summary>
    public interface LoadAssetFunc
    {
        /// <summary>
        /// The loading backend. It should return null on a miss, since SimpleResourcesLoader falls
        /// through to the next path on null.
        /// </summary>
        T Load<T>(string path) where T : Object;
    }
}
