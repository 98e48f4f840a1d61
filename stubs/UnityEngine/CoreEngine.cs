// Stand-in for Unity's player loop: the frame loop, lifecycle messages, coroutines, Invoke, deferred Destroy and scene loading. Not Unity API: the start program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> behaviours = new List<Component>();
        private static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static int deferDepth;
        private static readonly List<GameObject> deferred = new List<GameObject>();

        private class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

        /// <summary>While true, new GameObjects are assets (prefabs): they run nothing and are not found until instantiated.</summary>
        public static bool BuildingAssets { get; set; }

        public static GameObject NewAsset(string name)
        {
            bool was = BuildingAssets;
            BuildingAssets = true;
            var go = new GameObject(name);
            BuildingAssets = was;
            return go;
        }

        /// <summary>Builds objects as a scene load would: fields are set first, then Awake and OnEnable run for all of them.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0) FlushDeferred();
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Release(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); invokes.Clear(); endOfFrame.Clear(); deferred.Clear();
            Time.Reset();
            SceneManager.Reset();
            Physics2D.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        public static void Step(float dt)
        {
            SceneManager.ProcessPending();
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var b in Snapshot()) if (Runs(b)) CallLifecycle(b, "FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            foreach (var b in Snapshot())
            {
                if (!Runs(b) || ((Behaviour)b).started) continue;
                ((Behaviour)b).started = true;
                var result = CallByName(b, "Start", null, false, out var ret);
                if (result && ret is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            foreach (var b in Snapshot()) if (Runs(b) && ((Behaviour)b).started) CallLifecycle(b, "Update");
            RunInvokes();
            foreach (var b in Snapshot()) if (b is MonoBehaviour mb) foreach (var co in mb.coroutines.ToArray()) co.Tick();
            foreach (var b in Snapshot()) if (Runs(b) && ((Behaviour)b).started) CallLifecycle(b, "LateUpdate");
            foreach (var co in endOfFrame.ToArray()) { endOfFrame.Remove(co); co.Step(); }
            ProcessDestroys();
        }

        public static void Quit()
        {
            foreach (var b in Snapshot()) CallByName(b, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        public static void SendToAll(string message, object value)
        {
            foreach (var b in Snapshot()) if (b is MonoBehaviour) CallByName(b, message, value, true);
        }

        private static bool Runs(Component c) => c is Behaviour b && !c.destroyed && b.awoken && b.isActiveAndEnabled;
        private static Component[] Snapshot() => behaviours.ToArray();

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && !o.isAsset && !o.IsAsset);
        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (typeof(GameObject) == type) return LiveObjects().Where(o => o.activeInHierarchy);
            return behaviours.Concat(LiveObjects().SelectMany(o => o.components))
                .Where(c => !c.destroyed && type.IsInstanceOfType(c) && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy
                            && (!(c is Behaviour bh) || bh.awoken))
                .Distinct().Cast<Object>();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (go.IsAsset) return;
            if (c is Behaviour) behaviours.Add(c);
            if (c is Collider2D col) Physics2D.Add(col);
            if (deferDepth > 0) { if (!deferred.Contains(go)) deferred.Add(go); return; }
            if (go.activeInHierarchy) Wake(c);
        }

        private static void FlushDeferred()
        {
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var go in list)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (c is Behaviour b && !b.awoken) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c is not Behaviour b || b.awoken || c.destroyed) return;
            b.awoken = true;
            CallLifecycle(c, "Awake");
            if (b.enabled && c.gameObject.activeInHierarchy && !c.destroyed) CallLifecycle(c, "OnEnable");
        }

        /// <summary>Adds the given object tree (a clone) to the live world and wakes it.</summary>
        internal static void Adopt(GameObject root)
        {
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
                foreach (var c in t.gameObject.components.ToArray()) ComponentAdded(c);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.IsAsset) return;
            if (deferDepth > 0 && nowActive) { if (!deferred.Contains(go)) deferred.Add(go); }
            Walk(go.transform, nowActive, true);
        }

        private static void Walk(Transform t, bool nowActive, bool root = false)
        {
            var go = t.gameObject;
            if (!root && !go.activeSelf) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is not Behaviour b || c.destroyed) continue;
                if (nowActive)
                {
                    if (deferDepth > 0 && !b.awoken) continue;
                    if (!b.awoken) Wake(c);
                    else if (b.enabled) CallLifecycle(c, "OnEnable");
                }
                else
                {
                    if (b.awoken && b.enabled) CallLifecycle(c, "OnDisable");
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (var child in t.children.ToArray()) Walk(child, nowActive);
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            if (!destroyQueue.Any(d => ReferenceEquals(d.obj, obj))) destroyQueue.Add((obj, time));
        }

        private static void ProcessDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.time > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.IsAsset) Walk(go.transform, false, true);
                go.transform.SetParentSilently(null);
                Release(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) CallLifecycle(c, "OnDisable");
                ReleaseComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Release(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Release(child.gameObject);
            foreach (var c in go.components.ToArray()) ReleaseComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void ReleaseComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken) CallLifecycle(c, "OnDestroy");
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); invokes.RemoveAll(i => i.target == mb); }
            c.destroyed = true;
            behaviours.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));

        private static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (i.target && i.target.isActiveAndEnabled) CallByName(i.target, i.method, null, false);
            }
        }

        internal static void WaitEndOfFrame(Coroutine co) => endOfFrame.Add(co);

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal) && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static void CallLifecycle(Component c, string name) => CallByName(c, name, null, false);

        internal static bool CallByName(object target, string name, object value, bool optionalArg) => CallByName(target, name, value, optionalArg, out _);

        internal static bool CallByName(object target, string name, object value, bool optionalArg, out object result)
        {
            result = null;
            var type = target.GetType();
            MethodInfo m = null;
            object[] args = null;
            if (value != null || optionalArg)
            {
                m = FindMethod(type, name, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    args = new[] { value };
                else m = null;
            }
            if (m == null) m = FindMethod(type, name, 0);
            if (m == null) return false;
            try
            {
                result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb && name != "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        public bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            IsDone = true;
            owner.coroutines.Remove(this);
        }

        private int lastStepFrame = -1;

        internal void Tick()
        {
            if (IsDone || waitingOn is WaitForEndOfFrame || !owner) return;
            if (lastStepFrame == Time.frameCount) return;
            if (!Ready()) return;
            Step();
        }

        private bool Ready()
        {
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.IsDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            while (!IsDone)
            {
                if (stack.Count == 0) { Stop(); return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (IsDone) return;
                if (!moved) { stack.Pop(); waitingOn = null; continue; }
                var y = top.Current;
                waitingOn = y;
                switch (y)
                {
                    case CustomYieldInstruction c: if (!c.keepWaiting) waitingOn = null; return;
                    case IEnumerator nested: stack.Push(nested); waitingOn = null; continue;
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: Engine.WaitEndOfFrame(this); return;
                    default: return;
                }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            // fixedDeltaTime is overwritten with each frame's scaled delta, and Step runs
            // FixedUpdate and the physics step exactly once per frame with it. Unity keeps
            // fixedDeltaTime as set (0.02 s by default) and runs FixedUpdate zero or more times
            // per frame to catch up.
            fixedDeltaTime = deltaTime;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal const int DontDestroyHandle = -1;
        public int handle { get; internal set; }
        public string name { get; internal set; }
        public bool isLoaded => handle != 0 && SceneManager.IsLoaded(handle);
        public bool IsValid() => handle != 0;
        internal static GameObject[] Engine_RootsAll(int h) => Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        private static readonly List<Scene> loaded = new List<Scene>();
        private static readonly List<(int index, LoadSceneMode mode)> pending = new List<(int, LoadSceneMode)>();
        private static int nextHandle = 1;
        private static Scene active;

        /// <summary>Not Unity API: adds a scene to the build list; its index is its place in the list.</summary>
        public static void RegisterScene(string name, Action build) => registered.Add((name, build));
        public static void ClearRegisteredScenes() => registered.Clear();

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
        internal static bool IsLoaded(int handle) => loaded.Any(s => s.handle == handle);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(IndexOf(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(GetSceneByName(sceneName));

        private static int IndexOf(string name)
        {
            int i = registered.FindIndex(r => r.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        private static void Queue(int index, LoadSceneMode mode)
        {
            // An index out of range is dropped silently here, while Unity logs an error for it.
            if (index < 0 || index >= registered.Count) return;
            pending.Add((index, mode));
        }

        private static AsyncOperation Unload(Scene scene)
        {
            // The scene's roots are destroyed within this call, and the returned operation is
            // already complete, rather than unloading over later frames as in Unity. Unloading the
            // last loaded scene also goes ahead here, which Unity refuses.
            if (!scene.IsValid() || !loaded.Contains(scene)) return null;
            DestroyScene(scene);
            return new AsyncOperation();
        }

        private static void DestroyScene(Scene scene)
        {
            foreach (var root in Scene.Engine_RootsAll(scene.handle)) Object.DestroyImmediate(root);
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (index, mode) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                    foreach (var s in loaded.ToArray()) DestroyScene(s);
                var scene = new Scene { handle = nextHandle++, name = registered[index].name };
                loaded.Add(scene);
                var previous = active;
                active = scene;
                Engine.Build(registered[index].build);
                if (mode == LoadSceneMode.Additive && previous.IsValid() && loaded.Contains(previous)) active = previous;
            }
        }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); active = default;
        }
    }
}
