// Plain stand-in of the Unity engine: the frame loop, behaviours with coroutines and Invoke, scenes
// loaded through builders the host registers, and the stand-in-only calls (class Engine) by which
// a host program plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Frame drives all of this in a set order: it advances Time, calls Start on behaviours not yet
    /// started, runs as many FixedUpdate and physics steps as the scaled time allows, then Update,
    /// the coroutines waiting on time or on other work, the Invoke timers, LateUpdate and the
    /// coroutines waiting for the end of the frame, and last the queued destroys and scene loads.
    /// Objects and components report to Engine as they are made, and Deferred holds Awake and
    /// OnEnable back until a scene build or a copy is finished. Script messages go through Send,
    /// which catches their exceptions into Exceptions, so a throwing script does not end the frame.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// In this stub a coroutine yielding this is not matched in ResumeCoroutines, so it resumes
    /// after the next frame's Update, like yield return null; Unity resumes it right after the next
    /// FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeTime;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Here progress is 0.9 from the moment the load is requested until the end of the frame
        /// that builds the scene, then 1; in Unity progress rises from 0 while the scene loads and
        /// holds at 0.9 only while allowSceneActivation is false.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName).FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1))
                ?? Messages.Find(GetType(), methodName).FirstOrDefault();
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object arg = m.GetParameters().Length == 0 ? null : (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value) ? Convert.ChangeType(value, m.GetParameters()[0].ParameterType) : value);
            IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new[] { arg });
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>Stand-in-only: the calls by which a host plays the engine's part (scene builders,
    /// prefabs, frames of a given length) and what it can read back.</summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static List<MonoBehaviour> deferred;
        static int prefabDepth, sceneOrder;
        static string pendingLevel;
        internal static float levelLoadTime;
        static float fixedAccumulator;

        /// <summary>Every line the game logged, in order; Echo also prints them.</summary>
        public static readonly List<string> Log = new List<string>();
        public static bool Echo = true;

        /// <summary>Exceptions thrown by the scripts during frames, logged as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class Invocation { public MonoBehaviour target; public string method; public float time, rate; }

        /// <summary>Registers the code that builds a scene's objects when the game loads it by name.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds a prefab: every game object made inside is an asset, outside the scene,
        /// never awakened, kept across scene loads, to be copied by Instantiate.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        /// <summary>Forgets every object, timer and setting, as a fresh start of the program, with the
        /// random numbers restarted from one seed; the device settings stay as the host set them.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) g.destroyed = true;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
            scenes.Clear(); sceneLoads.Clear(); Exceptions.Clear(); Log.Clear();
            deferred = null; pendingLevel = null; prefabDepth = 0;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = levelLoadTime = fixedAccumulator = 0f;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
            Application.loadedLevelName = "";
            Input.Reset();
            Random.seed = 0;
            Physics.Reset();
            RenderSettings.Reset();
            AkSoundEngine.Clear();
        }

        /// <summary>Loads a scene at once, as the engine does for the first scene of the build.</summary>
        public static void LoadFirstScene(string name) { LoadLevelNow(name); }

        /// <summary>Runs frames that together last the given real time.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += frame) Frame(Math.Min(frame, seconds - t));
        }

        /// <summary>Runs one frame of the given real length.</summary>
        public static void Frame(float realSeconds = 1f / 30f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += realSeconds;
            Time.unscaledDeltaTime = realSeconds;
            // There is no Time.maximumDeltaTime cap here. Unity clamps deltaTime, to a third of a
            // second by default, but this uses the whole frame length times timeScale, so one
            // frame of 1 s at the default fixedDeltaTime of 0.02 runs about 50 fixed steps.
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            StartPending();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // During these calls Time.deltaTime and Time.time still hold the frame's values;
                // Unity returns fixedDeltaTime and the fixed-step time inside FixedUpdate.
                Broadcast("FixedUpdate");
                Guard(Physics.Step);
            }
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            EndOfFrame();
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(b => !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour b in pending)
                {
                    if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour) yield return (MonoBehaviour)c;
        }

        internal static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            if (!Messages.Has(b, message)) return;
            try { Messages.Call(b, message, arg); }
            catch (Exception e) { Report(e); }
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }
        static void Report(Exception e) { Exceptions.Add(e); Debug.LogError(e.ToString()); }

        // ---- objects and components ----

        internal static void Register(GameObject g)
        {
            if (prefabDepth > 0) { g.isAsset = true; return; }
            g.sceneOrder = sceneOrder++;
            objects.Add(g);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || c.gameObject.isAsset) return;
            if (deferred != null) { deferred.Add(b); return; }
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Awake and OnEnable wait until a scene or a copy is whole, as in the engine.</summary>
        internal static void Deferred(Action build)
        {
            List<MonoBehaviour> outer = deferred;
            deferred = new List<MonoBehaviour>();
            List<MonoBehaviour> mine = deferred;
            try { build(); }
            finally { deferred = outer; }
            foreach (MonoBehaviour b in mine)
                if (b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            foreach (Component c in g.GetComponentsInChildren(typeof(MonoBehaviour), true))
            {
                MonoBehaviour b = (MonoBehaviour)c;
                if (nowActive && b.gameObject.activeInHierarchy) Wake(b);
                else if (!nowActive && !b.gameObject.activeInHierarchy && b.awoken)
                {
                    if (b.enabled) Send(b, "OnDisable");
                    StopCoroutines(r => r.owner == b);
                }
            }
            Physics.ActivationChanged(g);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || !c.gameObject.activeInHierarchy) return;
            if (c.enabled) Wake(b);
            else if (b.awoken) Send(b, "OnDisable");
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) { timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject)
            {
                GameObject g = (GameObject)o;
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray()) EndComponent(c, active);
                if (g.transform.parentField != null) g.transform.parentField.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component)
            {
                Component c = (Component)o;
                EndComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void EndComponent(Component c, bool active)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.awoken)
            {
                if (active && b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            if (b != null) { StopCoroutines(r => r.owner == b); CancelInvokes(b, null); }
            c.destroyed = true;
            Physics.Removed(c);
        }

        static void EndOfFrame()
        {
            foreach (var td in timedDestroys.Where(p => p.Key <= Time.time).ToList())
            {
                timedDestroys.Remove(td);
                QueueDestroy(td.Value);
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(name);
            }
            foreach (AsyncOperation op in sceneLoads.ToList())
                if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(op);
                    BuildScene(op.sceneName);
                    op.isDone = true;
                }
        }

        // ---- scenes ----

        internal static void LoadLevel(string name) { pendingLevel = name; }
        internal static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { sceneName = name };
            sceneLoads.Add(op);
            return op;
        }

        static void LoadLevelNow(string name)
        {
            foreach (GameObject g in Objects().Where(g => g.transform.parentField == null && !g.dontDestroy).ToList()) DestroyNow(g);
            Application.loadedLevelName = name;
            levelLoadTime = Time.time;
            BuildScene(name);
        }

        internal static void BuildScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Debug.Log("[engine] scene loaded: " + name);
            Deferred(build);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; c.stack.Clear(); }
                if (c.done) return;
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waitingOn = y;
                if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                object w = c.waitingOn;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeTime;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = true;
                if (ready) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.target == target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.time > Time.time) continue;
                if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
                if (!i.target || !i.target.gameObject.activeInHierarchy) { invokes.Remove(i); continue; }
                Send(i.target, i.method);
            }
        }
    }
}
