// Stand-in for the Unity engine: the host's own driver (not a Unity API): frames, lifecycle messages, coroutines, scenes and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wakeTime;
    }

    public static class Engine
    {
        public const float DeltaTime = 1f / 60f;
        public static float time;
        public static int frame;
        public static bool quit;

        static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> nextFrame = new List<Action>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static List<Component> pendingAwake;
        static int currentScene;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Live game objects, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        /// <summary>A fresh world: no objects, scenes, coroutines or pending work; time 0; prefs empty and kept in memory.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); nextFrame.Clear(); scenes.Clear(); keys.Clear();
            pendingAwake = null;
            time = 0; frame = 0; currentScene = 0; quit = false;
            SceneManager.ClearListeners();
            PlayerPrefs.path = null;
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static void NextFrame(Action action) { nextFrame.Add(action); }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / DeltaTime);
            for (int i = 0; i < frames && !quit; i++) Step();
        }

        /// <summary>One frame: queued work, Starts, Updates, then coroutines.</summary>
        public static void Step()
        {
            frame++;
            time += DeltaTime;
            List<Action> work = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in work) a();

            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && Live(b) && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && b.started && Live(b)) Send(b, "Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (coroutines.Contains(co) && co.frame < frame && time + 1e-4f >= co.wakeTime) Advance(co);
            keys.Clear();
        }

        static bool Live(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        // ---- lifecycle messages, called by reflection like the engine does ----
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static object Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                    m = t.GetMethod(message, All | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        internal static void Register(GameObject go)
        {
            go.scene = currentScene;
            objects.Add(go);
        }

        /// <summary>Awake (once, even when disabled) and OnEnable for components that are now active in the hierarchy.</summary>
        internal static void Activate(GameObject go, List<Component> list)
        {
            if (pendingAwake != null) { pendingAwake.AddRange(list); return; }
            foreach (Component c in list)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject child in go.transform.Subtree())
                if (child == go || child.activeSelf) list.AddRange(child.components);
            if (nowActive) { Activate(go, list); return; }
            foreach (Component c in list)
            {
                if (c is Behaviour b && b.awoken && b.enabled) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy) return null;
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.owner.destroyed || !co.routine.MoveNext()) { coroutines.Remove(co); return; }
            co.frame = frame;
            co.wakeTime = co.routine.Current is WaitForSeconds w ? time + w.seconds
                        : co.routine.Current is WaitForSecondsRealtime r ? time + r.seconds : 0f;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(co => co.owner == (object)owner); }

        // ---- scenes ----
        internal static void LoadScene(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in AllObjects)
                    if (go.transform.parent == null && !go.dontDestroy) Destroy(go);
            currentScene = index;
            pendingAwake = new List<Component>();
            try { scenes[index](); }
            finally
            {
                List<Component> built = pendingAwake.Distinct().ToList();
                pendingAwake = null;
                Activate(null, built);
            }
            SceneManager.RaiseLoaded(new Scene { buildIndex = index }, mode);
        }

        internal static void UnloadScene(int index)
        {
            foreach (GameObject go in AllObjects)
                if (go.scene == index && go.transform.parent == null && !go.dontDestroy) Destroy(go);
        }

        internal static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is Component comp && !(o is Transform))
            {
                if (comp is Behaviour b && b.awoken && b.enabled && comp.gameObject.activeInHierarchy) Send(comp, "OnDisable");
                if (comp is MonoBehaviour mb) StopCoroutines(mb);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                components.Remove(comp);
                return;
            }
            GameObject go = RootOf(o);
            if (go.activeInHierarchy) ActiveChanged(go, false);
            go.transform.SetParent(null);
            foreach (GameObject child in go.transform.Subtree().ToList())
            {
                child.destroyed = true;
                foreach (Component c in child.components) { c.destroyed = true; components.Remove(c); }
                objects.Remove(child);
            }
        }

        internal static GameObject RootOf(Object o) { return o is Component c ? c.gameObject : (GameObject)o; }

        // ---- copies ----
        internal static T Copy<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = RootOf(original);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = source.transform.Subtree().ToList();
            foreach (GameObject g in sources)
            {
                GameObject copy = new GameObject(g.name, false) { tag = g.tag, active = g.active };
                map[g] = copy;
                foreach (Component c in g.components)
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType());
                    map[c] = cc;
                    copy.Attach(cc);
                }
            }
            foreach (GameObject g in sources)
                foreach (Component c in g.components) CopyFields(c, map[c], map);
            foreach (GameObject g in sources)
                if (g != source) ((GameObject)map[g]).transform.SetParent((Transform)map[g.transform.parent]);

            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent);
            if (position.HasValue) root.transform.position = position.Value;
            List<Component> all = new List<Component>();
            foreach (GameObject g in sources) all.AddRange(((GameObject)map[g]).components);
            Activate(root, all);
            return (T)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (!engineType && !f.IsPublic && t.Assembly != typeof(Engine).Assembly) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object || v is Delegate) return map.TryGetValue(v, out object m) ? m : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList c = (IList)Activator.CreateInstance(t);
                foreach (object o in list) c.Add(CopyValue(o, map));
                return c;
            }
            if (v is UnityEventBase e) return e.CopyWith(map);
            if (t.IsSerializable && !(v is AnimationCurve))
            {
                object c = Activator.CreateInstance(t);
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }

        /// <summary>Points a listener at the copy when its target, or a value its closure captured, was copied.</summary>
        internal static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            object target = d.Target;
            if (target == null) return d;
            object copy = RemapTarget(target, map);
            return copy == target ? d : Delegate.CreateDelegate(d.GetType(), copy, d.Method);
        }

        static object RemapTarget(object target, Dictionary<object, object> map)
        {
            if (target is Object) return map.TryGetValue(target, out object m) ? m : target;
            if (!target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) return target;
            object clone = typeof(object).GetMethod("MemberwiseClone", All).Invoke(target, null);
            bool changed = false;
            foreach (FieldInfo f in target.GetType().GetFields(All))
            {
                object v = f.GetValue(target);
                if (v == null || v.GetType().IsValueType || v is string) continue;
                object nv = RemapTarget(v, map);
                if (nv != v) { f.SetValue(clone, nv); changed = true; }
            }
            return changed ? clone : target;
        }

        // ---- serialized-field defaults, as after a scene load ----
        internal static void ApplyDefaults(object o, int depth = 0)
        {
            if (depth > 4) return;
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t == typeof(AnimationCurve)) f.SetValue(o, new AnimationCurve());
                else if (typeof(UnityEventBase).IsAssignableFrom(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                         && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object v = Activator.CreateInstance(t);
                    ApplyDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }
    }
}
