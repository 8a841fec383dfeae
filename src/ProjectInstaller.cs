/*
 * Asset-menu installer that binds the GameObject factory taking a string and a Transform, the
 * resources manager, and a SceneObjectManager singleton created at startup.
 */
using Zenject;
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectInstaller", menuName = "Installers/ProjectInstaller")]
public class ProjectInstaller : ScriptableObjectInstaller<ProjectInstaller> {
    public override void InstallBindings() {

        Container.BindFactory<string, Transform, GameObject, GOFactory>().FromFactory<GOFromResFactory>();
        Container.Bind<PELTARO.Game.IResourcesManager>().FromFactory<PELTARO.Game.ResourcesFactory>();
        Container.Bind<SceneObjectManager>().AsSingle().NonLazy();
    }
}
