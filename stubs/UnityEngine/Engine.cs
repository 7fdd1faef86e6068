// Stand-in for the Unity engine: the frame loop, script lifecycle, coroutines, scenes and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public float progress { get; internal set; }
        public bool isDone { get { return IsDone(); } }
        internal virtual bool IsDone() { return done; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
        internal Coroutine waiter;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public static class EngineHost
    {
        internal sealed class SceneData { internal string name; internal int index; internal Action build; internal bool loaded; }
        internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }
        sealed class SceneLoad : AsyncOperation { internal SceneData scene; internal LoadSceneMode mode; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly List<ParticleSystem> particles = new List<ParticleSystem>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<SceneData> registered = new List<SceneData>();
        static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
        static readonly List<(GameObject go, string method, int frame)> animEvents = new List<(GameObject, string, int)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Queue<(bool, Vector2)> mouse = new Queue<(bool, Vector2)>();
        static List<KeyCode> keys = new List<KeyCode>();
        internal static SceneData active, building, pendingLoad;
        internal static int prefabDepth, frame;
        internal static double time;

        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();

        static EngineHost() { Reset(); }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Kill(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); loaded.Clear(); particles.Clear(); resources.Clear();
            registered.Clear(); sceneLoads.Clear(); animEvents.Clear(); mouse.Clear(); keys.Clear();
            Input.pressed = Input.down = Input.up = false;
            Input.position = Vector3.zero;
            Input.keys.Clear();
            building = pendingLoad = null;
            prefabDepth = frame = 0;
            time = Time.deltaTime = Time.time = 0;
            active = new SceneData { name = "", index = -1, loaded = true };
            loaded.Add(active);
            QuitRequested = false;
            Errors.Clear(); OpenedUrls.Clear();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            registered.Add(new SceneData { name = name, index = buildIndex, build = build });
        }

        internal static SceneData Template(string name, int index)
        {
            var s = registered.Find(r => name != null ? r.name == name : r.index == index);
            if (s == null) throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' is not registered");
            return s;
        }

        public static void LoadScene(string name) { LoadSingle(Template(name, -1)); }
        public static void LoadScene(int buildIndex) { LoadSingle(Template(null, buildIndex)); }

        static SceneData NewScene(SceneData t) { return new SceneData { name = t.name, index = t.index, build = t.build }; }

        static void UnloadAll()
        {
            foreach (var go in objects.ToArray()) Object.Destroy(go);
            foreach (var s in loaded) s.loaded = false;
            loaded.Clear();
        }

        static void LoadSingle(SceneData template)
        {
            UnloadAll();
            sceneLoads.Clear();
            pendingLoad = null;
            active = NewScene(template);
            loaded.Add(active);
            Build(active);
        }

        internal static AsyncOperation LoadAsync(SceneData template, LoadSceneMode mode)
        {
            var op = new SceneLoad { scene = NewScene(template), mode = mode };
            loaded.Add(op.scene);
            sceneLoads.Add(op);
            return op;
        }

        // Awake/OnEnable of the new scene's objects run after its builder returns, in creation order.
        static void Build(SceneData sd)
        {
            var prev = building;
            building = sd;
            try { sd.build?.Invoke(); } catch (Exception e) { Error(e); } finally { building = prev; }
            sd.loaded = true;
            foreach (var go in objects.ToArray())
                if (ReferenceEquals(go.sceneData, sd) && !go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Wake(mb, true);
        }

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try { var go = new GameObject(name); build?.Invoke(go); return go; } finally { prefabDepth--; }
        }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Step(deltaTime);
        }

        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)time;
            bool was = Input.pressed;
            if (mouse.Count > 0) (Input.pressed, Input.position) = mouse.Dequeue();
            Input.down = Input.pressed && !was;
            Input.up = !Input.pressed && was;
            Input.keys = keys;
            keys = new List<KeyCode>();

            var all = objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (var mb in all)
                if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            foreach (var mb in all)
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");

            var invoked = invokes.Where(i => time + 1e-5 >= i.due).ToList();
            invokes.RemoveAll(i => invoked.Contains(i));
            foreach (var i in invoked)
                if (!i.owner.destroyed) Call(i.owner, i.method);

            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame != frame && Ready(c)) Resume(c);
            coroutines.RemoveAll(c => c.done);

            var due = animEvents.Where(e => e.frame < frame).ToList();
            animEvents.RemoveAll(e => e.frame < frame);
            foreach (var e in due)
                if (!e.go.destroyed && e.go.activeInHierarchy) e.go.SendMessage(e.method);

            foreach (var ps in particles.ToArray())
            {
                ps.elapsed += deltaTime;
                if (ps.elapsed >= ps.duration) ps.Stop();
            }

            // Progress rises by a fixed 0.45 per frame whatever the scene, so an async load
            // reaches 0.9 on its second frame. As in Unity, it then waits at 0.9 until
            // allowSceneActivation is true, and the scene's objects are built and woken on the
            // following frame.
            foreach (var op in sceneLoads.ToArray())
            {
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.45f);
                else if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(op);
                    if (op.mode == LoadSceneMode.Single)
                    {
                        loaded.Remove(op.scene);
                        UnloadAll();
                        loaded.Add(op.scene);
                        active = op.scene;
                    }
                    Build(op.scene);
                    op.progress = 1f;
                    op.done = true;
                }
            }

            if (pendingLoad != null) LoadSingle(pendingLoad);
        }

        internal static void QueueAnimationEvent(GameObject go, string method) { animEvents.Add((go, method, frame)); }

        public static void SetMouse(bool pressed, Vector2 worldPosition) { mouse.Enqueue((pressed, worldPosition)); }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void Touch(GameObject a, GameObject b)
        {
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            // Unity sends OnTriggerEnter2D or OnCollisionEnter2D depending on whether a collider
            // is a trigger. This stub sends both messages to every script on both objects, passing
            // the other object's Collider2D, or null when it has none.
            Hit(a, b); Hit(b, a);
        }

        static void Hit(GameObject self, GameObject other)
        {
            var collider = other.GetComponent<Collider2D>();
            foreach (var c in self.components.ToArray())
                if (c is MonoBehaviour)
                {
                    Call(c, "OnTriggerEnter2D", collider);
                    Call(c, "OnCollisionEnter2D", new Collision2D(collider));
                }
        }

        public static void Focus(bool focus)
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) Call(c, "OnApplicationFocus", focus);
        }

        public static GameObject Find(string name) { return objects.FirstOrDefault(go => go.name == name); }

        // The components of type T on active objects.
        public static List<T> Active<T>()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToList();
        }

        public static List<string> VisibleTexts()
        {
            return Active<Text>().Where(t => t.enabled).Select(t => t.text).ToList();
        }

        // ---- lifecycle ----

        internal static bool Live(GameObject go) { return go.sceneData != null && !go.destroyed; }

        // Live and not in the scene whose builder is still running (that one wakes after the build).
        internal static bool Runs(GameObject go) { return Live(go) && !ReferenceEquals(go.sceneData, building); }

        internal static void Wake(MonoBehaviour mb, bool onlyNew)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy || (onlyNew && mb.awoken)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was) Activated(go);
            else if (was && !now) Deactivated(go);
        }

        internal static void Activated(GameObject go)
        {
            if (!Runs(go) || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Wake(mb, false);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activated(t.gameObject);
        }

        static void Deactivated(GameObject go)
        {
            // Deactivation here only stops the scripts' coroutines; unlike Unity, no OnDisable is
            // sent.
            foreach (var c in go.components)
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            foreach (var t in go.transform.children) Deactivated(t.gameObject);
        }

        internal static void Kill(GameObject go)
        {
            // Unlike Unity, destroying an object sends no OnDisable or OnDestroy to its scripts;
            // they are only flagged destroyed and their coroutines stopped.
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var t in go.transform.children.ToArray()) Kill(t.gameObject);
        }

        internal static void MoveToScene(GameObject go, SceneData sd)
        {
            go.sceneData = sd;
            foreach (var t in go.transform.children) MoveToScene(t.gameObject, sd);
        }

        // Calls a script method by name (any visibility, declared anywhere in the class chain).
        internal static object Call(object target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return null;
            // An exception thrown by a script method is printed and added to Errors, and the call
            // returns null, so the rest of the frame still runs.
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Error(e); return null; }
        }

        internal static void Error(Exception e)
        {
            Console.WriteLine("Exception: " + e);
            Errors.Add(e.ToString());
        }

        // ---- coroutines ----

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                // A WaitForSeconds ends when the host's simulated clock, advanced only by Step's
                // deltaTime, reaches resumeAt; 1e-5 of slack absorbs float drift, so a 0.5 s wait
                // at 1/60 s steps ends on the 30th frame.
                case WaitForSeconds _: return time + 1e-5 >= c.resumeAt;
                case Coroutine k: return k.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Resume(Coroutine c)
        {
            while (true)
            {
                object y;
                try
                {
                    if (!c.routine.MoveNext()) { Finish(c); return; }
                    y = c.routine.Current;
                }
                catch (Exception e) { Error(e); Finish(c); return; }
                if (c.done) return;
                c.frame = frame;
                if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
                if (y is Coroutine k)
                {
                    if (k.done) continue;
                    k.waiter = c;
                }
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                c.wait = y;
                return;
            }
        }

        // A parent waiting on this coroutine goes on in the same frame.
        static void Finish(Coroutine c)
        {
            c.done = true;
            var w = c.waiter;
            if (w != null && !w.done && ReferenceEquals(w.wait, c)) Resume(w);
        }
    }
}
