// Stand-in for the Unity engine (player loop): script messages by reflection, activation, destruction,
// coroutines, Time, Input, and the host-side frame driver EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs script messages, activation, destruction and coroutines on a simulated clock: the host
    /// calls RunFrame once per frame, which advances time and input, then runs Start, fixed steps,
    /// Update, coroutines, LateUpdate, end-of-frame coroutines and queued destroys in that order,
    /// all through shared static lists.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A yield object the coroutine runner steps like a nested routine until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) until = -1;
                return wait;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int resumeFrame, eofFrame;
        internal float until = float.NegativeInfinity;
        internal Coroutine waitFor;
    }

    public static class Time
    {
        internal static double fixedAccum;
        internal static bool inFixed;
        static float dt;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt * timeScale;
        public static float unscaledDeltaTime => dt;
        /// <summary>
        /// Unity returns the fixed-step time when this is read inside FixedUpdate, but here it
        /// keeps the value set at the start of the frame.
        /// </summary>
        public static float time { get; private set; }
        static float unscaledTime;
        // Simulated: the sum of the frame times the host passed, so runs are repeatable.
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Unity caps each frame's deltaTime at Time.maximumDeltaTime, which also bounds the fixed
        /// steps one frame can run, but here frameDt is taken as given, so a 1-second frame runs 50
        /// FixedUpdate steps at the default 0.02.
        /// </summary>
        internal static void Advance(float frameDt) { dt = frameDt; time += frameDt * timeScale; unscaledTime += frameDt; }
        internal static void Reset() { dt = 0; time = 0; unscaledTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; fixedAccum = 0; inFixed = false; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static HashSet<int> postedButtons = new HashSet<int>(), buttons = new HashSet<int>();
        static HashSet<KeyCode> postedKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        // Host side: the next frame sees the press, for that frame only.
        public static void PostMouseButtonDown(int button) => postedButtons.Add(button);
        public static void PostKeyDown(KeyCode key) => postedKeys.Add(key);
        internal static void BeginFrame() { (buttons, postedButtons) = (postedButtons, buttons); (keys, postedKeys) = (postedKeys, keys); postedButtons.Clear(); postedKeys.Clear(); }
        internal static void EndFrame() { buttons.Clear(); keys.Clear(); }
        internal static void Reset() { postedButtons.Clear(); postedKeys.Clear(); EndFrame(); }
    }

    // Host-side frame driver for the player and tests (the game never calls it).
    public static class EngineLoop
    {
        // Every exception a script message, coroutine or callback threw (Unity logs them and goes on).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void RunFrame(float dt)
        {
            Engine.frame++;
            Engine.inFrame = true;
            Time.Advance(dt);
            Input.BeginFrame();
            Engine.RunStarts();
            Time.fixedAccum += Time.deltaTime;
            while (Time.fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Engine.CallAll("FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Engine.RunStarts();
            Engine.CallAll("Update");
            Engine.RunCoroutines(false);
            Engine.CallAll("LateUpdate");
            Engine.inEndOfFrame = true;
            Engine.RunCoroutines(true);
            Engine.ProcessDestroy();
            Input.EndFrame();
            Engine.inFrame = Engine.inEndOfFrame = false;
        }

        // Drops every object and resets time, input and physics settings, so each test starts clean.
        public static void Reset()
        {
            foreach (var go in Engine.objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.toDestroy.Clear();
            Engine.frame = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            RenderTexture.active = null;
            Random.Reseed();
            Exceptions.Clear();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int frame;
        internal static bool inFrame, inEndOfFrame;

        #region Messages
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Unity calls the most derived declaration of a message, private ones included.
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return messages[(type, name)] = m;
        }

        internal static object Send(Object target, string name, object arg = null)
        {
            var m = Message(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.awoken || !mb.m_Enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
        }

        internal static void CallAll(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.m_Enabled && mb.gameObject.activeInHierarchy) Send(mb, name);
        }
        #endregion

        #region Activation
        internal static Component AddComponent(GameObject go, Type type)
        {
            // Only the first type of each attribute is added here, while Unity's RequireComponent
            // can name up to three types and adds every one that is missing.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) ToRectTransform(go);
                return go.transform;
            }
            var c = AddRaw(go, type);
            if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            return c;
        }

        // Adds a component without any script message (the copier wakes clones afterwards).
        internal static Component AddRaw(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, as in Unity.
        internal static void ToRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, parentT = old.parentT };
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.destroyed = true;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            if (was != go.activeInHierarchy) HierarchyChanged(go, !was);
        }

        // go's activeInHierarchy became `active`: wake or put to sleep the scripts below it.
        internal static void HierarchyChanged(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.destroyed || go.activeInHierarchy != active) return;
                if (c is MonoBehaviour mb && !mb.destroyed) { if (active) Wake(mb); else Sleep(mb); }
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.m_ActiveSelf && ch.gameObject.activeInHierarchy == active) HierarchyChanged(ch.gameObject, active);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Send(mb, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            StopAll(mb);
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.onEnabled) { mb.onEnabled = true; Send(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
        }

        // Components on active objects, in scene order (objects in creation order).
        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T t) yield return t;
                foreach (var c in go.components.ToArray()) if (c is T tc && !c.destroyed) yield return tc;
            }
        }
        #endregion

        #region Destruction
        internal static void ScheduleDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void ProcessDestroy()
        {
            var list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Retire(mb);
                foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                foreach (var c in go.components) c.destroyed = true;
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Retire(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
                o.destroyed = true;
            }
        }

        static void Retire(MonoBehaviour mb)
        {
            Sleep(mb);
            if (mb.awoken) Send(mb, "OnDestroy");
            behaviours.Remove(mb);
            mb.destroyed = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the routine until its next wait (or its end).
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co, false); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co, true); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other) { if (other.done) continue; co.waitFor = other; return; }
                co.resumeFrame = frame + 1;
                co.until = float.NegativeInfinity;
                if (y is WaitForSeconds w) { co.until = Time.time + w.seconds; }
                else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.eofFrame = inFrame && !inEndOfFrame ? frame : frame + 1; }
                return;
            }
        }

        static void Finish(Coroutine co, bool resumeWaiters)
        {
            co.done = true;
            coroutines.Remove(co);
            if (!resumeWaiters) return;
            foreach (var w in coroutines.ToArray())
                if (w.waitFor == co && !w.done) { w.waitFor = null; Step(w); }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.waitFor != null || co.endOfFrame != endOfFrame) continue;
                if (endOfFrame) { if (co.eofFrame > frame) continue; co.endOfFrame = false; }
                else if (co.resumeFrame > frame || Time.time < co.until) continue;
                Step(co);
            }
        }

        internal static void Stop(Coroutine co) { if (co != null && !co.done) Finish(co, false); }
        internal static void StopAll(MonoBehaviour mb) { foreach (var co in coroutines.Where(c => c.owner == mb).ToArray()) Finish(co, false); }
        #endregion
    }
}
