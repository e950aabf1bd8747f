// Stand-in for the Unity engine: the host program that owns the frame loop, the scenes, the
// device and the typed commands of shared/design.md. The other stand-ins use the three calls below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly List<Action> later = new List<Action>();
        static readonly List<Action> resets = new List<Action>();

        /// <summary>Runs the action at the start of the next frame, as a network answer would arrive.</summary>
        public static void Later(Action action) { lock (later) later.Add(action); }

        /// <summary>Registers state that Host.Reset() clears (a stand-in's static state).</summary>
        public static void OnReset(Action reset) { resets.Add(reset); }

        /// <summary>Writes one line to the host's output (standard output unless a run sets Output).</summary>
        public static void Print(string line) { Output.WriteLine(line); }

        public static System.IO.TextWriter Output = Console.Out;

        // ---- Device settings (set from the environment at start; Reset puts them back) ----
        public static bool InternetReachable;
        public static List<string> InstalledPackages;
        public static string PlayerPrefsPath;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static string SceneName { get; private set; }
        public static bool HasQuit { get; private set; }

        static Host() { ResetDevice(); }

        static void ResetDevice()
        {
            InternetReachable = true;
            InstalledPackages = (Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "").Split(',')
                .Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS");
            OpenedUrls.Clear();
        }

        // ---- Scenes and layers ----
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> layers = new List<string>();
        static readonly string[] builtinLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterLayer(string name) { if (LayerOf(name) < 0) layers.Add(name); }
        internal static int LayerOf(string name)
        {
            int i = Array.IndexOf(builtinLayers, name);
            if (i >= 0 && name != "") return i;
            i = layers.IndexOf(name);
            return i < 0 ? -1 : 8 + i;
        }

        // ---- The objects and what is due ----
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        static readonly List<Component> pending = new List<Component>();
        static readonly List<Behaviour> all = new List<Behaviour>(), updaters = new List<Behaviour>(),
            fixers = new List<Behaviour>(), lates = new List<Behaviour>(), starts = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();
        static bool purge;

        internal sealed class Invocation { internal MonoBehaviour b; internal string name; internal double at; }

        // Replaces the current scene at once (DontDestroyOnLoad objects stay). While build() runs nothing is
        // called; then Awake+OnEnable run component by component in creation order (active objects only),
        // and Start is due for each before its first Update.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Print("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in roots.ToArray()) if (!g.keep) DestroyNow(g);
            SceneName = name;
            building = true;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building = false; }
            var list = pending.ToArray();
            pending.Clear();
            foreach (var c in list) if (c is Behaviour b && !b.destroyed && b.gameObject.activeInHier) Activate(b);
        }

        // One frame of 1/targetFrameRate s (1/60 while unset): Later actions, scene loads, Start, FixedUpdate
        // steps (each followed by the destroys due), Update, coroutines and Invoke, LateUpdate, WaitForEndOfFrame,
        // then Destroy.
        public static void Frame()
        {
            double step = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.udt = (float)step;
            Time.ut += step;
            Time.dt = (float)step * Time.timeScale;
            Time.t += Time.dt;
            Time.frameCount++;
            Input.down.UnionWith(Input.pending);
            Input.pending.Clear();

            Action[] acts;
            lock (later) { acts = later.ToArray(); later.Clear(); }
            foreach (var a in acts) { try { a(); } catch (Exception e) { LogException(e); } }

            for (int i = 0; i < loads.Count; i++)
            {
                var op = loads[i];
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    loads.RemoveAt(i--);
                    LoadScene(op.scene);
                    op.progress = 1;
                    op.isDone = true;
                }
            }

            int n = starts.Count;
            for (int i = 0; i < n; i++)
            {
                var b = starts[i];
                b.startQueued = false;
                if (b.destroyed || b.started || !b.on_) continue;
                b.started = true;
                if (b.msgs.Start == null) continue;
                try { if (b.msgs.Start(b) is IEnumerator r && b is MonoBehaviour mb) mb.StartCoroutine(r); }
                catch (Exception e) { LogException(e); }
            }
            starts.RemoveRange(0, Math.Min(n, starts.Count));

            while (Time.ft + Time.fixedDeltaTime <= Time.t + 1e-9)
            {
                Time.ft += Time.fixedDeltaTime;
                Time.inFixed = true;
                Each(fixers, m => m.FixedUpdate);
                Time.inFixed = false;
                DestroyDue(Time.ft);   // as Unity's delayed calls after each fixed step: the next step finds them gone
            }
            Each(updaters, m => m.Update);
            Coroutines.Run(false);
            RunInvokes();
            Each(lates, m => m.LateUpdate);
            Coroutines.Run(true);

            DestroyDue(Time.t);
            // Destroyed objects leave the engine's lists here, once (the loops over those lists skip them meanwhile).
            if (purge)
            {
                purge = false;
                foreach (var l in new[] { all, updaters, fixers, lates, starts }) l.RemoveAll(b => b.destroyed);
                Collider.all.RemoveAll(c => c.destroyed);
                Camera.all.RemoveAll(c => c.destroyed);
            }
            Input.down.Clear();
        }

        static void DestroyDue(double now)
        {
            for (int i = 0; i < delayed.Count; i++)
                if (delayed[i].Value <= now + 1e-6) { doomed.Add(delayed[i].Key); delayed.RemoveAt(i--); }
            for (int i = 0; i < doomed.Count; i++) DestroyNow(doomed[i]);
            doomed.Clear();
        }

        // Frames for that long of real time.
        public static void Wait(float seconds)
        {
            double end = Time.ut + seconds - 1e-6;
            while (Time.ut < end && !HasQuit) Frame();
        }

        static void Each(List<Behaviour> list, Func<Msgs, Action<Behaviour>> pick)
        {
            for (int i = 0, n = list.Count; i < n; i++)
            {
                var b = list[i];
                if (!b.started || !b.on_ || b.destroyed) continue;
                try { pick(b.msgs)(b); }
                catch (Exception e) { LogException(e); }
            }
        }

        // Most frames have no Invoke pending: the check comes first, since the method below allocates its
        // lambdas' closure on entry.
        static void RunInvokes()
        {
            if (invokes.Count > 0) RunInvokes(Time.t + 1e-6);
        }

        static void RunInvokes(double now)
        {
            var due = invokes.FindAll(v => v.at <= now);
            if (due.Count == 0) return;
            invokes.RemoveAll(v => v.at <= now || v.b.destroyed);
            foreach (var v in due)
            {
                if (v.b.destroyed) continue;
                var m = Method(v.b.GetType(), v.name, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + v.b.GetType().Name + "." + v.name + " couldn't be called."); continue; }
                try { m.Invoke(v.b, null); }
                catch (Exception e) { LogException(e); }
            }
        }

        // Tests: destroys every object and clears time, input, screen, PlayerPrefs (memory), device settings
        // and every stand-in's static state (OnReset). Registered scenes and layers stay.
        public static void Reset()
        {
            building = false;
            foreach (var g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); pending.Clear(); all.Clear(); updaters.Clear(); fixers.Clear(); lates.Clear(); starts.Clear();
            invokes.Clear(); loads.Clear(); doomed.Clear(); delayed.Clear(); Coroutines.all.Clear();
            lock (later) later.Clear();
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset();
            ResetDevice();
            PlayerPrefs.Forget();
            SceneName = null;
            HasQuit = false;
            foreach (var r in resets.ToArray()) r();
        }

        // OnApplicationQuit to every behaviour of an active object, then PlayerPrefs are saved.
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            foreach (var b in Live()) Call(b.msgs.OnApplicationQuit, b);
            PlayerPrefs.Save();
        }

        static void Pause(bool paused)
        {
            foreach (var b in Live()) Call2(b.msgs.OnApplicationPause, b, paused);
            foreach (var b in Live()) Call2(b.msgs.OnApplicationFocus, b, !paused);
        }

        static Behaviour[] Live() => all.Where(b => !b.destroyed && b.gameObject.activeInHier).ToArray();

        // ---- Lifecycle ----
        internal sealed class Msgs
        {
            public Action<Behaviour> Awake, OnEnable, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public Func<Behaviour, object> Start;
            public Action<Behaviour, bool> OnApplicationPause, OnApplicationFocus;
        }
        static readonly Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The message methods of a type, found by name (private ones and base classes' included) and compiled once.
        static Msgs MsgsOf(Type t)
        {
            if (msgs.TryGetValue(t, out var m)) return m;
            m = new Msgs();
            foreach (var f in typeof(Msgs).GetFields())
            {
                bool flag = f.FieldType == typeof(Action<Behaviour, bool>);
                var mi = Method(t, f.Name, flag ? 1 : 0);
                if (mi == null || flag && mi.GetParameters()[0].ParameterType != typeof(bool)) continue;
                var b = Expression.Parameter(typeof(Behaviour));
                var ps = flag ? new[] { b, Expression.Parameter(typeof(bool)) } : new[] { b };
                Expression call = Expression.Call(Expression.Convert(b, mi.DeclaringType), mi, ps.Skip(1));
                if (f.FieldType == typeof(Func<Behaviour, object>))
                    call = mi.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : (Expression)Expression.Convert(call, typeof(object));
                f.SetValue(m, Expression.Lambda(f.FieldType, call, ps).Compile());
            }
            return msgs[t] = m;
        }

        // A method by name on the type or its bases, any visibility; args -1 for none or one parameter.
        internal static MethodInfo Method(Type t, string name, int args = -1)
        {
            var key = (t, name, args);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var k = t; found == null && k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour); k = k.BaseType)
                found = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition &&
                        (args < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == args));
            return methods[key] = found;
        }

        static void Call(Action<Behaviour> a, Behaviour b)
        {
            if (a == null) return;
            try { a(b); } catch (Exception e) { LogException(e); }
        }
        static void Call2(Action<Behaviour, bool> a, Behaviour b, bool v)
        {
            if (a == null) return;
            try { a(b, v); } catch (Exception e) { LogException(e); }
        }

        // Like Unity's console: the exception's type and message and the first line of its stack.
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Print(e.GetType().Name + ": " + e.Message);
            string st = e.StackTrace;
            if (!string.IsNullOrEmpty(st)) Print("  " + st.Split('\n')[0].Trim());
        }

        // AddComponent: on an active object Awake and OnEnable run at once (held back while a scene is built).
        internal static void Added(Component c)
        {
            if (building) pending.Add(c);
            else if (c is Behaviour b && c.gameObject.activeInHier) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                var m = b.msgs = MsgsOf(b.GetType());
                all.Add(b);
                if (m.Update != null) updaters.Add(b);
                if (m.FixedUpdate != null) fixers.Add(b);
                if (m.LateUpdate != null) lates.Add(b);
                Call(m.Awake, b);
                if (b.destroyed || !b.gameObject.activeInHier) return;
            }
            if (b.isEnabled && !b.on_) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.on_ = true;
            Call(b.msgs.OnEnable, b);
            if (!b.started && !b.startQueued) { b.startQueued = true; starts.Add(b); }
        }

        internal static void Disable(Behaviour b)
        {
            b.on_ = false;
            Call(b.msgs.OnDisable, b);
        }

        static void Deactivate(Behaviour b)
        {
            if (b.on_) Disable(b);
            if (b is MonoBehaviour mb) Coroutines.Stop(mb);
        }

        // After SetActive or SetParent: activeInHierarchy down the tree, then Awake/OnEnable or OnDisable
        // for each object whose state changed, parents first.
        internal static void Refresh(GameObject g)
        {
            var changed = new List<GameObject>();
            var p = g.transform._parent;
            SetTree(g, p == null || p.gameObject.activeInHier, changed);
            if (building) return;
            foreach (var x in changed)
                foreach (var c in x.components.ToArray())
                    if (c is Behaviour b && !b.destroyed)
                    {
                        if (x.activeInHier) Activate(b); else Deactivate(b);
                    }
        }

        static void SetTree(GameObject g, bool parentActive, List<GameObject> changed)
        {
            bool now = parentActive && g.active;
            if (now == g.activeInHier) return;
            g.activeInHier = now;
            changed.Add(g);
            foreach (var c in g.transform.children) SetTree(c.gameObject, now, changed);
        }

        // A new copy from Instantiate, already placed.
        internal static void Spawned(GameObject root)
        {
            if (building) AddPending(root);
            Refresh(root);
        }
        static void AddPending(GameObject g)
        {
            pending.AddRange(g.components);
            foreach (var c in g.transform.children) AddPending(c.gameObject);
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (t > 0) delayed.Add(new KeyValuePair<Object, double>(o, Time.t + t));
            else doomed.Add(o);
        }

        // OnDisable for whatever was enabled, then OnDestroy for whatever had woken; the object is then null.
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            purge = true;
            if (o is GameObject g)
            {
                var list = new List<GameObject>();
                Subtree(g, list);
                foreach (var x in list) foreach (var c in x.components.ToArray()) if (c is Behaviour b) Deactivate(b);
                foreach (var x in list)
                {
                    foreach (var c in x.components.ToArray()) Kill(c);
                    x.activeInHier = false;
                    x.destroyed = true;
                }
                var p = g.transform._parent;
                if (p != null) Object.RemoveRef(p.children, g.transform); else Object.RemoveRef(roots, g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b) Deactivate(b);
                Kill(c);
                Object.RemoveRef(c.gameObject.components, c);
            }
            else o.destroyed = true;
        }

        static void Subtree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var c in g.transform.children) Subtree(c.gameObject, list);
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b && b.awoken) Call(b.msgs.OnDestroy, b);
            c.destroyed = true;
        }

        // ---- Finding objects ----
        // Active objects depth-first in hierarchy order, roots in creation order.
        internal static List<GameObject> ActiveObjects()
        {
            var l = new List<GameObject>();
            foreach (var r in roots) AddActive(r, l);
            return l;
        }
        static void AddActive(GameObject g, List<GameObject> l)
        {
            if (!g.activeInHier) return;
            l.Add(g);
            foreach (var c in g.transform.children) AddActive(c.gameObject, l);
        }

        // An object's name, or a path of names ("Canvas/MainMenu/PlayButton"; "/Canvas/…" from a root only).
        internal static GameObject FindActive(string path)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.TrimStart('/').Split('/');
            foreach (var g in rootOnly ? roots.Where(r => r.activeInHier).ToList() : ActiveObjects())
            {
                if (g.objName != parts[0]) continue;
                var t = Transform.Walk(g.transform, parts, 1, false);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }
}
