// Stand-in for the Unity engine: assets, rendering, animation, physics, sound and platform bits, written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 1;
        public int height { get; protected set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// This stub ignores rect, pivot and pixelsPerUnit and only copies the texture's name.
        /// Unity builds the sprite's area, pivot and size from these arguments.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) => new Sprite { name = texture?.name };
    }

    // a request is read at once and is done from the next frame on, as a download is
    public class WWW : IDisposable
    {
        readonly int frame = Time.frameCount;
        readonly Texture2D loaded;

        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            var b = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            int Int(int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            loaded = b.Length > 24 && b[1] == 'P' ? new Texture2D(Int(16), Int(20)) : new Texture2D();
            loaded.name = Path.GetFileNameWithoutExtension(path);
        }

        public bool isDone => Time.frameCount > frame;
        public Texture2D texture => isDone ? loaded : new Texture2D();
        public void Dispose() { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), Object> art = new Dictionary<(Type, string), Object>();

        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            GameObject g;
            Player.hold++;
            try { g = build(); }
            finally { Player.hold--; }
            foreach (var x in g.Tree()) x.asset = true;
            Player.SyncAll();
            return prefabs[path] = g;
        }

        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            // This stub logs an error and returns null here. Unity throws a UnityException when
            // Load is called from a MonoBehaviour constructor or field initializer.
            if (Component.constructing > 0)
            {
                Debug.LogError("Resources.Load of " + path + " in a constructor or field initializer: load in Awake or Start");
                return null;
            }
            var t = typeof(T);
            if (t == typeof(TextAsset) || t == typeof(Object))
            {
                if (prefabs.TryGetValue(path, out var p) && t == typeof(Object)) return p as T;
                // This stub finds text assets only as .xml or .txt files under Assets/Resources.
                // Unity also loads other text extensions, such as .json and .bytes.
                var f = new[] { ".xml", ".txt" }.Select(e => Path.Combine(Application.dataPath, "Resources", path + e)).FirstOrDefault(File.Exists);
                return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                return prefabs.TryGetValue(path, out var p) ? p as T ?? p.GetComponent<T>() : null;
            // For any other type, this stub makes an empty asset for any path and caches it by
            // type and path, so it never returns null. Unity returns null when no asset exists at
            // the path.
            if (!art.TryGetValue((t, path), out var a))
            {
                art[(t, path)] = a = (Object)Activator.CreateInstance(t, true);
                a.name = path;
            }
            return (T)a;
        }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already finished. Unity frees
        /// the unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1 };
    }

    public static class Application
    {
        static string data, persistent;

        public static string productName => "Solitaire";

        public static string dataPath
        {
            get => data ??= new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }
                .SelectMany(d => Enumerable.Range(0, 12).Select(i => Path.GetFullPath(Path.Combine(d + string.Concat(Enumerable.Repeat("/..", i)), "src", "Assets"))))
                .FirstOrDefault(Directory.Exists);
            set => data = value;
        }

        public static string persistentDataPath
        {
            get => persistent ??= Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName)).FullName;
            set => persistent = value;
        }
    }

    public static class Debug
    {
        public static bool Quiet;

        public static void Log(object message) { if (!Quiet) Console.Error.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception);
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// This stub only stores the fullscreen flag and ignores width and height. Unity changes
        /// the screen resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => fullScreen = fullscreen;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size = Vector2.one;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This stub plays no sound and never sets isPlaying back to false. In Unity, isPlaying
        /// turns false when a clip that does not loop finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2[] Corners() => new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) }
            .Select(s => (Vector2)transform.TransformPoint(new Vector3(s.Item1 * size.x / 2, s.Item2 * size.y / 2))).ToArray();
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;

        public void WakeUp() { }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string state;
            public float length;
            public Action<Animator> atEnd;
        }

        [SerializeField] List<Clip> clips = new List<Clip>();
        [SerializeField] string state = "";
        float played;
        bool ended;

        public void AddClip(string state, float length, Action<Animator> atEnd = null)
        {
            clips.RemoveAll(c => c.state == state);
            clips.Add(new Clip { state = state, length = length, atEnd = atEnd });
        }

        public void Play(string stateName)
        {
            state = stateName;
            played = 0;
            ended = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal void Tick()
        {
            var c = clips.FirstOrDefault(k => k.state == state);
            if (!enabled || ended || c == null) return;
            played += Time.deltaTime;
            if (played + 1e-4 < c.length) return;
            ended = true;
            c.atEnd?.Invoke(this);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }
}
