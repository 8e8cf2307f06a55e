// Stand-in for Unity's player loop, coroutines and Instantiate; EngineHost is how the host drives frames (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frame;
        internal static int loadingAsset;
        private static int deferAwake;
        private static bool reporting;
        private static string pendingScene;
        private static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Live scene objects in creation order (prefab assets are not in the scene).
        /// </summary>
        public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>
        /// Builds the scene now, destroying the objects not kept by DontDestroyOnLoad first.
        /// </summary>
        public static void LoadScene(string name)
        {
            RequestScene(name);
            pendingScene = null;
            LoadSceneNow(name);
        }

        /// <summary>
        /// One frame: destroys asked for since the last frame, pending Starts, Update, LateUpdate,
        /// coroutines, 2D triggers, then destroys, requested screenshots and a pending scene load.
        /// </summary>
        public static void Step()
        {
            // Unlike Unity, coroutines resume after LateUpdate rather than between Update and
            // LateUpdate, 2D triggers fire after scripts instead of in a physics step before
            // Update, and FixedUpdate and OnGUI are never called.
            frame++;
            Input.BeginFrame();
            ProcessDestroys();
            RunStarts();
            Broadcast("Update");
            Broadcast("LateUpdate");
            RunCoroutines();
            Triggers.Step();
            ProcessDestroys();
            ScreenCapture.Flush();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        /// <summary>
        /// Forgets every object without calling game code and clears all engine state; PlayerPrefs
        /// are read again from the current persistentDataPath.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            frame = deferAwake = loadingAsset = 0;
            QuitRequested = false;
            Application.ClearHandlers();
            Input.Clear();
            Triggers.Clear();
            ScreenCapture.Clear();
            Resources.ClearCache();
            Random.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Runs a host-side call with the same exception reporting as engine callbacks.
        /// </summary>
        public static void RunGuarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>
        /// Prints the exception and raises Application.logMessageReceived (not again from inside a handler).
        /// </summary>
        internal static void Report(Exception e)
        {
            string condition = e.GetType().Name + ": " + e.Message;
            Console.WriteLine(condition + Environment.NewLine + e.StackTrace);
            if (reporting)
                return;
            reporting = true;
            try
            {
                Application.Raise(condition, e.StackTrace ?? string.Empty, LogType.Exception);
            }
            catch (Exception inner)
            {
                Console.WriteLine("Exception in logMessageReceived handler: " + inner.GetType().Name + ": " + inner.Message);
            }
            finally
            {
                reporting = false;
            }
        }

        internal static void RequestScene(string name)
        {
            if (!Scenes.Has(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded.");
            pendingScene = name;
        }

        private static void LoadSceneNow(string name)
        {
            ProcessDestroys();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.transform.mParent, null) && !go.keep)
                    DestroyNow(go);
            }
            ProcessDestroys();
            int first = objects.Count;
            deferAwake++;
            try
            {
                Scenes.Build(name);
            }
            finally
            {
                deferAwake--;
            }
            foreach (GameObject go in objects.Skip(first).Where(o => ReferenceEquals(o.transform.mParent, null)).ToArray())
                AwakeTree(go);
        }

        internal static void Register(GameObject go)
        {
            if (loadingAsset > 0)
                go.asset = true;
            else
                objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && deferAwake == 0 && !c.go.asset && c.go.activeInHierarchy)
                Awake(mb);
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            pendingStart.Add(mb);
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.asset || go.destroyed || deferAwake > 0)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
                    Awake(mb);
            }
            foreach (Transform t in go.transform.children.ToArray())
                AwakeTree(t.go);
        }

        /// <summary>
        /// Start runs once the component is enabled on an active object, before its first Update.
        /// </summary>
        private static void RunStarts()
        {
            List<MonoBehaviour> list = pendingStart;
            pendingStart = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list.Where(m => !m.destroyed))
            {
                if (!mb.enabled || !mb.go.activeInHierarchy)
                {
                    pendingStart.Add(mb);
                    continue;
                }
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                        Call(mb, message);
                }
            }
        }

        /// <summary>
        /// Calls a lifecycle method when the component's class declares it; exceptions are reported.
        /// </summary>
        internal static object Call(MonoBehaviour c, string message, object arg = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == (arg == null ? 0 : 1));
                }
                methods[(type, message)] = m;
            }
            try
            {
                return m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            GameObject go = obj is Component c ? c.go : obj as GameObject;
            if (Object.Alive(obj) && !pendingDestroy.Contains(obj) && !(go?.asset ?? false))
                pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>
        /// Calls OnDestroy on the awoken scripts, then marks the object (with its children) or the
        /// component destroyed.
        /// </summary>
        private static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently ignored, whereas Unity logs an error.
            if (o.destroyed || o is Transform)
                return;
            if (o is GameObject go)
            {
                GameObject[] tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToArray();
                // No OnDisable is sent before OnDestroy, unlike Unity, which disables scripts on
                // the way out.
                foreach (MonoBehaviour mb in tree.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()))
                {
                    if (mb.awoken && !mb.destroyed)
                        Call(mb, "OnDestroy");
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                go.transform.mParent?.children.Remove(go.transform);
                return;
            }
            if (o is MonoBehaviour m && m.awoken)
                Call(m, "OnDestroy");
            o.destroyed = true;
            (o as Component)?.go.components.Remove((Component)o);
        }

        internal static GameObject Find(string path)
        {
            bool absolute = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && !ReferenceEquals(t, null) && t.go.name == parts[i]; i--)
                    t = t.mParent;
                if (i < 0 && (!absolute || ReferenceEquals(t, null)))
                    return go;
            }
            return null;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in objects.Where(g => !g.destroyed && g.activeInHierarchy))
            {
                Object found = type.IsInstanceOfType(go) ? go : go.GetComponent(type);
                if (!ReferenceEquals(found, null))
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Clones the whole tree of a GameObject or component; references into the tree point at
        /// the clones, arrays, lists and the project's plain classes are copied, assets are shared.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position)
        {
            if (!Object.Alive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component oc ? oc.go : original as GameObject;
            if (src == null)
                return original.CloneAsset();
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(src, map, sources);
            root.name = src.name + "(Clone)";
            foreach (Component s in sources)
            {
                CopyFields(s, map[s], map);
                if (s is Behaviour b)
                    ((Behaviour)map[s]).enabled = b.enabled;
            }
            root.transform.SetParent(parent, false);
            if (parent == null)
                root.transform.localPosition = position ?? src.transform.position;
            else if (position.HasValue)
                root.transform.position = position.Value;
            AwakeTree(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject s, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject d = new GameObject(s.name) { tag = s.tag, active = s.active };
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localRotation = s.transform.localRotation;
            d.transform.localScale = s.transform.localScale;
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (Component c in s.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = d;
                d.components.Add(n);
                map[c] = n;
                sources.Add(c);
            }
            foreach (Transform child in s.transform.children)
            {
                Transform cd = CloneTree(child.go, map, sources).transform;
                cd.mParent = d.transform;
                d.transform.children.Add(cd);
            }
            return d;
        }

        private static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            Type type = s.GetType();
            if (!fields.TryGetValue(type, out FieldInfo[] list))
            {
                List<FieldInfo> found = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    found.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                fields[type] = list = found.ToArray();
            }
            // Copies every instance field, private and non-serialized ones included, unlike
            // Unity's Instantiate, which copies only serialized fields and leaves the rest at
            // their initial values.
            foreach (FieldInfo f in list)
                f.SetValue(d, CloneValue(f.GetValue(s), map));
        }

        private static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
                return v;
            if (map.TryGetValue(v, out object done))
                return done;
            Type t = v.GetType();
            bool own = t.Assembly == typeof(Object).Assembly;
            // Dictionaries and the project's classes without Serializable are copied too, where
            // Unity's serializer drops them.
            if (v is Object || !(v is Array || own || t.IsGenericType && (v is IList || v is IDictionary)))
                return v;
            object n = v is Array a ? Array.CreateInstance(t.GetElementType(), a.Length)
                : own ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t);
            map[v] = n;
            if (v is Array array)
            {
                for (int i = 0; i < array.Length; i++)
                    ((Array)n).SetValue(CloneValue(array.GetValue(i), map), i);
            }
            else if (v is IList list)
            {
                foreach (object x in list)
                    ((IList)n).Add(CloneValue(x, map));
            }
            else if (v is IDictionary dict)
            {
                foreach (DictionaryEntry e in dict)
                    ((IDictionary)n)[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
            }
            else
                CopyFields(v, n, map);
            return n;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || ReferenceEquals(owner.go, null) || !owner.go.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the game object is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested on the same stack.
        /// </summary>
        private static void Advance(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator e = co.stack.Peek();
                    if (!e.MoveNext())
                        co.stack.Pop();
                    else if (e.Current is IEnumerator nested)
                        co.stack.Push(nested);
                    else
                    {
                        co.wait = e.Current;
                        // The wait is measured against the frame-counting Time.time, so
                        // WaitForSeconds(0.5f) ends after about 30 Steps however long they take,
                        // unlike Unity's game clock, which follows real frame times.
                        co.resumeAt = co.wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Report(ex);
            }
            co.done = true;
        }

        /// <summary>
        /// Coroutines of destroyed or inactive objects stop; others resume when their wait is over.
        /// </summary>
        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                GameObject go = co.owner.go;
                if (co.owner.destroyed || go.destroyed || !go.activeInHierarchy)
                    co.done = true;
                else if (!co.done && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt
                    : co.wait is WWW www ? www.isDone
                    : !(co.wait is Coroutine other) || other.done))
                    Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running routine; nested IEnumerators run on its stack.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes at the next frame's coroutine step.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
