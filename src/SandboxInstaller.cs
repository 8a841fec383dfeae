/*
 * Scene installer. It binds VarDictMgr, the managers and TipsModule as single instances, and
 * NonLazy creates them as soon as the container starts instead of on first injection.
 */
using PELTARO.Game;
using System.Collections.Generic;
using Zenject;

public class SandboxInstaller : MonoInstaller {
    public override void InstallBindings() {
        // unity相关
        
        Container.Bind(new List<System.Type> { typeof(VarDictMgr) }).AsSingle().NonLazy();
        Container.Bind<IResourcesManager>().FromFactory<ResourcesFactory>();
        // Managers
        Container.Bind(new List<System.Type> { typeof(GameConfigMgr), typeof(VarMgr), typeof(SceneInstanceManager), typeof(SceneObjectByPathMgr), typeof(UIMgr), typeof(SoundMgr), typeof(HUDMgr), typeof(ScriptMgr) }).AsSingle().NonLazy();
        // These three are created as components, each on its own new GameObject.
        Container.Bind(new List<System.Type> { typeof(ObjectPool), typeof(TimeMgr), typeof(CoroutineManager) }).FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        // Found by searching the scene hierarchy, so a LeftScreenController must already exist in
        // the scene.
        Container.Bind(new List<System.Type> { typeof(LeftScreenController) }).FromComponentInHierarchy().AsSingle().NonLazy();

        // Modules
        Container.Bind(new List<System.Type>() {
            typeof(TipsModule),
        }).AsSingle().NonLazy();
    }
}
