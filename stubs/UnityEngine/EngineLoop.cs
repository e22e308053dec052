// Stand-in for Unity's player loop: one call advances a frame (fixed steps, Start, Update, coroutines, tweens,
// animation, LateUpdate, destruction, scene loads), with Time, coroutines, yield instructions and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Time is advanced only by EngineLoop.Step, in fixed frames of 1/30 s, unlike Unity, which
    /// measures each frame's real duration. Inside FixedUpdate, deltaTime and time here keep their
    /// frame values, whereas Unity returns fixedDeltaTime and fixedTime there.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        /// <summary>Game time since start, unscaled; the player runs on simulated time.</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_waitUntil;
        internal bool m_stopped, m_done;
    }

    public static class EngineLoop
    {
        public static event Action<float> PhysicsStep;
        public static event Action<float> BeforeUpdate;
        public static event Action<float> AfterUpdate;
        public static event Action<float, float> TweenStep;

        /// <summary>Frames per second of game time.</summary>
        public const float FrameRate = 30f;

        [ThreadStatic] private static int s_buildingAsset;
        internal static bool BuildingAsset { get { return s_buildingAsset > 0; } }
        internal static void BeginAsset() { s_buildingAsset++; }
        internal static void EndAsset() { s_buildingAsset--; }

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> s_destroy = new List<(Object, float)>();
        private static readonly List<(MonoBehaviour mb, string method, float at)> s_invokes = new List<(MonoBehaviour, string, float)>();
        private static List<GameObject> s_deferred;
        private static float s_fixedAccum;
        internal static string s_pendingScene;

        /// <summary>Live scene objects (prefab assets excluded).</summary>
        internal static List<GameObject> SceneObjects()
        {
            s_objects.RemoveAll(g => g.m_destroyed);
            return new List<GameObject>(s_objects);
        }

        /// <summary>Every live root object of the scene, in creation order.</summary>
        public static GameObject[] Roots()
        {
            return SceneObjects().FindAll(g => g.transform.parent == null).ToArray();
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            s_deferred?.Add(go);
        }

        /// <summary>While a scene is built, Awake and OnEnable wait until every object of it is in place.</summary>
        public static void BeginSceneBuild() { s_deferred = new List<GameObject>(); }

        public static void EndSceneBuild()
        {
            List<GameObject> built = s_deferred;
            s_deferred = null;
            foreach (GameObject go in built) Placeholders.Fill(go);
            foreach (GameObject go in built)
            {
                if (!go.m_destroyed && go.activeInHierarchy) Activate(go);
            }
        }

        private static bool Deferred(GameObject go) { return s_deferred != null && s_deferred.Contains(go); }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (mb.gameObject.activeInHierarchy && !Deferred(mb.gameObject)) Awaken(mb);
            }
        }

        /// <summary>Awake then OnEnable for each behaviour of an object that became active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            go.m_awakened = true;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed) Awaken(mb);
            }
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_awakeDone)
            {
                mb.m_awakeDone = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (go.m_isAsset) return;
            bool after = go.activeInHierarchy;
            if (before == after) return;
            foreach (Transform t in go.transform.Walk())
            {
                GameObject g = t.gameObject;
                if (Deferred(g)) continue;
                if (after && g.activeInHierarchy) Activate(g);
                // The object switched off itself has activeSelf false by now, and it was active before.
                if (!after && (g == go || g.m_activeSelf)) Deactivate(g);
            }
        }

        private static void Deactivate(GameObject g)
        {
            foreach (Component c in g.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && mb.m_awakeDone) Messages.Call(mb, "OnDisable");
            }
            StopCoroutinesOf(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || Deferred(b.gameObject)) return;
            if (mb.enabled) Awaken(mb);
            else if (mb.m_awakeDone) Messages.Call(mb, "OnDisable");
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return co;
            }
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner == owner && match(c)) c.m_stopped = true;
        }

        private static void StopCoroutinesOf(GameObject g)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner.m_gameObject == g) c.m_stopped = true;
        }

        /// <summary>Runs the coroutine until its next wait.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.m_stopped && co.m_stack.Count > 0)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_stopped = true;
                    break;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                if (y is WaitForSeconds w) co.m_waitUntil = Time.time + w.m_seconds;
                return;
            }
            co.m_done = true;
        }

        private static bool Waiting(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForSeconds _: return Time.time < co.m_waitUntil;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine other: return !other.m_done && !other.m_stopped;
                // WaitForEndOfFrame, WaitForFixedUpdate and any other yielded value end the wait
                // at once, so the coroutine resumes in the next frame's coroutine pass after
                // Update. Unity resumes the first at the end of the same frame and the second
                // after FixedUpdate.
                default: return false;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_stopped || co.m_done || !Object.IsAlive(co.m_owner)) continue;
                if (!Waiting(co)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_stopped || c.m_done || !Object.IsAlive(c.m_owner));
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time) { s_invokes.Add((mb, method, Time.time + time)); }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay) { s_destroy.Add((obj, Time.time + delay)); }

        /// <summary>
        /// DestroyNow sends only OnDisable and no OnDestroy message, unlike Unity, which calls
        /// OnDestroy on a destroyed MonoBehaviour whose object had been active.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_isAsset) Deactivate(go);
                foreach (Transform t in go.transform.Walk())
                {
                    foreach (Component c in t.gameObject.m_components) c.m_destroyed = true;
                    t.gameObject.m_destroyed = true;
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.enabled && mb.m_awakeDone && c.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        // ---- the frame ----

        /// <summary>Advances one frame of game time.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = 1f / FrameRate;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            s_fixedAccum += Time.deltaTime;
            while (s_fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccum -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachBehaviour("FixedUpdate");
                PhysicsStep?.Invoke(Time.fixedDeltaTime);
            }

            BeforeUpdate?.Invoke(Time.deltaTime);
            // Start runs here after the fixed steps, so a behaviour misses FixedUpdate in the
            // frame it starts; Unity calls Start before the first FixedUpdate.
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.m_startDone && mb.m_awakeDone && mb.isActiveAndEnabled)
                {
                    mb.m_startDone = true;
                    Messages.Call(mb, "Start");
                }
            }
            ForEachBehaviour("Update");
            RunInvokes();
            RunCoroutines();
            TweenStep?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            AfterUpdate?.Invoke(Time.deltaTime);
            ForEachBehaviour("LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (s_pendingScene != null) SceneManagement.SceneManager.LoadNow();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * FrameRate);
            for (int i = 0; i < frames; i++) Step();
        }

        private static List<MonoBehaviour> Live()
        {
            s_behaviours.RemoveAll(b => b.m_destroyed);
            return new List<MonoBehaviour>(s_behaviours);
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_startDone && !mb.m_destroyed && mb.isActiveAndEnabled && Messages.FindNoArg(mb.GetType(), message) != null)
                {
                    Messages.Call(mb, message);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (var i in s_invokes.ToArray())
            {
                if (i.at > Time.time) continue;
                s_invokes.Remove(i);
                if (Object.IsAlive(i.mb)) Messages.Send(i.mb, i.method, null);
            }
        }

        private static void RunDestroys()
        {
            foreach (var d in s_destroy.ToArray())
            {
                if (d.at > Time.time) continue;
                s_destroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Ends every scene object not kept with DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in Roots())
            {
                if (!go.m_dontDestroy) DestroyNow(go);
            }
            s_destroy.RemoveAll(d => !Object.IsAlive(d.obj));
        }

        /// <summary>Ends everything, scene and kept objects alike, and resets time (a fresh start of the player).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_destroy.Clear();
            s_invokes.Clear();
            s_pendingScene = null;
            s_fixedAccum = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = Time.unscaledTime = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Input.Clear();
            Resources.ClearCache();
            SceneManagement.SceneManager.s_active = new SceneManagement.Scene(string.Empty);
            ResetStatics?.Invoke();
        }

        /// <summary>Called by Reset so stand-ins can clear their own static state.</summary>
        public static event Action ResetStatics;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports a finished operation, unlike Unity, whose AsyncOperation reports real
        /// progress while loading.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_name;
        public Scene(string name) { m_name = name; }
        public string name { get { return m_name; } }
        public bool IsValid() { return !string.IsNullOrEmpty(m_name); }
    }

    public static class SceneManager
    {
        /// <summary>The player's builders by scene name: each creates that scene's root objects in code.</summary>
        public static readonly System.Collections.Generic.Dictionary<string, System.Action> Builders =
            new System.Collections.Generic.Dictionary<string, System.Action>();

        internal static Scene s_active = new Scene(string.Empty);

        public static Scene GetActiveScene() { return s_active; }

        /// <summary>As in Unity, the load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.s_pendingScene = sceneName; }

        /// <summary>
        /// The build index is turned into its decimal text and looked up as a builder name, whereas
        /// Unity loads the scene at that index of the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }

        /// <summary>Unloads the current scene and builds the named one now.</summary>
        public static void LoadNow(string sceneName = null)
        {
            sceneName ??= EngineLoop.s_pendingScene;
            EngineLoop.s_pendingScene = null;
            EngineLoop.UnloadScene();
            s_active = new Scene(sceneName);
            EngineLoop.BeginSceneBuild();
            try
            {
                if (Builders.TryGetValue(sceneName, out System.Action build)) build();
                else Debug.LogWarning("Scene '" + sceneName + "' has no builder; it stays empty.");
            }
            finally
            {
                EngineLoop.EndSceneBuild();
            }
        }
    }
}
