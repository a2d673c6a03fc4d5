// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, whereas Unity adds the type in brackets, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once, within this call, whereas Unity delays it until
            // after the current frame's updates, so there the object still compares non-null for
            // the rest of that frame.
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); if (c is MonoBehaviour m) m.Refresh(true); c.destroyed = true; }
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.scene = Engine.KeptScene;
        }

        // copies the whole tree of the object, references inside the tree pointing at the copy
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to the name of
            // the copied root.
            GameObject copy = src.CopyTree(null, map);
            copy.scene = Engine.CurrentScene;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) c.RemapFields(map);
            if (!Engine.Building) copy.RefreshTree();
            return map[original];
        }
        protected internal object Shallow() => MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal object scene;
        bool active = true;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, bool rect)
        {
            this.name = name;
            scene = Engine.CurrentScene;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Root(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => transform.root.gameObject.scene == null;

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            RefreshTree();
        }

        internal IEnumerable<GameObject> ActiveTree() => active && !destroyed ? new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.ActiveTree())) : Enumerable.Empty<GameObject>();
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));

        // sends Awake/OnEnable/OnDisable as the tree's activity now says
        internal void RefreshTree()
        {
            Physics.dirty = true;
            if (Engine.Building) return;
            foreach (GameObject go in Tree().ToList())
                foreach (var m in go.components.OfType<MonoBehaviour>().ToList()) m.Refresh(false);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            Physics.dirty = true;
            transform.SetParentRaw(null);
            var all = Tree().ToList();
            foreach (GameObject go in all) go.destroyed = true;
            foreach (GameObject go in all)
                foreach (var c in go.components) { if (c is MonoBehaviour m) m.Refresh(true); c.destroyed = true; }
            Engine.Forget(this);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            // as Unity's serializer does, a script's public lists and arrays start empty, not null
            if (c is MonoBehaviour)
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType, 0));
            components.Add(c);
            Physics.dirty = true;
            if (c is MonoBehaviour m && !Engine.Building) m.Refresh(false);
            return c;
        }

        /// <summary>
        /// The options argument is ignored, so a message with no receiver passes silently even with
        /// RequireReceiver, whereas Unity logs an error.
        /// </summary>
        public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // as Unity does, a receiver that is a coroutine is started
            foreach (var m in components.OfType<MonoBehaviour>().ToList()) if (m.Call(method) is IEnumerator e) m.StartCoroutine(e);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform is RectTransform) { layer = layer, active = active, scene = null };
            map[this] = copy;
            copy.transform.CopyFrom(transform);
            map[transform] = copy.transform;
            if (parent != null) copy.transform.SetParentRaw(parent);
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var cc = (Component)c.Shallow();
                cc.gameObject = copy;
                cc.ResetCopy();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal virtual void ResetCopy() { }

        internal void RemapFields(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(this, n);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) na.SetValue(ne, i);
                        f.SetValue(this, na);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour m) m.Refresh(false); }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, live, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        internal override void ResetCopy() { awakened = live = started = false; routines = new List<Coroutine>(); }

        internal object Call(string method, params object[] args)
        {
            MethodInfo m = Engine.Method(GetType(), method);
            if (m == null) return null;
            try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // Unity's lifecycle: Awake once when the object is first active, OnEnable/OnDisable when it goes live or not
        internal void Refresh(bool dying)
        {
            bool active = !dying && !destroyed && gameObject.activeInHierarchy && !gameObject.IsPrefab;
            if (active && !awakened) Wake();
            bool shouldLive = active && enabled && awakened && !destroyed;
            if (shouldLive && !live)
            {
                live = true;
                Engine.Live(this);
                Call("OnEnable");
            }
            else if (!shouldLive && live)
            {
                live = false;
                Call("OnDisable");
            }
            if (!active) StopAllCoroutines();
        }

        // Unity sends OnApplicationPause(false) to each script as it starts, after Awake
        internal void Wake()
        {
            awakened = true;
            Call("Awake");
            Call("OnApplicationPause", false);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => Begin(Call(methodName) as IEnumerator, methodName);
        public Coroutine StartCoroutine(string methodName, object value) => Begin(Call(methodName, value) as IEnumerator, methodName);

        Coroutine Begin(IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, method = method };
            c.stack.Push(routine);
            routines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines.Where(c => c.method == methodName).ToList()) { c.done = true; routines.Remove(c); }
        }
        public void StopAllCoroutines()
        {
            foreach (var c in routines) c.done = true;
            routines.Clear();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;

        internal void SetParentRaw(Transform p)
        {
            if (parentT == null) Engine.Forget(gameObject);
            parentT?.children.Remove(this);
            if (parentT != null && p == null) gameObject.scene = parentT.root.gameObject.scene;
            parentT = p;
            if (p != null) p.children.Add(this);
            else Engine.Root(gameObject);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) gameObject.RefreshTree();
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = (parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition;
            q = Quaternion.Inverse(localRotation) * q;
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        /// <summary>
        /// Looks only at direct children with exactly this name, so a path such as "a/b" finds
        /// nothing, whereas Unity's Find/FindChild follow such a path down the hierarchy.
        /// </summary>
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.Self ? rotation * t : t;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field that is not linked to localPosition, whereas in Unity setting it moves the
        /// transform relative to its anchors.
        /// </summary>
        public Vector3 anchoredPosition3D;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
