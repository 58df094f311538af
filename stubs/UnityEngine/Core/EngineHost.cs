// The stand-in's own host API (no Unity counterpart): frame stepping, touch and key input, scene and asset registry, reset, hooks for the other stand-in parts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static bool QuitRequested { get; set; }
        public static string ActiveScene { get; internal set; } = "";
        public static IReadOnlyDictionary<string, object> Prefs { get { return PlayerPrefs.values; } }
        public static IEnumerable<GameObject> SceneObjects { get { return World.scene(); } }

        private static Action beforeUpdate, sceneLoaded, resetAll;
        private static Action<float> fixedStep;
        public static event Action BeforeUpdate { add { beforeUpdate += value; } remove { beforeUpdate -= value; } }
        public static event Action<float> FixedStep { add { fixedStep += value; } remove { fixedStep -= value; } }
        public static event Action SceneLoaded { add { sceneLoaded += value; } remove { sceneLoaded -= value; } }
        public static event Action ResetAll { add { resetAll += value; } remove { resetAll -= value; } }
        internal static void raiseSceneLoaded() { sceneLoaded?.Invoke(); }

        // One frame: time, input, BeforeUpdate hooks, Start, fixed steps, Start, Update, coroutines,
        // LateUpdate, end-of-frame routines, pending Destroy, a scene load asked for during the frame.
        public static void Step()
        {
            World.inFrame = true;
            try
            {
                // Each frame moves time forward by exactly FrameTime (1/60 s) whatever the wall
                // clock does, while in Unity the frame's delta time follows the real time the
                // frame took.
                Time.advance(FrameTime);
                Input.beginFrame();
                beforeUpdate?.Invoke();
                World.runStarts();
                while (Time.fixedDeltaTime > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
                {
                    Time.fixedTimeD += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        World.broadcast("FixedUpdate");
                        Coroutine.run(Coroutine.Phase.Fixed);
                        fixedStep?.Invoke(Time.fixedDeltaTime);
                    }
                    finally { Time.inFixed = false; }
                }
                World.runStarts();
                World.broadcast("Update");
                Coroutine.run(Coroutine.Phase.Frame);
                World.broadcast("LateUpdate");
                Coroutine.run(Coroutine.Phase.EndOfFrame);
                World.destroyPending();
            }
            finally { World.inFrame = false; }
            string scene = World.pendingScene;
            World.pendingScene = null;
            if (scene != null) World.loadScene(scene);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Reset()
        {
            World.clear();
            PlayerPrefs.DeleteAll();
            Input.reset();
            Time.reset();
            Screen.reset();
            Application.targetFrameRate = -1;
            QuitRequested = false;
            touchPos = Vector2.zero;
            ActiveScene = "";
            resetAll?.Invoke();
            beforeUpdate = keepOwn(beforeUpdate);
            fixedStep = keepOwn(fixedStep);
            sceneLoaded = keepOwn(sceneLoaded);
            resetAll = keepOwn(resetAll);
        }

        // Hooks and scenes registered from a test assembly (one that references xunit) are dropped by Reset.
        private static bool fromTest(Delegate d)
        {
            return d.Method.Module.Assembly.GetReferencedAssemblies().Any(a => a.Name.StartsWith("xunit"));
        }
        private static T keepOwn<T>(T hooks) where T : Delegate
        {
            if (hooks == null) return null;
            return (T)Delegate.Combine(hooks.GetInvocationList().Where(d => !fromTest(d)).ToArray());
        }

        private static Vector2 touchPos;
        public static void TouchDown(Vector2 p) { touchPos = p; Input.events.Enqueue((Input.Kind.Down, p)); }
        public static void TouchMove(Vector2 p) { touchPos = p; Input.events.Enqueue((Input.Kind.Move, p)); }
        public static void TouchUp() { Input.events.Enqueue((Input.Kind.Up, touchPos)); }
        public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }
        /// <summary>The topmost UI object that a touch at p would hit (null if none).</summary>
        public static GameObject UIAt(Vector2 p) { return EventSystems.InputModule.raycast(p); }

        public static void RegisterScene(string name, Action build)
        {
            (fromTest(build) ? World.testScenes : World.scenes)[name] = build;
        }
        public static void RegisterAsset(string path, Object asset)
        {
            World.assets.Add(new KeyValuePair<string, Object>(path.Trim('/'), asset));
        }

        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        public static void Pause(bool paused)
        {
            foreach (var mb in World.behaviours.ToArray())
                if (!mb.gameObject.isPrefab && mb.awoken && mb.isActiveAndEnabled) World.send(mb, "OnApplicationPause", paused);
        }
    }
}
