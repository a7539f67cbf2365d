// Stand-in for the Unity engine: objects, components and behaviours, written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, null) ? Dead(b) : ReferenceEquals(b, null) ? Dead(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// ToString gives only the name in this stub, while Unity's adds the type in parentheses
        /// after it.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original);
        public static void Destroy(Object o) => Player.Destroy(o);
        /// <summary>
        /// Any object here, root or child, is marked kept, and its children follow through Kept,
        /// while Unity keeps only root objects and logs a warning for one with a parent.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? o as GameObject).keep = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
            => Player.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started;

        // as in Unity, a component's constructor and field initializers may load no asset
        internal static int constructing;

        internal static Component New(Type type)
        {
            constructing++;
            try { return (Component)Activator.CreateInstance(type, true); }
            finally { constructing--; }
        }

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        internal virtual bool On => true;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledFlag = true;

        public bool enabled { get => enabledFlag; set { if (enabledFlag != value) { enabledFlag = value; Player.Sync(this); } } }
        internal override bool On => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
        // as in Unity, a name stops only the coroutines started by that name
        public Coroutine StartCoroutine(string methodName)
        {
            var c = StartCoroutine((IEnumerator)Player.Method(GetType(), methodName).Invoke(this, null));
            if (c != null) c.name = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) => Player.StopCoroutines(this, methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Player.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Player.Invoke(this, methodName, time);
        public bool IsInvoking(string methodName) => Player.IsInvoking(this, methodName);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, asset, keep;
        readonly Transform tr;

        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)Attach(new Transform());
            Player.all.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is taken as a tag here, where Unity throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.up == null || tr.up.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Player.SyncTree(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m) Player.behaviours.Add(m);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = Attach(Component.New(type));
            Player.Sync(c);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.up)
                if (t.go.GetComponent<T>() is T c) return c;
            return default;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(tr.kids.SelectMany(k => k.go.Tree()));
        internal bool Kept => keep || (tr.up != null && tr.up.go.Kept);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteInEditMode : Attribute { }

    static class Cloner
    {
        public static T Clone<T>(T original) where T : Object
        {
            var src = (original as Component)?.gameObject ?? (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            Player.hold++;
            var root = Copy(src, map);
            foreach (var p in map.Where(p => p.Key is Component).ToList()) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            Player.hold--;
            Player.SyncAll();
            return (T)map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { active = src.active, tag = src.tag };
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps.Where(c => !(c is Transform)))
                map[c] = g.Attach(Component.New(c.GetType()));
            foreach (var k in src.transform.kids) Copy(k.go, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                        f.SetValue(to, Value(f.GetValue(from), map));
        }

        /// <summary>
        /// Delegate fields count as copyable here, so a clone gets its original's delegates as they
        /// are; Unity does not serialize plain delegates, so Instantiate does not carry them over.
        /// </summary>
        static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || typeof(Delegate).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);

        static object Value(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Events.UnityEventBase e:
                    var n = (Events.UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                    n.calls.AddRange(e.calls.Select(d => d.Target is Object t && map.TryGetValue(t, out var mt) ? Delegate.CreateDelegate(d.GetType(), mt, d.Method) : d));
                    return n;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Value(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Value(x, map));
                    return list;
            }
            var type = v.GetType();
            if (type.IsValueType || v is Delegate) return v;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, type, map);
            return copy;
        }
    }
}
