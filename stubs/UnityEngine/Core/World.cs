// Stand-in for Unity's player loop internals: the object registry, message dispatch by reflection, activation, destruction, scene loading.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds every GameObject and MonoBehaviour and drives their messages. Behaviours are kept
    /// sorted by DefaultExecutionOrder and then by registration. Messages are looked up by name
    /// through reflection and cached, and exceptions they throw are logged, not rethrown. While a
    /// scene builder runs, deferring holds back Awake and OnEnable until flush. Destroy queues
    /// objects for destroyPending, and a scene load asked for mid-frame waits in pendingScene.
    /// </summary>
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Action> testScenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        internal static bool deferring, inFrame;
        internal static string pendingScene;
        private static long nextId;

        internal static double time { get { return Time.inFixed ? Time.fixedTimeD : Time.timeD; } }
        internal static double realtime { get { return Time.realtimeD; } }

        internal static void register(GameObject go) { go.id = nextId++; objects.Add(go); }
        internal static IEnumerable<GameObject> scene() { return objects.Where(g => !g.isPrefab && !g.destroyed).ToArray(); }
        private static bool live(MonoBehaviour mb) { return !mb.destroyed && !mb.gameObject.isPrefab; }

        internal static void markPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (var c in go.transform.children) markPrefab(c.gameObject);
        }

        internal static int rootIndex(GameObject go)
        {
            return objects.Where(g => g.transform.parent == null && g.isPrefab == go.isPrefab && !g.destroyed).ToList().IndexOf(go);
        }
        internal static void setRootIndex(GameObject go, int index)
        {
            var roots = objects.Where(g => g.transform.parent == null && g.isPrefab == go.isPrefab && !g.destroyed && g != go).ToList();
            objects.Remove(go);
            int at = index >= roots.Count ? objects.Count : objects.IndexOf(roots[Math.Max(0, index)]);
            objects.Insert(at, go);
        }

        // ---- messages ----
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, int> orderCache = new Dictionary<Type, int>();

        private static MethodInfo message(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return messageCache[(type, name)] = m;
        }

        internal static void send(object target, string name, object arg)
        {
            MethodInfo m = message(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        private static int executionOrder(Type t)
        {
            if (!orderCache.TryGetValue(t, out int o))
                orderCache[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        // ---- lifecycle ----
        internal static void componentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            registerBehaviour(mb);
            if (!deferring && !mb.gameObject.isPrefab && mb.gameObject.activeInHierarchy) wake(mb);
        }

        internal static void registerBehaviour(MonoBehaviour mb)
        {
            mb.order = nextId++;
            int eo = executionOrder(mb.GetType());
            int i = behaviours.FindIndex(b => executionOrder(b.GetType()) > eo);
            behaviours.Insert(i < 0 ? behaviours.Count : i, mb);
        }

        private static void wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                send(mb, "Awake", null);
            }
            if (mb.enabledField && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                send(mb, "OnEnable", null);
            }
        }

        private static void disable(MonoBehaviour mb)
        {
            Coroutine.stopAll(mb);
            if (!mb.enableSent) return;
            mb.enableSent = false;
            send(mb, "OnDisable", null);
        }

        internal static void activationChanged(GameObject go, bool nowActive)
        {
            if (deferring || go.isPrefab) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive) { if (go.activeInHierarchy) wake(mb); }
                else disable(mb);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) activationChanged(child.gameObject, nowActive);
        }

        internal static void awakenHierarchy(GameObject go)
        {
            if (go.activeInHierarchy) activationChanged(go, true);
        }

        internal static void enabledChanged(MonoBehaviour mb)
        {
            if (deferring || mb.gameObject.isPrefab || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledField) wake(mb);
            else if (mb.enableSent) { mb.enableSent = false; send(mb, "OnDisable", null); }
        }

        // After a scene builder: Awake and OnEnable for everything active, in execution order.
        internal static void flush()
        {
            deferring = false;
            foreach (var mb in behaviours.ToArray())
                if (live(mb) && mb.gameObject.activeInHierarchy) wake(mb);
        }

        internal static void runStarts()
        {
            foreach (var mb in behaviours.ToArray())
                if (live(mb) && mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    send(mb, "Start", null);
                }
        }

        internal static void broadcast(string name, object arg = null)
        {
            foreach (var mb in behaviours.ToArray())
                if (live(mb) && mb.started && mb.isActiveAndEnabled) send(mb, name, arg);
        }

        // ---- destruction ----
        internal static void destroyLater(Object obj) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }

        internal static void destroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) if (!o.destroyed) destroyNow(o);
            }
        }

        internal static void destroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) activationChanged(go, false);
                    sendDestroy(go);
                    go.transform.parentField?.children.Remove(go.transform);
                    markDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        disable(mb);
                        if (mb.awoken && !mb.gameObject.isPrefab) send(mb, "OnDestroy", null);
                        behaviours.Remove(mb);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void sendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !go.isPrefab && !mb.destroyed) send(mb, "OnDestroy", null);
            foreach (var child in go.transform.children.ToArray()) sendDestroy(child.gameObject);
        }

        private static void markDestroyed(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) markDestroyed(child.gameObject);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { Coroutine.stopAll(mb); behaviours.Remove(mb); }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- scenes ----
        internal static void loadScene(string name)
        {
            Action build;
            if (!testScenes.TryGetValue(name, out build) && !scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (inFrame) { pendingScene = name; return; }
            foreach (var go in scene().Where(g => g.transform.parent == null && !g.dontDestroy).ToArray())
                if (!go.destroyed) destroyNow(go);
            Time.levelLoadD = Time.timeD;
            EngineHost.ActiveScene = name;
            deferring = true;
            try { build(); }
            finally { flush(); }
            EngineHost.raiseSceneLoaded();
        }

        internal static void clear()
        {
            foreach (var go in scene().Where(g => g.transform.parent == null).ToArray())
                if (!go.destroyed) destroyNow(go);   // as an unload: OnDisable and OnDestroy, so statics they keep let go
            foreach (var go in objects.ToArray()) markDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            Coroutine.all.Clear();
            pendingDestroy.Clear();
            foreach (var a in assets) a.Value.destroyed = true; // a fresh world: what still holds an old asset sees it gone
            assets.Clear();
            testScenes.Clear();
            pendingScene = null;
            deferring = inFrame = false;
        }
    }
}
