/*
 * Takes group names to load and to unload; the IEnumerator variant suits a Unity coroutine, and
 * each implementation decides how ignoreInUse and parameters apply.
 */
using System.Collections;
using System.Collections.Generic;

namespace PELTARO.Game
{
    /// <summary>
    /// 预加载和异步预加载, 加载组内的AsesetBundle, 卸载另一个组内的AssetBundle
    /// </summary>
    public interface IResourcesGroupHandler
    {
        void LoadAndUnloadGroup(ICollection<string> loadGroupList, ICollection<string> unloadGroupList, bool ignoreInUse = false, params object[] parameters);
        IEnumerator LoadAndUnloadGroupAsync(ICollection<string> loadGroupList, ICollection<string> unloadGroupList, bool ignoreInUse = false, params object[] parameters);
    }
}
