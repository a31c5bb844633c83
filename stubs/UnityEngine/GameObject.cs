// Stand-in of the engine: GameObject, its components and active state, and the blank placeholders that stand for assets not shipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool placeholder, asset, dontDestroy;
        bool _active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            s_all.Add(this);
        }

        /// <summary>A blank placeholder for a scene object or (asset: true) a loaded asset that the project does not ship (see the stand-in's design).</summary>
        public static GameObject CreatePlaceholder(string name, Transform parent = null, bool asset = false)
        {
            var go = new GameObject(name, true) { placeholder = true, asset = parent != null ? parent.gameObject.asset : asset };
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
        internal static IEnumerable<GameObject> SceneObjects() => s_all.Where(g => !g.asset && !g.destroyed).ToArray();
        internal static IEnumerable<GameObject> Roots() => SceneObjects().Where(g => g.transform.parent == null);

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted here, whereas Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => activeInHierarchy && !asset && !destroyed;
        /// <summary>
        /// Tags are never checked against a defined list: a tag that is not defined can be set
        /// freely and simply compares unequal here, whereas Unity reports an error.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = live;
            _active = value;
            if (was != live) Propagate(live);
        }
        internal void Propagate(bool on)
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m) { if (on) m.Activated(); else m.Deactivated(); }
            foreach (var ch in transform.children.ToArray()) if (ch.gameObject._active) ch.gameObject.Propagate(on);
        }
        internal void Activate() { if (live) Propagate(true); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform { gameObject = this });
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (placeholder) Placeholder.Wire(c);
            // A scroll view's prefab sets its viewport and content: Viewport and Viewport/Content as the engine's default scroll view has them.
            if (placeholder && c is UI.ScrollRect s) { s.viewport = (RectTransform)transform.Find("Viewport").gameObject.AddComponent(typeof(RectTransform)); s.content = (RectTransform)transform.Find("Viewport/Content").gameObject.AddComponent(typeof(RectTransform)); }
            if (c is MonoBehaviour m && live) m.Activated();
            return c;
        }
        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour m) m.Destroyed();
            c.destroyed = true;
            components.Remove(c);
        }
        internal void DestroyTree()
        {
            if (destroyed) return;
            if (live) Propagate(false);
            foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyTree();
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m) m.Destroyed();
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            transform.parent?.children.Remove(transform);
            s_all.Remove(this);
        }
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform is RectTransform) { placeholder = placeholder, _active = _active, tag = tag, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var c in components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in transform.children) ch.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // On a placeholder, a missing component of a concrete Component type is added and
            // returned, so the lookup does not give null as Unity's does when none is found.
            return placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(type) : null;
        }
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var found = Tree(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
            return found ?? (placeholder ? GetComponent(type) : null);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>
        /// includeInactive is ignored, so components on inactive parents are always included,
        /// whereas Unity leaves them out when it is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.components.OfType<T>());
            return list.ToArray();
        }
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>
        /// options is ignored here; with RequireReceiver, Unity reports an error when no component
        /// has the method.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m) m.CallMessage(methodName, value);
        }
        /// <summary>
        /// options is ignored here too.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Tree(false)) g.SendMessage(methodName, parameter);
        }

        public static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                var parts = name.Substring(1).Split(new[] { '/' }, 2);
                foreach (var r in Roots())
                {
                    if (r.name != parts[0] || !r.activeSelf) continue;
                    var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            var p = name.Split(new[] { '/' }, 2);
            foreach (var g in SceneObjects())
            {
                if (g.name != p[0] || !g.activeInHierarchy) continue;
                var t = p.Length > 1 ? g.transform.Find(p[1]) : g.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>Host hook: destroys the scene's objects that were not kept with DontDestroyOnLoad.</summary>
        public static void DestroySceneObjects()
        {
            foreach (var r in Roots().ToArray()) if (!r.dontDestroy) r.DestroyTree();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
