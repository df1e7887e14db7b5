// Stand-in for UnityEngine.Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour and ScriptableObject (Unity engine):
// the object tree, activation messages (Awake/OnEnable/Start/OnDisable/OnDestroy), Instantiate, Destroy, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Object.Destroy in this stub takes only a GameObject and has no delay argument; Unity's
    /// Destroy also removes a single component or asset and takes an optional delay in seconds.
    /// </summary>
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => instanceId;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Destroy takes effect at the end of the frame, as in Unity.
        public static void Destroy(GameObject obj) { if (obj) EngineLoop.Destroys.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { } // no scene is ever unloaded here

        public static T FindObjectOfType<T>() where T : Object =>
            SceneManager.Roots.ToArray().SelectMany(r => r.gameObject.GetComponentsInChildren<T>()).FirstOrDefault();

        // Of a GameObject or of a Component's whole object.
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, fails here with a NullReferenceException; Unity's Instantiate
            // clones those too.
            var src = original as GameObject ?? (original as Component).gameObject;
            var clone = src.CloneTree(map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            clone.name = src.name + "(Clone)";
            Transform st = src.transform, ct = clone.transform;
            ct.Unlink();
            ct.Link(parent);
            if (parent == null) { ct.position = st.position; ct.rotation = st.rotation; }
            clone.UpdateState();
            return (T)map[original];
        }

        // Unity's serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], up the class chain.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
            }
            var type = v.GetType();
            // Types from the core library are returned as the same reference, so a List<T> field
            // ends up shared by the original and the clone; Unity gives the clone its own copy of
            // a serialized list. A Dictionary field is shared too, where Unity does not serialize
            // it at all.
            if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return v;
            var copy = Activator.CreateInstance(type, true); // [Serializable] classes are values to Unity: deep copy
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dying;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            transform.Link(null);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !dying && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            UpdateState();
        }

        // Brings every behaviour of the subtree in line with its effective state (Awake, OnEnable, OnDisable).
        internal void UpdateState()
        {
            foreach (var c in components.ToArray()) (c as Behaviour)?.UpdateState();
            foreach (var t in transform.children.ToArray()) t.gameObject.UpdateState();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            (c as Behaviour)?.UpdateState();
            return c;
        }

        // An object that gets a RectTransform (before it has children) trades its Transform for it, keeping place and values.
        void ReplaceTransform()
        {
            Transform old = transform, r = new RectTransform { go = this };
            r.CopyFrom(old);
            r.parentT = old.parentT;
            var s = old.Siblings;
            s[s.IndexOf(old)] = r;
            components[0] = r;
            old.destroyed = true;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => InChildren(includeInactive).Where(type.IsInstanceOfType).ToArray();

        // Components of this object and its descendants, depth first, skipping inactive objects unless asked.
        IEnumerable<Component> InChildren(bool includeInactive)
        {
            var list = new List<Component>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.components);
                foreach (var t in g.transform.children) Walk(t.gameObject);
            }
            Walk(this);
            return list;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name) { active = active, layer = layer };
            if (transform is RectTransform) go.AddComponent<RectTransform>();
            map[this] = go;
            map[transform] = go.transform;
            go.transform.CopyFrom(transform);
            foreach (var c in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in transform.children)
            {
                var ct = child.gameObject.CloneTree(map).transform;
                ct.Unlink();
                ct.Link(go.transform);
            }
            return go;
        }

        internal void DestroyTree()
        {
            var all = GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            foreach (var g in all) g.dying = true;
            UpdateState();
            foreach (var g in all)
            {
                // OnDestroy when it was awake, then it reads as null.
                foreach (var c in g.components)
                {
                    if (c is Behaviour b && b.awoken) b.Call("OnDestroy");
                    EngineLoop.Invokes.RemoveAll(i => i.owner == c);
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            transform.Unlink();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Div(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Path of child names separated by '/'; inactive children are found too.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == parentT) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Unlink();
            Link(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            gameObject.UpdateState();
        }

        internal List<Transform> Siblings => parentT?.children ?? SceneManager.Roots;
        internal void Unlink() { Siblings.Remove(this); parentT = null; }
        internal void Link(Transform p) { parentT = p; Siblings.Add(this); }

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        internal virtual void CopyFrom(Transform s)
        {
            localPosition = s.localPosition;
            localRotation = s.localRotation;
            localScale = s.localScale;
        }
    }

    // Plain layout: anchoredPosition is the local x/y; rect comes from sizeDelta and the anchors' share of the parent's rect.
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        public Rect rect
        {
            get
            {
                var s = sizeDelta + Vector2.Scale(anchorMax - anchorMin, (parent as RectTransform)?.rect.size ?? Vector2.zero);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            if (!(s is RectTransform r)) return;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            pivot = r.pivot;
            sizeDelta = r.sizeDelta;
        }
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;
        internal bool awoken, on, started, listed, startQueued;

        public bool enabled { get => enabledSelf; set { if (enabledSelf == value) return; enabledSelf = value; UpdateState(); } }

        internal void UpdateState()
        {
            if (destroyed) return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Call("Awake");
            }
            bool live = go.activeInHierarchy;
            if (!live) foreach (var c in EngineLoop.Coroutines) if (c.owner == this) c.done = true;
            bool want = enabledSelf && live && awoken;
            if (want == on) return;
            on = want;
            if (!on) { Call("OnDisable"); return; }
            if (!listed) { listed = true; EngineLoop.Live.Add(this); }
            if (!started && !startQueued) { startQueued = true; EngineLoop.PendingStart.Add(this); }
            Call("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived parameterless method of that name, private ones too, as Unity finds messages.
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal void Call(string name)
        {
            try { Method(GetType(), name)?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// This stub returns nothing; Unity's StartCoroutine returns the Coroutine, which can be
        /// passed to StopCoroutine or yielded to wait for it to finish.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (go.activeInHierarchy) new Coroutine(this, routine);
            else Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
        }

        public void Invoke(string methodName, float time) => EngineLoop.Invokes.Add((this, methodName, Time.time + time));
    }

    /// <summary>
    /// This stub has no ScriptableObject.CreateInstance, so instances can only be made with new,
    /// which Unity warns against.
    /// </summary>
    public class ScriptableObject : Object { }
}
