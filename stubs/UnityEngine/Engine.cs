// Stand-in for Unity's player loop (frames, Start/Update, OnEnable/OnDisable, coroutines, Time); the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<int> sceneLoader;   // set by the host: lays out scene i
        public static bool quitRequested;        // set by Application.Quit()

        internal static readonly List<GameObject> objects = new List<GameObject>();   // live, in creation order
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> hooks = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;
        internal static double time;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingLoad;

        // One frame: Later actions, pending Starts, Updates, coroutines, then a requested scene swap.
        public static void Frame()
        {
            frameCount++;
            time = frameCount * (double)Time.deltaTime;
            Input.BeginFrame();

            List<Action> actions = later.ToList();
            later.Clear();
            foreach (Action a in actions) Guard(a);

            RunStarts();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) CallHook(mb, "Update");
            RunCoroutines();

            Input.EndFrame();

            if (pendingScene >= 0) SwapScene();
        }

        // Frames at 1/60 s for the given time; stops early once Application.Quit() was called.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        // Runs the action at the start of the next Frame (used by stand-ins that answer "later", e.g. a store).
        public static void Later(Action action) { later.Add(action); }

        // For tests: every object gone (no hooks run), no pending input, scene load, Later actions or quit.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent is null) DestroyNow(go, false);
            objects.Clear();
            routines.Clear();
            later.Clear();
            pendingScene = -1;
            pendingLoad = null;
            quitRequested = false;
            frameCount = 0;
            time = 0;
            Input.Reset();
            Random.InitState(0);
        }

        // Live root objects in creation order.
        public static List<GameObject> Roots() { return objects.Where(go => go.transform.parent is null).ToList(); }

        // Sets a (private) serialized field by name, base classes searched, as a loaded scene does.
        // A list or array value is converted when the field has the other collection type.
        public static void SetField(object target, string name, object value)
        {
            FieldInfo f = Serializer.FindField(target.GetType(), name);
            if (f == null) throw new ArgumentException("No field '" + name + "' in " + target.GetType().Name);
            f.SetValue(target, Serializer.Convert(value, f.FieldType));
        }

        // ---- objects and components ----

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) throw new ArgumentException("A GameObject already has its Transform.");
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            return c;
        }

        // Awake (once) and OnEnable for a component whose object is active.
        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                CallHook(c, "Awake");
            }
            if (c is Behaviour b && b.isActiveAndEnabled) CallHook(c, "OnEnable");
        }

        // After an object's activeSelf or parent changed: OnEnable/OnDisable (and Awake) down the part that switched.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject o in ActiveSubtree(go).ToList())
            {
                if (o.activeInHierarchy != now) continue;   // switched back by an earlier hook
                foreach (Component c in o.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (now) Awaken(c);
                    else
                    {
                        if (c is Behaviour b && b.enabledValue) CallHook(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
        }

        // The object and every descendant whose own activeSelf is on (those follow the object's state).
        static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    foreach (GameObject o in ActiveSubtree(child.gameObject)) yield return o;
        }

        internal static void DestroyNow(Object obj, bool runHooks)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (runHooks && go.activeInHierarchy)
                    foreach (GameObject o in ActiveSubtree(go).ToList())
                        foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                            if (b.enabledValue) CallHook(b, "OnDisable");
                DestroyTree(go, runHooks);
                go.transform.SetParentSilently(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (runHooks && c is Behaviour b && b.isActiveAndEnabled) CallHook(c, "OnDisable");
                if (runHooks && c.awoken) CallHook(c, "OnDestroy");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go, bool runHooks)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject, runHooks);
            foreach (Component c in go.components.ToList())
            {
                if (runHooks && c.awoken) CallHook(c, "OnDestroy");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- frames ----

        // MonoBehaviours of live objects: objects in creation order, then each object's components in their order.
        static List<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        // Start once for each active and enabled behaviour that has not started, until none is left.
        static void RunStarts()
        {
            while (true)
            {
                List<MonoBehaviour> pending = Behaviours().Where(mb => !mb.started && mb.isActiveAndEnabled).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    MethodInfo m = FindHook(mb.GetType(), "Start");
                    if (m == null) continue;
                    try
                    {
                        object result = m.Invoke(mb, null);
                        if (result is IEnumerator e) StartCoroutine(mb, e);
                    }
                    catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
                }
            }
        }

        static void SwapScene()
        {
            int index = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = -1;
            pendingLoad = null;
            foreach (GameObject go in Roots()) DestroyNow(go, true);
            routines.Clear();
            op.Finish();
            if (sceneLoader == null) Debug.LogError("Engine.sceneLoader is not set; scene " + index + " not laid out.");
            else sceneLoader(index);
        }

        internal static void RequestScene(int index, AsyncOperation op)
        {
            pendingScene = index;
            pendingLoad = op;
        }

        // ---- reflection hooks and messages ----

        // Calls a parameterless Awake/OnEnable/Start/Update/OnDisable/OnDestroy of a MonoBehaviour, private or in
        // a base class too. As Unity, an exception is logged and the frame goes on.
        internal static void CallHook(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindHook(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static MethodInfo FindHook(Type type, string name)
        {
            if (hooks.TryGetValue((type, name), out MethodInfo found)) return found;
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            hooks[(type, name)] = found;
            return found;
        }

        // SendMessage: the method with one parameter that takes value, else the one without parameters.
        internal static void CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo withArg = null, noArg = null;
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noArg == null) noArg = m;
                    if (ps.Length == 1 && value != null && withArg == null && ps[0].ParameterType.IsInstanceOfType(value)) withArg = m;
                }
            }
            try
            {
                if (withArg != null) withArg.Invoke(mb, new[] { value });
                else if (noArg != null) noArg.Invoke(mb, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        // ---- coroutines ----

        class Routine
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waitFor;
            public int waitFrame;
            public double waitUntil;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines)
                if (ReferenceEquals(r.owner, owner)) r.handle.stopped = true;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in routines.ToList())
                if (!r.handle.stopped && !r.handle.done && Ready(r)) Step(r);
            routines.RemoveAll(r => r.handle.stopped || r.handle.done || r.owner.destroyed);
        }

        // A yield waits at least until the next frame; WaitForSeconds until its time has passed.
        static bool Ready(Routine r)
        {
            if (frameCount <= r.waitFrame) return false;
            switch (r.waitFor)
            {
                case WaitForSeconds _: return time >= r.waitUntil - 1e-6;
                case Coroutine c: return c.done || c.stopped;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs to the next yield; a yielded IEnumerator runs nested and the outer one goes on after it ends.
        static void Step(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    r.handle.done = true;
                    return;
                }
                if (r.handle.stopped) return;
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { r.handle.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.waitFor = y;
                r.waitFrame = frameCount;
                if (y is WaitForSeconds w) r.waitUntil = time + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done, stopped;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // One fixed step per frame here, so it waits for the next frame.
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
