// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes built by registered builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal int Handle => m_Handle;

        public string name => SceneManager.Data(m_Handle)?.name;
        public int buildIndex => SceneManager.Data(m_Handle)?.buildIndex ?? -1;
        public bool isLoaded => SceneManager.Data(m_Handle)?.loaded ?? false;
        public int rootCount => World.Roots(m_Handle).Count;

        public bool IsValid() => SceneManager.Data(m_Handle) != null;

        public GameObject[] GetRootGameObjects()
        {
            return World.Roots(m_Handle).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(World.Roots(m_Handle));
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal int handle;
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        internal const int DontDestroyHandle = 1;
        internal const string DefaultSceneName = "Main";
        private static readonly SceneData dontDestroyScene = new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<string> buildOrder = new List<string>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string name, LoadSceneMode mode, AsyncOperation op)>();
        private static int nextHandle = 2;
        internal static int activeHandle;

        static SceneManager()
        {
            Reset();
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => scenes.Count;

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static Scene GetSceneAt(int index) => new Scene(scenes[index].handle);

        // The stand-in's own: the host and tests register what a scene of that name contains.
        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name))
            {
                buildOrder.Add(name);
            }
            builders[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add((sceneName, mode, new AsyncOperation()));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // The scene is built during the next frame, then the operation is done.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Unity's LoadSceneAsync returns null for a scene it cannot load. This stub queues any
            // name and always returns a new operation.
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static SceneData Data(int handle)
        {
            if (handle == DontDestroyHandle)
            {
                return dontDestroyScene;
            }
            foreach (SceneData s in scenes)
            {
                if (s.handle == handle)
                {
                    return s;
                }
            }
            return null;
        }

        internal static void ProcessPending()
        {
            if (pending.Count == 0)
            {
                return;
            }
            var batch = pending.ToArray();
            pending.Clear();
            foreach (var load in batch)
            {
                if (!load.op.allowSceneActivation)
                {
                    load.op.progress = 0.9f;
                    pending.Add(load);
                    continue;
                }
                Build(load.name, load.mode);
                load.op.Complete();
            }
        }

        private static void Build(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in scenes)
                {
                    foreach (GameObject root in World.Roots(old.handle))
                    {
                        World.DestroyNow(root);
                    }
                    old.loaded = false;
                }
                scenes.Clear();
            }
            // If no builder is registered under the name, the scene is still created. It is empty,
            // gets buildIndex -1 from IndexOf, and sceneLoaded still fires. Unity instead logs an
            // error and loads nothing for a name missing from the build settings.
            SceneData data = new SceneData
            {
                handle = nextHandle++,
                name = sceneName,
                buildIndex = buildOrder.IndexOf(sceneName),
                loaded = true
            };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = data.handle;
                Time.levelLoadTimeD = Time.timeD;
            }
            if (builders.TryGetValue(sceneName, out Action build) && build != null)
            {
                int saved = World.creationSceneOverride;
                World.creationSceneOverride = data.handle;
                try
                {
                    using (PlayerLoop.DeferAwake())
                    {
                        build();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    World.creationSceneOverride = saved;
                }
            }
            sceneLoaded?.Invoke(new Scene(data.handle), mode);
        }

        internal static void Reset()
        {
            scenes.Clear();
            builders.Clear();
            buildOrder.Clear();
            pending.Clear();
            nextHandle = 2;
            SceneData main = new SceneData { handle = nextHandle++, name = DefaultSceneName, buildIndex = 0, loaded = true };
            scenes.Add(main);
            activeHandle = main.handle;
        }
    }
}
