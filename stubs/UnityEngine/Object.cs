// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object CloneShallow() { return (Object)MemberwiseClone(); }

        // Deep copy of the hierarchy; fields pointing into it are remapped to the copies.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(original, map);
            foreach (var pair in map)
                if (pair.Value is Component comp)
                    RemapFields(comp, map);
            root.name = original.name + "(Clone)";
            root.transform.Reparent(parent, false);
            EngineHost.Activated(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, activeSelf = src.activeSelf };
            map[src] = go;
            foreach (var c in src.components)
            {
                // MemberwiseClone copies every field, including private and non-serialized ones,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest at
                // their initial values.
                var copy = (Component)c.CloneShallow();
                copy.gameObject = go;
                copy.ResetClone();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var t = CopyTree(child.gameObject, map).transform;
                t.parentRaw = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void RemapFields(Component comp, Dictionary<object, object> map)
        {
            for (Type t = comp.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType)
                        f.SetValue(comp, Remap(f.GetValue(comp), map));
            }
        }

        // Arrays and List<T> are copied (as Unity copies serialized collections), elements remapped.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Array a && a.Rank == 1)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) copy.Add(Remap(x, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, stays shared
            // with the original, whereas Unity would give the copy its own instance.
            return v;
        }

        public static void Destroy(Object o)
        {
            // Unlike Unity, which defers destruction until after the current frame's Update loop,
            // the object is removed at once and compares equal to null immediately.
            if (o is null || o.destroyed) return;
            if (o is GameObject g) { g.transform.parentRaw?.children.Remove(g.transform); EngineHost.Kill(g); return; }
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (o is MonoBehaviour mb) EngineHost.StopCoroutines(mb);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal EngineHost.SceneData sceneData;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            if (EngineHost.prefabDepth == 0)
            {
                sceneData = EngineHost.building ?? EngineHost.active;
                EngineHost.objects.Add(this);
            }
        }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) transform = t;
            components.Add(c);
        }

        public bool active { get { return activeSelf; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parentRaw is null || transform.parentRaw.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && EngineHost.Runs(this) && activeInHierarchy) EngineHost.Wake(mb, false);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (c is T t) list.Add(t);
            foreach (var child in go.transform.children) Collect(child.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName)
        {
            // Unity's SendMessage by default reports an error when no script has the method; here
            // such a call does nothing.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) EngineHost.Call(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public T GetComponentInParent<T>()
        {
            // Unity's GetComponentInParent skips inactive objects by default, but this loop checks
            // every ancestor whatever its active state.
            for (var t = transform; t is not null; t = t.parentRaw)
                foreach (var c in t.gameObject.components)
                    if (c is T found) return found;
            return default;
        }

        // Engine state that a copy made by Instantiate must not share.
        internal virtual void ResetClone() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                // Unity sends OnDisable when enabled is set to false; this setter sends only
                // OnEnable, and only when a woken, active script is turned on.
                bool turnedOn = value && !_enabled;
                _enabled = value;
                if (turnedOn && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) EngineHost.Call(mb, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void ResetClone() { awoken = started = false; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!EngineHost.Runs(gameObject) || !gameObject.activeInHierarchy)
            {
                Debug.Log("Error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            EngineHost.Resume(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }

        public void Invoke(string methodName, float delay)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = EngineHost.time + delay });
        }
    }

    public class Transform : Component
    {
        internal Transform parentRaw;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override void ResetClone() { parentRaw = null; children = new List<Transform>(); }

        public Vector3 position
        {
            // Only the parent's position is added, so a parent's scale or rotation never affects a
            // child's world position, unlike Unity.
            get { return parentRaw is null ? localPosition : parentRaw.position + localPosition; }
            set { localPosition = parentRaw is null ? value : value - parentRaw.position; }
        }

        public Transform parent { get { return parentRaw; } set { Reparent(value, true); } }
        public void SetParent(Transform parent) { Reparent(parent, true); }

        internal void Reparent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw)) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (p is not null && p.gameObject.sceneData != null && gameObject.sceneData != null) EngineHost.MoveToScene(gameObject, p.gameObject.sceneData);
            EngineHost.ActiveChanged(gameObject, was);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only direct children are searched, by exact name; Unity's Transform.Find also follows
        /// paths such as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            foreach (var c in children)
                if (c.gameObject.name == name) return c;
            return null;
        }
    }

    public sealed class RectTransform : Transform { }
}
