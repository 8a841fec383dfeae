/*
 * Covers resource loading and the scene object registries built on it. The first tests boot the
 * game container and check loading by id, plus the scene instance manager's create-once caching
 * and destroy rules. The loader tests build managers from hand-made configs to fix the lookup
 * order and the asset-bundle fallback to plain resources. Later tests cover SceneObjectManager,
 * SceneObjectByPathMgr, SceneObjectAutoReg, the ObjectPool's buffering and reuse, and
 * GameStateMgr's clearing of game-state objects. Many steps call PlayerLoop.Step, because
 * Object.Destroy and component start-up only take effect on the next frame.
 */
using System.Collections.Generic;
using System.IO;
using PELTARO.Game;
using UnityEngine;
using Xunit;
using Zenject;

public class ResourcesTests : GameTest
{
    [Fact]
    public void AssetsLoadByIdAndSceneInstancesRegister()
    {
        DiContainer container = Boot();
        IResourcesManager resMgr = container.Resolve<IResourcesManager>();
        var instances = container.Resolve<SceneInstanceManager>();

        // The booted game uses the Resources.Load loader; an id with no asset loads as null rather
        // than throwing.
        Assert.Equal(ResourcesLoaderTypeEnum.ResourcesLoad, resMgr.GetLoaderType());
        Assert.NotNull(resMgr.Load<TextAsset>("GameConfig"));
        Assert.NotNull(resMgr.Load<GameObject>("AudioSource").GetComponent<AudioSource>());
        Assert.Null(resMgr.Load<GameObject>("NoSuchAsset"));

        // The first Get instantiates the resource of that id and caches it. Later calls return the
        // same object, and the object is also registered in SceneObjectManager under the same id.
        GameObject made = instances.Get("AudioSource");
        Assert.Equal("AudioSource", made.name);
        Assert.Same(made, instances.Get("AudioSource"));
        Assert.Same(made, container.Resolve<SceneObjectManager>().Get("AudioSource"));

        // Destroying by id removes both the object and its entry once the frame has run.
        instances.Destroy("AudioSource");
        PlayerLoop.Step();
        Assert.True(made == null);
        Assert.False(instances.IfExist("AudioSource"));

        // An instance destroyed outside the manager is made and registered again.
        Object.Destroy(instances.Get("AudioSource"));
        PlayerLoop.Step();
        // The entry pointed at a destroyed object, so Get makes and caches a fresh instance.
        GameObject remade = instances.Get("AudioSource");
        Assert.NotNull(remade);
        Assert.Same(remade, instances.Get("AudioSource"));

        // An unknown id gives null and logs the missing-resource error.
        Assert.Null(instances.Get("NoSuchAsset"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Cannot find resources. _id: NoSuchAsset"));

        // Another object of the registered name is destroyed itself; the registered one stays.
        var namesake = new GameObject("AudioSource");
        // Passing an object (not an id) that merely shares the registered name destroys only that
        // object.
        instances.Destroy(namesake);
        PlayerLoop.Step();
        Assert.True(namesake == null);
        Assert.Same(remade, instances.Get("AudioSource"));
    }

    [Fact]
    public void LoaderTriesMappedPathThenFoldersEachByEditionFirst()
    {
        // RootPath is global, so it is restored in the finally block for the other tests.
        string saved = Resources.RootPath;
        string root = Path.Combine(Folder, "Resources");
        // Creates any missing folders before writing each file under the temporary root.
        void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
            File.WriteAllText(Path.Combine(root, path), text);
        }
        // Layout: a exists in the edition, base and bare folders, b only in base, c only bare, d
        // nowhere, and m is mapped in both configs.
        Write("Ed/Folder/a.txt", "edition");
        Write("Base/Folder/a.txt", "base");
        Write("Folder/a.txt", "bare");
        Write("Base/Folder/b.txt", "base b");
        Write("Folder/c.txt", "bare c");
        Write("Mapped/a.txt", "mapped");
        Resources.RootPath = root;
        try
        {
            var common = new ResourcesManagerConfig { editionName = "Ed", baseEditionName = "Base" };
            var handWritten = new ResourcesLoadConfig();
            handWritten.pairList.Add(new ResourcesLoadIDPathPair { id = "m", path = "Mapped/a" });
            var generated = new ResourcesLoadGeneratedConfig();
            generated.pairList.Add(new ResourcesLoadIDPathPair { id = "m", path = "Folder/a" });
            generated.pathList.Add("Folder");
            var resMgr = new ResourcesLoadResourcesManager();
            // The assertions fix the order: hand-written id mapping, then generated mapping, then
            // each listed folder tried as edition, base edition, then bare.
            resMgr.Init(common, handWritten, generated);

            // The hand-written pair wins; the generated pair's Folder/a would have found "edition"
            // instead.
            Assert.Equal("mapped", resMgr.Load<TextAsset>("m").text);
            Assert.Equal("edition", resMgr.Load<TextAsset>("a").text);
            // b has no edition copy, so the base edition folder answers; c has neither, so the
            // bare folder does; d is found nowhere and gives null.
            Assert.Equal("base b", resMgr.Load<TextAsset>("b").text);
            Assert.Equal("bare c", resMgr.Load<TextAsset>("c").text);
            Assert.Null(resMgr.Load<TextAsset>("d"));
        }
        finally
        {
            Resources.RootPath = saved;
        }
    }

    [Fact]
    public void AssetBundleLoaderFallsBackToResourcesForUnbundledIds()
    {
        // With empty bundle configs the id has no bundle entry, so the manager logs the
        // missing-config error and loads from Resources under the Prefabs folder.
        var resMgr = new AssetBundleResourcesManager();
        resMgr.Init(new ResourcesManagerConfig(), new AssetBundleConfig(), new AssetBundleGeneratedConfig(),
            new ResourcesLoadConfig(), new ResourcesLoadGeneratedConfig { pathList = new List<string> { "Prefabs" } });

        Assert.NotNull(resMgr.Load<GameObject>("AudioSource"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("[abconfig not Exist]"));
    }

    [Fact]
    public void AssetBundleLoaderFallsBackWhenItsBundleFileIsMissing()
    {
        var generated = new AssetBundleGeneratedConfig();
        // The id maps to a bundle named "missing" with no static dependencies and no file on disk.
        generated.abInfoList.Add(new IdABNameStruct { id = "AudioSource", abName = "missing" });
        generated.dynamicToStaticDependencyList.Add(new DynamicToStaticDependencyStruct { abName = "missing", staticRefAbNameList = new List<string>() });
        var resMgr = new AssetBundleResourcesManager();
        resMgr.Init(new ResourcesManagerConfig(), new AssetBundleConfig(), generated,
            new ResourcesLoadConfig(), new ResourcesLoadGeneratedConfig { pathList = new List<string> { "Prefabs" } });

        string failed = null;
        // The failure callback runs before LoadAsync returns, since failed is checked without a
        // frame step; the synchronous Load then still finds the asset through Resources.
        resMgr.GetLoader().LoadAsync<AudioSource>("AudioSource", (id, source) => { }, id => failed = id);
        Assert.Equal("AudioSource", failed);
        Assert.NotNull(resMgr.Load<AudioSource>("AudioSource"));
    }

    [Fact]
    public void AsyncLoadOfAnAssetReportsOnlyItsSuccess()
    {
        // After one frame only the success callback has run, with the loaded object.
        var loader = new ResourcesLoadResourcesLoader();
        loader.Init(new ResourcesManagerConfig(), new ResourcesLoadConfig(), new ResourcesLoadGeneratedConfig { pathList = new List<string> { "Prefabs" } });
        var outcomes = new List<string>();
        loader.LoadAsync<GameObject>("AudioSource", (id, go) => outcomes.Add("loaded " + go.name), id => outcomes.Add("failed " + id));
        PlayerLoop.Step();
        Assert.Equal(new[] { "loaded AudioSource" }, outcomes);
    }

    [Fact]
    public void SceneObjectsAreFoundByIdOrPath()
    {
        DiContainer container = Boot();
        var objects = container.Resolve<SceneObjectManager>();
        var byPath = container.Resolve<SceneObjectByPathMgr>();
        var root = new GameObject("Root");
        var child = new GameObject("Child");
        child.transform.SetParent(root.transform);
        var leaf = new GameObject("Leaf");
        leaf.transform.SetParent(child.transform);

        // A path is resolved one name at a time from a root object, and a missing segment at
        // either level gives null.
        Assert.Same(leaf, byPath.Get("Root/Child/Leaf"));
        // An unregistered root is still found through its name.
        Assert.Same(root, objects.Get("Root"));
        Assert.Null(byPath.Get("Root/Nope"));
        Assert.Null(byPath.Get("Nope/Child"));

        var registered = new GameObject("Marked");
        // The auto-reg component registers its object under its id once started, and the path
        // manager resolves the same id.
        container.InstantiateComponent<SceneObjectAutoReg>(registered).id = "marker";
        PlayerLoop.Step();
        Assert.Same(registered, objects.Get("marker"));
        Assert.Same(registered, byPath.Get("marker"));

        var other = new GameObject("Other");
        // Registering a taken id logs a duplicate error and keeps the first object.
        objects.Register("marker", other);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Duplicate Regist. id: marker"));
        Assert.Same(registered, objects.Get("marker"));

        // Destroying the registered object drops its entry, so TryRegister can then claim the id.
        Object.Destroy(registered);
        PlayerLoop.Step();
        Assert.False(objects.IfExist("marker"));
        objects.TryRegister("marker", other);
        Assert.Same(other, objects.Get("marker"));
    }

    [Fact]
    public void AutoRegisteredObjectsKeepTheirEntries()
    {
        DiContainer container = Boot();
        var objects = container.Resolve<SceneObjectManager>();
        // A second object of the same name stays unregistered; destroying it keeps the first's entry.
        var first = new GameObject("Twin");
        // With no id set, the component registers under the object's name, and the second Twin
        // stays unregistered.
        container.InstantiateComponent<SceneObjectAutoReg>(first);
        var second = new GameObject("Twin");
        container.InstantiateComponent<SceneObjectAutoReg>(second);
        PlayerLoop.Step();
        Object.Destroy(second);
        PlayerLoop.Step();
        Assert.Same(first, objects.Get("Twin"));

        // A root cached by a path lookup and then destroyed leaves its id to a new object.
        var room = new GameObject("Room");
        // The path lookup caches the root under Room; after its destroy, the new object's auto-reg
        // can take that id.
        Assert.Same(room, container.Resolve<SceneObjectByPathMgr>().Get("Room"));
        Object.Destroy(room);
        PlayerLoop.Step();
        var newRoom = new GameObject("Room");
        container.InstantiateComponent<SceneObjectAutoReg>(newRoom);
        PlayerLoop.Step();
        Assert.Same(newRoom, objects.Get("Room"));

        // Added at run time, the component is injected and registers.
        var late = new GameObject("Late");
        // AddSceneObjectComp registers at once, with no frame step needed.
        late.AddSceneObjectComp("late");
        Assert.Same(late, objects.Get("late"));
    }

    [Fact]
    public void PooledObjectsAreBufferedAndReused()
    {
        DiContainer container = Boot();
        var pool = container.Resolve<ObjectPool>();
        // After three frames the pool holds two buffered AudioSource objects, counted including
        // inactive ones.
        PlayerLoop.Run(3);
        Assert.Equal(2, pool.GetComponentsInChildren<AudioSource>(true).Length);

        var parent = new GameObject("Parent").transform;
        // A third request goes past the buffer, so a new object is made. All three are distinct,
        // and a given parent is applied.
        GameObject first = pool.GetObjectForType("AudioSource", parent);
        GameObject second = pool.GetObjectForType("AudioSource");
        GameObject third = pool.GetObjectForType("AudioSource");
        Assert.True(first.activeSelf);
        Assert.Same(parent, first.transform.parent);
        Assert.Equal(3, new HashSet<GameObject> { first, second, third }.Count);

        // Pooling deactivates the object and reparents it under the pool, and the next request
        // hands it back.
        pool.PoolObject(second);
        Assert.False(second.activeSelf);
        Assert.Same(pool.transform, second.transform.parent);
        Assert.Same(second, pool.GetObjectForType("AudioSource"));

        // Pooling is keyed by the object's name, so a renamed object is refused with an error and
        // left active.
        third.name = "Renamed";
        pool.PoolObject(third);
        Assert.True(third.activeSelf);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Not configured for type: Renamed"));

        // A type with no pool config gives null and logs an error.
        Assert.Null(pool.GetObjectForType("NotPooled"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("not configured for type : NotPooled"));
    }

    [Fact]
    public void PoolFillsAListUpToTheAskedIndexWithFreshObjects()
    {
        DiContainer container = Boot();
        var pool = container.Resolve<ObjectPool>();
        var sources = new List<AudioSource>();
        // Index 2 of an empty list makes the pool add three distinct objects and return the one at
        // index 2.
        AudioSource third = pool.GetComponentOrAddToListIfNotEnough(sources, 2, "AudioSource");
        Assert.Equal(3, new HashSet<AudioSource>(sources).Count);
        Assert.Same(third, sources[2]);

        var objects = new List<GameObject>();
        // Index 1 fills the list to two entries.
        GameObject second = pool.GetGameObjectOrAddToListIfNotEnough(objects, 1, "AudioSource", null);
        Assert.Equal(2, objects.Count);
        Assert.Same(second, objects[1]);
    }

    [Fact]
    public void DestroyAllSceneObjectKeepsSystemObjects()
    {
        DiContainer container = Boot();
        var objects = container.Resolve<SceneObjectManager>();
        var pool = container.Resolve<ObjectPool>();
        var states = container.Resolve<GameStateMgr>();
        var vars = container.Resolve<VarDictMgr>();

        // Registered before the state changes, this object is tagged System. Setting the
        // SceneObjectState variable switches GameStateMgr to Game, so later registrations are
        // tagged Game.
        var system = new GameObject("SystemThing");
        objects.Register("system", system);
        vars.Get<string>("SceneObjectState").Value = "Game";
        Assert.Equal(GameStateEnum.Game, states.StateVar.Value);
        Assert.Equal("Game", vars.Get<string>("SceneObjectState").Value);

        var game = new GameObject("GameThing");
        objects.Register("game", game);
        // An object with this name is registered in Game state, yet the clear below keeps it.
        var forced = new GameObject("分割图片");
        objects.Register("split", forced);
        GameObject pooled = pool.GetObjectForType("AudioSource");
        objects.Register("pooled", pooled);
        var bare = new GameObject("Bare");
        objects.Register("bare", bare);
        // An object whose GameState component was removed is still destroyed by the clear.
        Object.Destroy(bare.GetComponent<GameState>());
        PlayerLoop.Step();

        Assert.Equal(GameStateEnum.System, system.GetComponent<GameState>().State);
        Assert.Equal(GameStateEnum.Game, pooled.GetComponent<GameState>().State);
        // The clear destroys registered Game-state objects, pooled ones included, and removes
        // their entries, while System ones stay.
        states.DestroyAllSceneObject();
        PlayerLoop.Step();

        Assert.True(game == null);
        Assert.True(pooled == null);
        Assert.True(bare == null);
        Assert.Same(system, objects.Get("system"));
        Assert.Same(forced, objects.Get("split"));
        Assert.False(objects.IfExist("game"));
    }
}
