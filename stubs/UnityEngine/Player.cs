// Stand-in for the Unity engine: the player loop (messages, frames, coroutines, input, physics), written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int hold, busy;
        internal static double now;
        internal static string pendingScene;
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour b, string m, double t)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Action> input = new List<Action>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static List<GameObject> Objects => all.Where(g => !g.asset && !g.destroyed).ToList();

        public static void Click(GameObject go) => input.Add(() =>
        {
            Input.mouseUp = true;
            Hover(go, true);
            Mouse(go, "OnMouseDown");
            Handle<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
            Mouse(go, "OnMouseUp");
            Handle<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));
            Handle<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
            Hover(go, false);
        });
        public static void Enter(GameObject go) => input.Add(() => Hover(go, true));
        public static void Exit(GameObject go) => input.Add(() => Hover(go, false));
        public static void PressKey(KeyCode k) => keys.Add(k);
        // the player's window gets or loses focus
        public static void Focus(bool focus) => input.Add(() =>
        {
            foreach (var b in behaviours.Where(b => b.live).ToList()) Send(b, "OnApplicationFocus", focus);
        });

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            busy++;
            now += Time.deltaTime;
            Time.frameCount++;
            Input.keys.Clear();
            Input.keys.UnionWith(keys);
            keys.Clear();
            Input.mouseUp = false;
            var acts = input.ToList();
            input.Clear();
            foreach (var a in acts) Try(a);
            foreach (var op in loads.ToList())
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    pendingScene = op.scene;
                    op.progress = 1;
                }
            foreach (var b in behaviours.ToList()) if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            Each("Update");
            foreach (var c in routines.ToList()) if (!c.done && c.last < Time.frameCount && c.Ready) c.Step();
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.Where(i => i.t <= now + 1e-4).ToList())
            {
                invokes.Remove(i);
                if (i.b) Send(i.b, i.m);
            }
            foreach (var an in Live<Animator>()) Try(an.Tick);
            // Physics runs here after Update and the coroutines, where Unity steps physics in the
            // fixed-update part of the frame, before Update.
            Physics();
            Each("LateUpdate");
            busy--;
            Flush();
            if (pendingScene != null) SceneManager.LoadScene(pendingScene);
        }

        public static void Reset()
        {
            foreach (var g in all.Where(g => g.transform.up == null).ToList()) Kill(g);
            all.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            input.Clear();
            keys.Clear();
            loads.Clear();
            pendingScene = null;
            hold = busy = 0;
            Resources.prefabs.Clear();
            SceneManager.Clear();
        }

        #region Messages
        internal static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                    m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m != null)
                Try(() =>
                {
                    if (m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e && c is MonoBehaviour b) b.StartCoroutine(e);
                });
        }

        internal static void Try(Action a)
        {
            try { a(); }
            catch (Exception x) { Debug.LogException(x is TargetInvocationException t ? t.InnerException : x); }
        }

        static IEnumerable<T> Live<T>() => all.Where(g => !g.asset && !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToList();

        static void Each(string name)
        {
            foreach (var b in behaviours.ToList()) if (b.live && b.started) Send(b, name);
        }

        internal static void Sync(Component c)
        {
            if (hold > 0 || c.destroyed) return;
            var g = c.go;
            bool on = !g.asset && g.activeInHierarchy;
            if (on && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                on = g.activeInHierarchy && !c.destroyed;
            }
            bool en = on && c.On;
            if (en == c.live) return;
            c.live = en;
            if (!on && c is MonoBehaviour m) StopCoroutines(m);
            Send(c, en ? "OnEnable" : "OnDisable");
        }

        internal static void SyncTree(GameObject go)
        {
            if (hold == 0) foreach (var g in go.Tree().ToList()) foreach (var c in g.comps.ToList()) Sync(c);
        }

        internal static void SyncAll()
        {
            if (hold == 0) foreach (var g in all.ToList()) foreach (var c in g.comps.ToList()) Sync(c);
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object o)
        {
            if (o != null && !doomed.Contains(o)) doomed.Add(o);
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToList()) Kill(k.go);
                foreach (var c in g.comps.Where(c => !(c is Transform)).ToList()) Kill(c);
                g.destroyed = g.transform.destroyed = true;
                g.transform.up?.kids.Remove(g.transform);
                all.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c.live) { c.live = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.comps.Remove(c);
                if (c is MonoBehaviour m) { StopCoroutines(m); behaviours.Remove(m); }
            }
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name = null)
        {
            foreach (var c in routines) if (c.owner == owner && (name == null || c.name == name)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour b, string name, float time) => invokes.Add((b, name, now + time));
        internal static bool IsInvoking(MonoBehaviour b, string name) => invokes.Any(i => i.b == b && i.m == name);
        #endregion

        #region Input
        static void Hover(GameObject go, bool enter)
        {
            Mouse(go, enter ? "OnMouseEnter" : "OnMouseExit");
            if (enter) Handle<IPointerEnterHandler>(go, (h, e) => h.OnPointerEnter(e));
            else Handle<IPointerExitHandler>(go, (h, e) => h.OnPointerExit(e));
        }

        static void Mouse(GameObject go, string name)
        {
            // The mouse messages reach the object whether or not it has a collider, which Unity
            // needs before it sends them.
            if (go.activeInHierarchy) foreach (var b in go.comps.OfType<MonoBehaviour>().Where(b => b.live).ToList()) Send(b, name);
        }

        static void Handle<T>(GameObject go, Action<T, PointerEventData> f)
        {
            for (var t = go.transform; t != null; t = t.up)
            {
                var hs = t.go.comps.Where(c => c is T && c.live).ToList();
                if (hs.Count == 0) continue;
                foreach (var h in hs) Try(() => f((T)(object)h, new PointerEventData()));
                return;
            }
        }
        #endregion

        static void Physics()
        {
            // an object passed to Destroy is gone before the physics step, as in Unity
            var cs = Live<BoxCollider2D>().Where(c => c.enabled && !Doomed(c)).Select(c =>
            {
                var q = c.Corners();
                return (c, b: c.GetComponentInParent<Rigidbody2D>(), q, lo: new Vector2(q.Min(p => p.x), q.Min(p => p.y)), hi: new Vector2(q.Max(p => p.x), q.Max(p => p.y)));
            }).ToList();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, b) = (cs[i], cs[j]);
                    if (a.lo.x <= b.hi.x + 1e-3f && b.lo.x <= a.hi.x + 1e-3f && a.lo.y <= b.hi.y + 1e-3f && b.lo.y <= a.hi.y + 1e-3f
                        && (a.b ?? b.b) != null && a.b?.simulated != false && b.b?.simulated != false && !ReferenceEquals(a.b, b.b) && Overlap(a.q, b.q) && Overlap(b.q, a.q))
                    {
                        // Only OnTriggerStay2D is sent, on each frame the boxes touch; Unity also
                        // sends OnTriggerEnter2D and OnTriggerExit2D when contact starts and ends.
                        foreach (var m in a.c.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerStay2D", b.c);
                        foreach (var m in b.c.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerStay2D", a.c);
                    }
                }
        }

        static bool Doomed(Component c)
        {
            for (var t = c.transform; t != null; t = t.up) if (doomed.Contains(t.go)) return true;
            return doomed.Contains(c);
        }

        // separating axis test on the edges of a
        static bool Overlap(Vector2[] a, Vector2[] b)
        {
            for (int i = 0; i < 4; i++)
            {
                var e = a[(i + 1) % 4] - a[i];
                var n = new Vector2(-e.y, e.x);
                float Dot(Vector2 p) => p.x * n.x + p.y * n.y;
                float amin = a.Min(Dot), amax = a.Max(Dot), bmin = b.Min(Dot), bmax = b.Max(Dot), tol = 1e-4f * n.magnitude;
                if (amax < bmin - tol || bmax < amin - tol) return false;
            }
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal bool done;
        internal int last;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;

        internal bool Ready => wait is WaitForSeconds ? Player.now + 1e-4 >= until : !(wait is Coroutine c) || c.done;

        internal void Step()
        {
            last = Time.frameCount;
            while (!done)
            {
                var e = stack.Peek();
                bool more = false;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); done = true; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator n) { stack.Push(n); continue; }
                if (wait is WaitForSeconds w) until = Player.now + w.seconds;
                return;
            }
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        /// <summary>
        /// The frame time is fixed at 0.02 seconds in this stub, while Unity measures it anew each
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseUp;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only button 0 can report a release here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    /// <summary>
    /// Only five keys exist in this stub, and their numeric values differ from Unity's KeyCode.
    /// </summary>
    public enum KeyCode { F1, Keypad0, Keypad1, Keypad2, KeypadPlus }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only single loading exists here; Unity also has additive loading.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name)
        {
            // Outside a frame this stub builds the scene at once, while Unity always loads it in
            // the next frame.
            if (Player.busy > 0) { Player.pendingScene = name; return; }
            Player.pendingScene = null;
            foreach (var g in Player.all.Where(g => g.transform.up == null && !g.asset && !g.Kept).ToList()) Player.Kill(g);
            active = new Scene { name = name };
            Player.busy++;
            try
            {
                Player.hold++;
                // A name never registered throws here, where Unity logs an error that the scene
                // cannot be loaded.
                try { scenes[name](); }
                finally { Player.hold--; }
                Player.SyncAll();
                Player.Try(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
            }
            finally { Player.busy--; }
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            // The operation reaches 0.9 on the first frame after the call and finishes on the next
            // frame that allows activation, whatever the scene, unlike Unity, where timing follows
            // the real load.
            var op = new AsyncOperation { scene = name, allowSceneActivation = true };
            Player.loads.Add(op);
            return op;
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            active = default;
        }
    }
}
