// Stand-in for UnityEngine core (Unity is not available here): Object, GameObject, the component
// hierarchy, the script lifecycle and Instantiate, driven by the stand-in-only EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object o) {
            if (o) EngineLoop.toDestroy.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or their components.");
            else go.sceneHandle = SceneManager.dontDestroyHandle;
        }

        public static T Instantiate<T>(T original) where T : Object => (T) Cloner.clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false)
            where T : Object => (T) Cloner.clone(original, parent, worldPositionStays);
        public static Object Instantiate(Object original) => Cloner.clone(original, null, true);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) =>
            Cloner.clone(original, parent, worldPositionStays);
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool active = true, asset;
        internal int sceneHandle = SceneManager.activeHandle;

        public GameObject() : this("New Game Object") {}

        public GameObject(string name, params Type[] components) : this(name, false) {
            attach(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool _) {
            this.name = name;
            EngineLoop.all.Add(this);
        }

        public int layer { get; set; }
        public Transform transform => tr;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(tr.root.gameObject.sceneHandle);
        internal bool isAsset => tr.root.gameObject.asset;

        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            EngineLoop.refresh(this);
        }

        internal void attach(Component c) {
            c.go = this;
            comps.Add(c);
            if (c is Transform t) tr = t;
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (type == typeof(RectTransform)) {
                if (!(tr is RectTransform)) toRectTransform();
                return tr;
            }
            var c = (Component) Activator.CreateInstance(type, true);
            attach(c);
            (c as MonoBehaviour)?.sync();
            return c;
        }

        // What Unity does when a UI component is added to an object with a plain Transform.
        void toRectTransform() {
            var n = new RectTransform {
                go = this, parentT = tr.parentT, children = tr.children,
                localPosition = tr.localPosition, localScale = tr.localScale, localEulerAngles = tr.localEulerAngles
            };
            foreach (var c in n.children) c.parentT = n;
            if (n.parentT != null) n.parentT.children[n.parentT.children.IndexOf(tr)] = n;
            comps[comps.IndexOf(tr)] = n;
            tr.destroyed = true;
            tr = n;
        }

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
            result.Clear();
            collect(this, includeInactive, result);
        }

        static void collect<T>(GameObject g, bool includeInactive, List<T> result) {
            if (!includeInactive && !g.activeInHierarchy) return;
            result.AddRange(g.comps.OfType<T>());
            foreach (var c in g.tr.children) collect(c.gameObject, includeInactive, result);
        }
    }

    public class Component : Object {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) =>
            go.GetComponentsInChildren(includeInactive, result);
    }

    public class Transform : Component {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 _position, _scale = Vector3.one, _euler;

        public Vector3 localPosition { get => _position; set => _position = value; }
        public Vector3 localScale { get => _scale; set => _scale = value; }
        public Vector3 localEulerAngles { get => _euler; set => _euler = value; }
        public Quaternion localRotation { get => Quaternion.Euler(_euler); set => _euler = value.eulerAngles; }

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root object keeps its place here, unlike Unity, where SetAsFirstSibling on a root
        /// moves it to the top of its scene's root objects.
        /// </summary>
        public void SetAsFirstSibling() {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(0, this);
        }

        public Vector3 lossyScale => parentT == null ? _scale : Vector3.Scale(parentT.lossyScale, _scale);

        public Quaternion rotation {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles {
            get => parentT == null ? _euler : rotation.eulerAngles;
            set {
                if (parentT == null) _euler = value;
                else rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 position {
            get => parentT == null ? _position : parentT.TransformPoint(_position);
            set => _position = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p) =>
            div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        static Vector3 div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// No OnBeforeTransformParentChanged or OnTransformParentChanged message is sent to the
        /// moved objects, unlike Unity, which sends both when the parent changes.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                _scale = p == null ? scale : div(scale, p.lossyScale);
                rotation = rot;
            }
            EngineLoop.refresh(gameObject);
        }
    }

    // Anchors are not modelled: the rect is sizeDelta around the pivot.
    public sealed class RectTransform : Transform {
        [SerializeField] Vector2 _size, _pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-_pivot.x * _size.x, -_pivot.y * _size.y, _size.x, _size.y);

        public Vector2 sizeDelta {
            get => _size;
            set {
                _size = value;
                foreach (var c in gameObject.comps.ToArray())
                    if (c is MonoBehaviour b && b.awoken && b.gameObject.activeInHierarchy)
                        EngineLoop.call(b, "OnRectTransformDimensionsChange");
            }
        }
    }

    // Screen space overlay canvases only: there world units are screen pixels and no camera is needed.
    public static class RectTransformUtility {
        public static bool ScreenPointToLocalPointInRectangle(
            RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint
        ) {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class Behaviour : Component {
        [SerializeField] bool _enabled = true;

        public bool enabled {
            get => _enabled;
            set {
                _enabled = value;
                (this as MonoBehaviour)?.sync();
            }
        }

        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, live;

        internal void sync() => sync(go.activeInHierarchy && !go.isAsset);

        // Awake on the first activation, OnEnable on each change to active-and-enabled.
        internal void sync(bool active) {
            // Losing active-and-enabled only clears live, so this stub never calls OnDisable;
            // Unity calls OnDisable when a live behaviour is disabled, deactivated or destroyed.
            if (!active || destroyed) {
                live = false;
                return;
            }
            if (!awoken) {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                EngineLoop.call(this, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabled && !live) {
                live = true;
                EngineLoop.call(this, "OnEnable");
            }
            else if (!enabled) live = false;
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
        /// and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) =>
            (ScriptableObject) Activator.CreateInstance(type, true);
    }

    // Stand-in only: what the Unity player loop does. The host and tests drive it.
    public static class EngineLoop {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(int frame, AsyncOperation op, Action work)> pending =
            new List<(int, AsyncOperation, Action)>();
        internal const BindingFlags members =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> roots => all.Where(g => g.transform.parent == null && !g.asset).ToList();

        public static void markAsset(GameObject go) => go.asset = true;

        public static void run(float seconds) {
            var end = Time.now + seconds;
            while (Time.now < end - 1e-6) step(1 / 30f);
        }

        public static void step(float dt) {
            Time.advance(dt);
            var due = pending.Where(p => p.frame < Time.frameCount).OrderByDescending(p => p.op.priority).ToList();
            foreach (var p in due) {
                pending.Remove(p);
                try {
                    p.work();
                    p.op.finish();
                }
                catch (Exception e) { Debug.LogException(e); }
            }
            var live = behaviours.Where(b => !b.go.isAsset).ToList();
            foreach (var b in live)
                if (!b.started && b && b.isActiveAndEnabled) {
                    b.started = true;
                    call(b, "Start");
                }
            // Each step calls FixedUpdate exactly once with the step's dt and never calls
            // LateUpdate; Unity runs FixedUpdate on its fixed timestep, zero or more times a
            // frame, and calls LateUpdate after Update.
            foreach (var name in new[] { "FixedUpdate", "Update" })
                foreach (var b in live)
                    if (b.started && b && b.isActiveAndEnabled) call(b, name);
            DOTween.update(dt);
            while (toDestroy.Count > 0) {
                var batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in batch) destroyNow(o);
            }
        }

        public static void reset() {
            foreach (var g in all.Where(g => g.transform.parent == null).ToList()) destroyNow(g);
            all.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            pending.Clear();
            Resources.assets.Clear();
            SceneManager.reset();
            DOTween.tweens.Clear();
            Time.reset();
        }

        internal static void queue(AsyncOperation op, Action work) => pending.Add((Time.frameCount, op, work));

        internal static void call(object o, string name) {
            var type = o.GetType();
            if (!methods.TryGetValue((type, name), out var m)) {
                for (var t = type; m == null && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethod(name, members, Type.EmptyTypes);
                methods[(type, name)] = m;
            }
            try { m?.Invoke(o, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void refresh(GameObject g) =>
            refresh(g, g.transform.parent == null || g.transform.parent.gameObject.activeInHierarchy, g.isAsset);

        static void refresh(GameObject g, bool parentActive, bool asset) {
            var active = parentActive && g.active && !asset && !g.destroyed;
            foreach (var c in g.comps.ToArray()) (c as MonoBehaviour)?.sync(active);
            foreach (var ch in g.transform.children.ToArray()) refresh(ch.gameObject, active, asset);
        }

        static void subtree(GameObject g, List<GameObject> into) {
            into.Add(g);
            foreach (var c in g.transform.children) subtree(c.gameObject, into);
        }

        internal static void destroyNow(Object o) {
            if (!o) return;
            if (o is GameObject g) {
                var gos = new List<GameObject>();
                subtree(g, gos);
                foreach (var x in gos)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour b && b.awoken) call(b, "OnDestroy");
                g.transform.parentT?.children.Remove(g.transform);
                foreach (var x in gos) {
                    foreach (var c in x.comps) c.destroyed = true;
                    x.destroyed = true;
                }
                all.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c) {
                // Destroying a Transform is silently ignored here, unlike Unity, which logs an
                // error and tells the caller to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is MonoBehaviour b && b.awoken) call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else o.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }
    }

    // Object.Instantiate: a deep copy whose inner references point into the copy.
    static class Cloner {
        internal static Object clone(Object original, Transform parent, bool worldPositionStays) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) {
                var copy = (Object) Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                copyFields(original, copy, map, false);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = shell(go, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c) copyFields(c, kv.Value, map, false);
            root.name = go.name + "(Clone)";
            var t = root.transform;
            if (parent == null || worldPositionStays) {
                t.localPosition = go.transform.position;
                t.localScale = go.transform.lossyScale;
                t.localEulerAngles = go.transform.eulerAngles;
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            EngineLoop.refresh(root);
            return (Object) map[original];
        }

        // New objects and components (parameterless constructors), no lifecycle yet.
        static GameObject shell(GameObject g, Dictionary<object, object> map) {
            var n = new GameObject(g.name, false) { active = g.active, layer = g.layer };
            map[g] = n;
            foreach (var c in g.comps) {
                var copy = (Component) Activator.CreateInstance(c.GetType(), true);
                n.attach(copy);
                map[c] = copy;
            }
            foreach (var ch in g.transform.children) {
                var nt = shell(ch.gameObject, map).transform;
                nt.parentT = n.transform;
                n.transform.children.Add(nt);
            }
            return n;
        }

        static void copyFields(object src, object dst, Dictionary<object, object> map, bool all) {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(EngineLoop.members)) {
                    var serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (serialized && copy(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
                    else if (all) f.SetValue(dst, f.GetValue(src));
                }
        }

        static bool copy(object v, Dictionary<object, object> map, out object result) {
            result = v;
            if (v == null || v is string) return true;
            var t = v.GetType();
            if (v is Object o) {
                if (map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            if (t.IsPrimitive || t.IsEnum) return true;
            if (v is Array a) {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) {
                    if (!copy(a.GetValue(i), map, out var e)) return false;
                    n.SetValue(e, i);
                }
                result = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var n = (IList) Activator.CreateInstance(t);
                foreach (var x in (IList) v) {
                    if (!copy(x, map, out var e)) return false;
                    n.Add(e);
                }
                result = n;
                return true;
            }
            var serializable = t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate);
            if (!serializable || t.Assembly == typeof(object).Assembly) return false;
            // [Serializable] plain class or struct: made like Unity does, then copied field by field.
            var plain = !t.IsValueType && t.GetConstructor(EngineLoop.members, Type.EmptyTypes) != null;
            result = plain ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            copyFields(v, result, map, !plain);
            return true;
        }
    }
}
