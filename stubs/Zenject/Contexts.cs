// Stand-in for Zenject's ProjectContext and SceneContext (container set-up and scene injection) and the ticking of ITickables.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// The project-wide parent container. Stand-in's own entry: the host calls Create with the
    /// project's ScriptableObjectInstallers; PlayerLoop.Reset clears it.
    /// </summary>
    public class ProjectContext
    {
        static ProjectContext instance;
        static bool hooked;

        public DiContainer Container { get; private set; }

        ProjectContext()
        {
        }

        public static bool HasInstance => instance != null;

        /// <summary>The project context; an empty one is made if Create was not called.</summary>
        public static ProjectContext Instance => instance ?? Create();

        /// <summary>Makes the project container, runs the installers, then resolves the NonLazy bindings and starts its ITickables.</summary>
        public static ProjectContext Create(params ScriptableObjectInstallerBase[] installers)
        {
            if (instance != null)
            {
                throw new ZenjectException("ProjectContext already exists (call PlayerLoop.Reset first).");
            }
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.ResetHook += () => instance = null;
            }
            var context = new ProjectContext();
            context.Container = new DiContainer { KeepNewGameObjects = true };
            context.Container.Bind<ProjectContext>().FromInstance(context);
            instance = context;
            using (PlayerLoop.DeferAwake())
            {
                foreach (var installer in installers ?? new ScriptableObjectInstallerBase[0])
                {
                    if (installer == null)
                    {
                        continue;
                    }
                    context.Container.Inject(installer);
                    installer.InstallBindings();
                }
                context.Container.ResolveNonLazy();
                TickRunner.Add(context.Container, context.Container.LocalTickables(), () => instance == context);
            }
            return context;
        }
    }

    /// <summary>
    /// A scene's container, child of the project's. In its Awake (before every other script's) it
    /// runs its installers, injects every MonoBehaviour of its scene, then resolves the NonLazy bindings.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        /// <summary>Stand-in's own: the installers to run, filled by the host before Awake.</summary>
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        bool installed;

        void Awake()
        {
            Install();
        }

        void Install()
        {
            if (installed)
            {
                return;
            }
            installed = true;
            var scene = gameObject.scene;
            var sceneBehaviours = new List<MonoBehaviour>();
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                if (behaviour != this && !(behaviour is MonoInstallerBase && Installers.Contains(behaviour as MonoInstaller))
                    && behaviour.gameObject.scene == scene)
                {
                    sceneBehaviours.Add(behaviour);
                }
            }

            Container = ProjectContext.Instance.Container.CreateSubContainer();
            Container.HierarchyFilter = component => component.gameObject.scene == scene;
            Container.Bind<SceneContext>().FromInstance(this);
            using (PlayerLoop.DeferAwake())
            {
                foreach (var installer in Installers)
                {
                    if (installer == null)
                    {
                        continue;
                    }
                    Container.Inject(installer);
                    installer.InstallBindings();
                }
                foreach (var behaviour in sceneBehaviours)
                {
                    if (behaviour != null)
                    {
                        Container.Inject(behaviour);
                    }
                }
                Container.ResolveNonLazy();
                TickRunner.Add(Container, Container.LocalTickables(), () => this != null);
            }
        }

        void OnDestroy()
        {
            if (Container != null)
            {
                TickRunner.Remove(Container);
            }
        }
    }

    /// <summary>Ticks the ITickables of each live context once a frame, after the MonoBehaviours' Update.</summary>
    internal static class TickRunner
    {
        class Entry
        {
            public DiContainer Container;
            public List<ITickable> Tickables;
            public Func<bool> Alive;
        }

        static readonly List<Entry> entries = new List<Entry>();
        static bool hooked;

        public static void Add(DiContainer container, List<ITickable> tickables, Func<bool> alive)
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.UpdateHook += Tick;
                PlayerLoop.ResetHook += () => entries.Clear();
            }
            if (tickables.Count > 0)
            {
                entries.Add(new Entry { Container = container, Tickables = tickables, Alive = alive });
            }
        }

        public static void Remove(DiContainer container)
        {
            entries.RemoveAll(e => e.Container == container);
        }

        static void Tick()
        {
            foreach (var entry in entries.ToArray())
            {
                if (!entry.Alive())
                {
                    entries.Remove(entry);
                    continue;
                }
                foreach (var tickable in entry.Tickables)
                {
                    try
                    {
                        tickable.Tick();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
