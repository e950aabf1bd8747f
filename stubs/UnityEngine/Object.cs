// Stand-in for the Unity engine: UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object and its component classes over an in-memory hierarchy in which
    /// each GameObject keeps a component list with its Transform first, and lifecycle, scene
    /// membership, invokes and messages go through Host. Instantiate is carried out by Clone, which
    /// first rebuilds the hierarchy while mapping every original object to its copy, then copies
    /// the serializable fields of each pair and points references into the copied tree at the
    /// copies.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get => this is Component c ? c.gameObject.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // List.Remove would match any destroyed object (they all equal null): the engine's own lists go by reference.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(e => ReferenceEquals(e, item));
            if (i >= 0) list.RemoveAt(i);
        }

        public static T Instantiate<T>(T original) where T : Object => Clone.Make(original, null, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Clone.Make(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone.Make(original, null, true, position, rotation);

        // Carried out at the end of the frame (or once the delay has passed), as Unity does.
        public static void Destroy(Object obj, float t = 0f) { if (obj) Host.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            // Given an object below the root, this stub marks its root as kept, whereas Unity
            // warns that DontDestroyOnLoad only works on root objects and keeps nothing.
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        /// <summary>
        /// Only components are searched, so with GameObject as T this stub gives null (and
        /// FindObjectsOfType an empty array), whereas Unity returns active GameObjects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in Host.ActiveObjects())
                foreach (var c in g.components) if (c is T t) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var g in Host.ActiveObjects())
                foreach (var c in g.components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeInHier = true, keep, active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            objName = name;
            components0(typeof(Transform));
            Host.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }
        // A clone's raw object: not yet placed in the scene, nothing run.
        internal GameObject(Type transformType, string name) { objName = name; activeInHier = false; components0(transformType); }

        void components0(Type t)
        {
            var tr = (Transform)Activator.CreateInstance(t, true);
            tr.gameObject = this;
            transform = tr;
            components.Add(tr);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => activeInHier;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == transform.GetType()) return transform;
                var old = transform;
                components0(type);
                components.RemoveAt(components.Count - 1);
                components[0] = transform;
                transform.TakeOver(old);
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, false);
            return l.ToArray();
        }
        static bool Collect<T>(GameObject g, bool inactive, List<T> l, bool first)
        {
            if (!inactive && !g.activeInHier) return false;
            foreach (var c in g.components) if (c is T t) { l.Add(t); if (first) return true; }
            foreach (var ch in g.transform.children) if (Collect(ch.gameObject, inactive, l, first)) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._parent)
                if (t.gameObject.activeInHier) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        // Sent to every MonoBehaviour of an active object, private methods included.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHier) return;
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var m = Host.Method(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (Exception e) { Host.LogException(e); }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Host.FindActive(name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool on_, awoken, started, startQueued, isEnabled = true;
        internal Host.Msgs msgs;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || Host.building) return;
                if (value && gameObject.activeInHier && !on_) Host.Enable(this);
                else if (!value && on_) Host.Disable(this);
            }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHier;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }

        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { b = this, name = methodName, at = Time.t + time });
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.b == this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.b == this && i.name == methodName);
    }

    // Instantiate: the hierarchy is copied with every component; fields are copied as Unity serializes them
    // (public and [SerializeField] fields; a UnityEvent with its listeners), and references into the copied
    // hierarchy point at the copies.
    static class Clone
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static T Make<T>(T original, Transform parent, bool world, Vector3? pos, Quaternion rot) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An original that is neither a GameObject nor a Component, such as a
                // ScriptableObject, is copied shallowly here, so its lists, arrays and other
                // reference fields stay shared with the copy, whereas Unity copies its serialized
                // data.
                var copy = (Object)memberwise.Invoke(original, null);
                copy.destroyed = false;
                copy.objName = original.objName + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            GameObject root = Tree(src, map, pairs);
            foreach (var c in pairs) CopyFields(c, map[c], map);
            root.objName = src.objName + "(Clone)";
            Transform rt = root.transform, ot = src.transform;
            rt.Attach(parent);
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot; }
            else if (parent == null || world) { rt.position = ot.position; rt.rotation = ot.rotation; }
            Host.Spawned(root);
            return (T)map[original];
        }

        static GameObject Tree(GameObject g, Dictionary<object, object> map, List<Component> pairs)
        {
            var n = new GameObject(g.transform.GetType(), g.objName) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = n;
            Transform ot = g.transform, nt = n.transform;
            map[ot] = nt;
            pairs.Add(ot);
            nt.lp = ot.lp; nt.lr = ot.lr; nt.ls = ot.ls;
            foreach (var c in g.components)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.gameObject = n;
                n.components.Add(k);
                if (c is Behaviour b) ((Behaviour)k).isEnabled = b.isEnabled;
                map[c] = k;
                pairs.Add(c);
            }
            foreach (var ch in ot.children)
            {
                var cc = Tree(ch.gameObject, map, pairs).transform;
                cc._parent = nt;
                nt.children.Add(cc);
            }
            return n;
        }

        // The engine's own plain classes (UnityEvent with its listeners, EventTrigger.Entry, Gradient) are copied
        // whole, as Unity copies their serialized state and persistent listeners.
        static bool Whole(Type t) => t.Assembly == typeof(Object).Assembly && !typeof(Component).IsAssignableFrom(t);

        static FieldInfo[] Fields(Type t)
        {
            if (fields.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour)
                 && k != typeof(MonoBehaviour) && k != typeof(Transform); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Whole(k) || !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
            return fields[t] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
                if (Copy(f.GetValue(from), Whole(f.DeclaringType), map, out var v)) f.SetValue(to, v);
        }

        // lenient: a field of such an engine class (kept by reference when it cannot be copied); any other field
        // that Unity would not serialize (a delegate, a dictionary, a plain class without [Serializable]) is skipped.
        static bool Copy(object v, bool lenient, Dictionary<object, object> map, out object r)
        {
            r = v;
            if (v == null || v is string) return true;
            Type t = v.GetType();
            if (t.IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (map.TryGetValue(v, out var done)) { r = done; return true; }
            // Delegates held by the engine's own classes are copied here and retargeted at the
            // copies, whereas Unity's clone of a UnityEvent carries only its persistent listeners
            // and drops those added with AddListener.
            if (v is Delegate d) { if (lenient) r = Remap(d, map); return lenient; }
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                map[v] = n;
                for (int i = 0; i < n.Length; i++) if (Copy(a.GetValue(i), lenient, map, out var e)) n.SetValue(e, i);
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var x in (IList)v) n.Add(Copy(x, lenient, map, out var e) ? e : null);
                r = n;
                return true;
            }
            bool bcl = t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");
            if (!bcl && !(v is YieldInstruction) && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                r = n;
                return true;
            }
            return lenient;
        }

        // A listener on a copied object (or a lambda that captured one) is moved to the copy.
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate res = null;
            foreach (var p in d.GetInvocationList())
            {
                object t = p.Target, nt = Retarget(t, map);
                res = Delegate.Combine(res, ReferenceEquals(t, nt) ? p : Delegate.CreateDelegate(p.GetType(), nt, p.Method));
            }
            return res;
        }

        static object Retarget(object t, Dictionary<object, object> map)
        {
            if (t is Object o) return map.TryGetValue(o, out var m) ? m : t;
            if (t == null || !t.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return t;
            if (map.TryGetValue(t, out var done)) return done;
            object n = null;
            foreach (var f in t.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object v = f.GetValue(t), nv = Retarget(v, map);
                if (ReferenceEquals(v, nv)) continue;
                n = n ?? memberwise.Invoke(t, null);
                f.SetValue(n, nv);
            }
            return map[t] = n ?? t;
        }
    }
}
