// Engine stand-in: the player loop. The host (the start, or a test) calls Engine.Step for each frame; the
// engine sends the behaviours their messages by name, runs coroutines and Invokes, moves rigidbodies,
// destroys what was destroyed at the end of the frame and loads the scene that was asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        internal static bool loading;

        // Errors thrown by the game's scripts: logged, as the engine does, and kept for the host to read.
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested => Application.quitRequested;

        class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> Objects() => objects.Where(o => !o.destroyed).ToList();
        public static IReadOnlyList<GameObject> AllObjects => Objects().ToList();

        // Forget every object and every pending call: a fresh engine for the next run or test.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); Errors.Clear();
            fixedTime = 0;
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
            SceneManagement.SceneManager.Reset();
        }

        // Builds a scene as its file would: every object and reference is set before the first Awake.
        public static void Load(Action build)
        {
            loading = true;
            var before = new HashSet<GameObject>(objects);
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToList())
                if (!before.Contains(go) && go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        // One frame of the engine's loop.
        public static void Step(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && mb.started && !mb.destroyed && go.activeInHierarchy) Send(mb, message);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    SendForCoroutine(mb, "Start");
                }
            }
        }

        internal static void QueueStart(MonoBehaviour mb) { if (!mb.started) startQueue.Add(mb); }

        // Awake and OnEnable of a component that has just become active.
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.go.activeInHierarchy && !mb.destroyed)
            {
                Send(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || loading) return;
            foreach (Component c in go.components.ToArray()) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed)
                {
                    Send(mb, "OnDisable");
                    StopCoroutines(k => k.owner == mb);
                }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.destroyQueued && t <= 0) { destroyQueue.Add((obj, Time.time)); return; }
            obj.destroyQueued = t <= 0 || obj.destroyQueued;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj, bool disabled = false)
        {
            if (obj is GameObject go)
            {
                // The whole hierarchy is disabled before any of it is destroyed, as the engine does.
                if (!disabled && go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, true);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
                go.destroyed = true;
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && mb.awoken) Send(mb, "OnDisable");
                if (mb.awoken) Send(mb, "OnDestroy");
                StopCoroutines(k => k.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // Messages by name, public or not, found on the class or its bases.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        public static bool Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return false;
            Call(mb, m, arg);
            return true;
        }

        // Start and the like may be coroutines; their enumerator runs as one.
        static void SendForCoroutine(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            if (Call(mb, m, null) is IEnumerator e) StartCoroutine(mb, e);
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Coroutines: the first step runs at once; then each frame, after Update (or at its end).
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent = null)
        {
            var c = new Coroutine { owner = owner, routine = routine, parent = parent };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c)).ToList()) Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            if (c.child != null) Stop(c.child);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.child != null || c.lastFrame == Time.frameCount && !endOfFrame) continue;
                if (c.endOfFrame != endOfFrame) continue;
                if (!Ready(c)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds w: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy) { Stop(c); return; }
            c.lastFrame = Time.frameCount;
            c.endOfFrame = false;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                Stop(c);
                if (c.parent != null && !c.parent.done)
                {
                    c.parent.child = null;
                    c.parent.waitFor = null;
                    Advance(c.parent);
                }
                return;
            }
            object y = c.routine.Current;
            c.waitFor = y;
            switch (y)
            {
                case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: c.endOfFrame = true; break;
                case CustomYieldInstruction _: break;
                case IEnumerator nested: c.child = StartCoroutine(c.owner, nested, c); break;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time });

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (Object.IsAlive(i.owner) && i.owner.gameObject.activeInHierarchy) Send(i.owner, i.method);
            }
        }
    }
}
