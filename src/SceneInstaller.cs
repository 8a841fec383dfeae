/*
 * Zenject scene installer that registers factories, managers, modules and scene-object lookups.
 * Managers and modules are non-lazy singletons and are also exposed in bulk as IManager and
 * IModule through FromResolveAll, so collection injection yields the same instances. Component
 * modules each get a new GameObject. The camera control, left screen controller and cursor manager
 * are found in the hierarchy, and named scene objects are fetched through the injected
 * SceneObjectManager on each injection.
 */
using System;
using System.Collections.Generic;
using PELTARO.Game;
using Fungus;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

public class SceneInstaller : MonoInstaller 
{
    public override void InstallBindings() {
        // The GameObject argument tells NewComponentFactory where to create the component.
        Container.BindFactory<GameObject, CanvasGroupFadeTransition, ComponentFactory<CanvasGroupFadeTransition>>().FromFactory<NewComponentFactory<CanvasGroupFadeTransition>>();
        Container.BindFactory<GameObject, GameState, ComponentFactory<GameState>>().FromFactory<NewComponentFactory<GameState>>();
        // GOFromResFactory builds the GameObject from the string and Transform arguments.
        Container.BindFactory<string, Transform, GameObject, GOFactory>().FromFactory<GOFromResFactory>();
        Container.BindFactory<CharacterConfigInfo, Character, CharacterFactory>();
        Container.BindFactory<string, string, FlowchartBlockInfo, FlowchartBlockInfoFactory>();
        // Only the factory is bound here; ConversationManager itself is bound as transient further
        // down.
        ObjectFactoryInitialize<ConversationManager>();
        // Also binds the interfaces InputMgr implements, and NonLazy creates it when the container
        // starts.
        Container.BindInterfacesAndSelfTo<InputMgr>().AsSingle().NonLazy();
        
        
        // Without a scope Zenject defaults to transient, so the factory runs on every resolution.
        Container.Bind<PELTARO.Game.IResourcesManager>().FromFactory<PELTARO.Game.ResourcesFactory>();
        Container.Bind<I2.Loc.IResourceManager_Bundles>().To<LocalizationCustomBundlesLoader>().FromNew().AsSingle();
        var generalManagers = new List<Type>
        {
            typeof(GameConfigMgr),
            typeof(GameDataMgr),
            typeof(PlayerDataMgr),
            typeof(VarMgr),
            typeof(ConstantsInCodeMgr),
            typeof(SoundMgr),
            typeof(SceneInstanceManager),
            typeof(SceneObjectByPathMgr),
            typeof(UIMgr),
            typeof(HUDMgr),
            typeof(MenuMgr),
            typeof(MenuDialogMgr),
            typeof(SayDialogMgr),
            typeof(FungusStatusManager),
            typeof(ScriptMgr),
            typeof(VariableLocalizationMgr),
            typeof(PlayerPrefManager),
            typeof(GameStateMgr),
            typeof(SaveMetaDataMgr),
        };
        // Kept apart because AchievementManager is bound to SteamAchievementManager rather than to
        // itself.
        var achManagers = new List<Type>
        {
            typeof(AchievementManager)
        };
        var managers = new List<Type>();
        managers.AddRange(generalManagers);
        managers.AddRange(achManagers);
        
        // Gives AchievementManager its concrete type, while the general managers are bound below
        // as themselves.
        BindAchievementManager();
        Container.Bind(generalManagers).AsSingle().NonLazy();
        // FromResolveAll reuses the existing bindings, so a List<IManager> receives the 19 general
        // managers plus the SteamAchievementManager singleton, 20 instances in all.
        Container.Bind<IManager>().To(managers).FromResolveAll();
        var moduleLists = new List<Type>
        {
            typeof(ObjectPool),
            typeof(MainController),
            typeof(TimeMgr),
            typeof(CoroutineManager),
        };
        // Each type gets its own new GameObject carrying the component, created at startup.
        Container.Bind(moduleLists).FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        
        
        var modules = new List<Type>
        {
            typeof(GameMetaDataModule),
            typeof(SerialVarModule),
            typeof(ProgressModule),
            typeof(CharacterModule),
            typeof(TipsModule),
            typeof(PaintingDataModule),
            typeof(StageTitleModule),
        };
        Container.Bind(modules).AsSingle().NonLazy();
        // Injecting a List<IModule> yields these seven singletons.
        Container.Bind<IModule>().To(modules).FromResolveAll();
        Container.Bind<ViewStatic>().AsSingle();
        Container.Bind<ConversationManager>().AsTransient();
        Container.Bind<ConversationParser>().AsSingle();
        Container.Bind<SceneObjectFunc>().AsSingle();
        
        
        // Resolves to the same VarMgr singleton instead of creating a second one.
        Container.Bind<IGameDatabase>().To<VarMgr>().FromResolve();
        Container.Bind(new List<Type>(){typeof(VarDictMgr),typeof(SaveDataMgr)}).AsSingle().NonLazy();
        // Both must already exist in the scene hierarchy, because the binding searches for them
        // rather than creating them.
        Container.Bind(new List<Type>() { typeof(TwoCameraControl),typeof(LeftScreenController) }).FromComponentInHierarchy().AsSingle().NonLazy();
        // These bindings are transient lookups run at resolve time, so sceneObjMgr must already be
        // injected into this installer when they are first requested.
        BindSceneObjItemFromScene<BlackCurtainController>("BlackCurtain");
        BindSceneObjItemFromScene<StageCurtainController>("StageCurtain");
        BindSceneObjItemFromScene<RightBlackCurtainController>("RightBlackCurtain");
        // Id bindings are only resolved by injection sites that request the matching id.
        BindSceneObjWithIdFromScene<Camera>("MainCamera");
        BindSceneObjWithIdFromScene<Camera>("右摄像机");
        BindSceneObjWithIdFromScene<RectTransform>("分割图片");
        BindSceneObjItemFromScene<LeftUpConvPanel>("左上方对话底");
        BindSceneObjItemFromScene<TipsController>("Tips");
        // Found in the hierarchy on first request; unlike the neighbouring bindings it is not
        // created at startup.
        Container.Bind<CursorMgr>().FromComponentInHierarchy().AsSingle();
        BindRawImageVideo();
    }
    
   
    
