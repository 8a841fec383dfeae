// Stand-in machinery (the stand-in's own, no Unity counterpart): steps frames with a fixed delta and exposes hooks for other stand-ins.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameDelta = 1f / 60f;

        private static bool quitNotified;

        public static bool QuitRequested { get; set; }

        public static event Action ResetHook;
        public static event Action EarlyUpdateHook;
        public static event Action FixedUpdateHook;
        public static event Action UpdateHook;
        public static event Action LateUpdateHook;
        public static event Action EndOfFrameHook;

        // One frame: time, scene loads, early hook, FixedUpdate (skipped at timeScale 0; Time.deltaTime is
        // the scaled frame delta there too), Start, Update, coroutines, LateUpdate, end-of-frame coroutines,
        // then the queued Destroys.
        public static void Step()
        {
            Time.Advance();
            SceneManager.ProcessPending();
            Raise(EarlyUpdateHook);
            // As in Unity, no fixed step runs while time is stopped (timeScale 0).
            if (Time.deltaTime > 0f)
            {
                World.Broadcast(Msg.FixedUpdate);
                Raise(FixedUpdateHook);
                CoroutineRunner.Resume(CoroutineRunner.Phase.Fixed);
            }
            World.RunStarts();
            World.Broadcast(Msg.Update);
            CoroutineRunner.Resume(CoroutineRunner.Phase.Update);
            Raise(UpdateHook);
            World.Broadcast(Msg.LateUpdate);
            Raise(LateUpdateHook);
            CoroutineRunner.Resume(CoroutineRunner.Phase.EndOfFrame);
            Raise(EndOfFrameHook);
            World.ProcessDestroys();
            if (QuitRequested && !quitNotified)
            {
                quitNotified = true;
                World.BroadcastQuit();
            }
        }

        // Steps until the count or until Application.Quit; returns the frames stepped.
        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !QuitRequested)
            {
                Step();
                n++;
            }
            return n;
        }

        public static void Reset()
        {
            World.Reset();
            SceneManager.Reset();
            Time.Reset();
            Debug.Messages.Clear();
            Random.InitState(0);
            QuitRequested = false;
            quitNotified = false;
            Raise(ResetHook);
        }

        // While open (nestable), Awake/OnEnable of objects becoming active are queued; the outermost close
        // runs them ordered by [DefaultExecutionOrder] (stable).
        public static IDisposable DeferAwake()
        {
            return World.OpenDefer();
        }

        // GameObjects created while open are assets (prefabs): never awoken, in no scene, not found.
        public static IDisposable AssetScope()
        {
            return World.OpenAssetScope();
        }

        private static void Raise(Action hook)
        {
            if (hook == null)
            {
                return;
            }
            foreach (Delegate d in hook.GetInvocationList())
            {
                try
                {
                    ((Action)d)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