    [Inject] SceneObjectManager sceneObjMgr;
    
    void BindAchievementManager()
    {
        Container.Bind<AchievementManager>().To<SteamAchievementManager>().AsSingle().NonLazy();
    }

    void BindRawImageVideo() {
        // Injection sites that request the "Video" id receive the inspector-assigned rawImage.
        Container.Bind<RawImage>().WithId("Video").FromInstance(rawImage).AsSingle();
    }

    void ObjectFactoryInitialize<T>()
    {
        Container.BindFactory<T, ObjectFactory<T>>()
            .FromFactory<NewObjectFactory<T>>();
    }
    
    void BindSceneObjItemFromScene<T>(string sceneObjId) where T : Component
    {
        Container.Bind<T>().FromMethod(() => { return GetSceneObjComp<T>(sceneObjId); }).AsTransient();
    }
    void BindSceneObjWithIdFromScene<T>(string sceneObjId) where T : Component
    {
        Container.Bind<T>().WithId(sceneObjId).FromMethod(() => { return GetSceneObjComp<T>(sceneObjId); }).AsTransient();
    }
    /// <summary>
    /// Delegates to the scene-object manager, so the lookup and its failure behaviour follow that
    /// manager.
    /// </summary>
    T GetSceneObjComp<T>(string sceneObjId) where T : Component
    {
        return sceneObjMgr.Get<T>(sceneObjId);
    }
    
    
    public RawImage rawImage;
}
