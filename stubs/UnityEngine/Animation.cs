// Stand-in for Unity's animation module: Animator (a small state machine read from prefab data: states with a
// length, loop flag, StateMachineBehaviours, animation events and transitions on float parameters),
// AnimatorStateInfo, AnimationEvent, StateMachineBehaviour and the IK enums. No poses are computed; IK values are stored,
// except the look-at body weight, which turns the upper-body bone the prefab names (the hero aims its guns with it).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs a small per-object animation state machine behind Unity's Animator API: an engine hook
    /// steps every active Animator after Update. Each step advances layer time, fires animation
    /// events and behaviour callbacks, then follows transitions. IK and bone calls only store their
    /// values, and only the look-at body weight visibly turns a bone.
    /// </summary>
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }

    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10 }

    /// <summary>Argument of an animation event method.</summary>
    public sealed class AnimationEvent
    {
        public AnimationEvent() { }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
        public string functionName { get; set; }
        public float time { get; set; }
    }

    /// <summary>Snapshot of a layer's current state.</summary>
    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_length, m_normalizedTime;

        /// <summary>Matches the state's name, or a path ending in ".name" ("Base Layer.attack").</summary>
        public bool IsName(string name)
        {
            if (m_name == null || name == null) return false;
            // Unity matches only the state's short name or its full path under its own layer. Here
            // any text before the dot is accepted, so "Other.attack" also matches a state named
            // attack. Find below resolves names the same way.
            return name == m_name || name.EndsWith("." + m_name, StringComparison.Ordinal);
        }

        /// <summary>Seconds of one cycle of the state.</summary>
        public float length { get { return m_length; } }

        /// <summary>Time in the state over its length: integer part = completed cycles; grows past 1 at the end of a non-loop state.</summary>
        public float normalizedTime { get { return m_normalizedTime; } }
    }

    /// <summary>Script attached to animator states; each Animator gets its own copy of every behaviour.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>One animator state as the prefab JSON describes it.</summary>
    [Serializable]
    public class AnimatorStateData
    {
        public string name;
        public int layer;
        public float length = 1f;                                   // seconds per cycle
        public bool loop;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimatorEventData> events = new List<AnimatorEventData>();
        public string next;                                         // entered when one cycle ends
        public List<AnimatorTransitionData> transitions = new List<AnimatorTransitionData>();
    }

    /// <summary>An animation event: at `time` seconds into the state, call `function` on the object's scripts.</summary>
    [Serializable]
    public class AnimatorEventData
    {
        public float time;
        public string function;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    /// <summary>A transition to `to`: a condition on a float parameter and/or an exit time (normalized).</summary>
    [Serializable]
    public class AnimatorTransitionData
    {
        public string to;
        public string param;
        public string mode = "Greater";                             // Greater, Less, Equals, NotEqual, If (!= 0), IfNot (== 0)
        public float threshold;
        public bool hasExitTime;
        public float exitTime = 1f;
    }

    /// <summary>A float parameter with its starting value.</summary>
    [Serializable]
    public class AnimatorParameterData
    {
        public string name;
        public float value;
    }

    public class Animator : Behaviour
    {
        // Controller data, filled from the prefab.
        public List<AnimatorStateData> states = new List<AnimatorStateData>();
        public string defaultState;
        public List<AnimatorParameterData> parameters = new List<AnimatorParameterData>();
        public List<AnimatorTransitionData> anyStateTransitions = new List<AnimatorTransitionData>();
        /// <summary>The upper body that SetLookAtWeight's body weight turns toward the look-at position (none: no turn).</summary>
        public Transform lookAtBody;

        private sealed class Layer
        {
            public int index;
            public AnimatorStateData state, pending;
            public float time;
            public bool entered, exiting;
            public int version;
        }

        [NonSerialized] private List<Layer> m_layers;
        [NonSerialized] private Dictionary<string, float> m_params;
        [NonSerialized] private HashSet<string> m_warned;
        [NonSerialized] private Dictionary<AnimatorStateData, List<StateMachineBehaviour>> m_behaviours;
        [NonSerialized] private Dictionary<int, Vector3> m_ikPos;
        [NonSerialized] private Dictionary<int, Quaternion> m_ikRot;
        [NonSerialized] private Dictionary<int, float> m_ikWeights;
        [NonSerialized] private Dictionary<HumanBodyBones, Quaternion> m_boneRotations;
        [NonSerialized] private Vector3 m_lookAtPosition;
        [NonSerialized] private float[] m_lookAtWeights;
        [NonSerialized] private bool m_hasBodyRotation;
        [NonSerialized] private Quaternion m_bodyRotation;

        [ModuleInitializer]
        internal static void RegisterAnimators()
        {
            EngineLoop.AfterUpdate += StepAll;
        }

        private static void StepAll(float dt)
        {
            foreach (Animator a in FindObjectsOfType<Animator>())
            {
                if (a != null && a.isActiveAndEnabled) a.Step(dt);
            }
        }

        // ---- parameters ----

        public float GetFloat(string name)
        {
            Init();
            if (m_params.TryGetValue(name, out float v)) return v;
            Warn("Parameter '" + name + "' does not exist.");
            return 0f;
        }

        public void SetFloat(string name, float value)
        {
            Init();
            if (m_params.ContainsKey(name)) m_params[name] = value;
            else Warn("Parameter '" + name + "' does not exist.");
        }

        // ---- states ----

        /// <summary>Enters the named state at once (no restart when it is already current).</summary>
        public void Play(string stateName)
        {
            Init();
            AnimatorStateData s = Find(stateName);
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " (" + name + ")");
                return;
            }
            Layer l = LayerOf(s.layer);
            if (l.entered && l.state == s && !l.exiting) return;
            SwitchTo(l, s);
        }

        /// <summary>Blends are not modelled: switches like Play.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Init();
            Layer l = m_layers.Find(x => x.index == layerIndex);
            return l == null || l.state == null ? default(AnimatorStateInfo) : Info(l);
        }

        // ---- IK and bones: stored only ----

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { IK(); m_ikPos[(int)goal] = goalPosition; }
        /// <summary>
        /// Unity honours IK goals only when they are set from OnAnimatorIK, and applies them to the
        /// humanoid pose. Here they are accepted from any caller, and nothing in this class reads
        /// them back.
        /// </summary>
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { IK(); m_ikRot[(int)goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { IK(); m_ikWeights[(int)goal] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { IK(); m_ikWeights[10 + (int)goal] = value; }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { IK(); m_ikWeights[20 + (int)hint] = value; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { m_lookAtPosition = lookAtPosition; }

        /// <summary>
        /// Unity also turns the head and eyes and applies the clamp weight. Here only weight ×
        /// bodyWeight is used, to yaw lookAtBody in TurnLookAtBody; the head, eyes and clamp values
        /// are ignored.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
            m_lookAtWeights = new[] { weight, bodyWeight, headWeight, eyesWeight, clampWeight };
        }

        public void SetBoneLocalRotation(HumanBodyBones humanBoneId, Quaternion rotation)
        {
            IK();
            m_boneRotations[humanBoneId] = rotation;
        }

        /// <summary>The body's world rotation: the object's rotation until set.</summary>
        public Quaternion bodyRotation
        {
            get { return m_hasBodyRotation ? m_bodyRotation : transform.rotation; }
            set { m_bodyRotation = value; m_hasBodyRotation = true; }
        }

        private void IK()
        {
            if (m_ikPos != null) return;
            m_ikPos = new Dictionary<int, Vector3>();
            m_ikRot = new Dictionary<int, Quaternion>();
            m_ikWeights = new Dictionary<int, float>();
            m_boneRotations = new Dictionary<HumanBodyBones, Quaternion>();
        }

        // ---- runtime ----

        private void Init()
        {
            if (m_layers != null) return;
            m_params = new Dictionary<string, float>();
            m_warned = new HashSet<string>();
            m_behaviours = new Dictionary<AnimatorStateData, List<StateMachineBehaviour>>();
            m_layers = new List<Layer>();
            foreach (AnimatorParameterData p in parameters ?? new List<AnimatorParameterData>())
            {
                if (p != null && p.name != null) m_params[p.name] = p.value;
            }
            AnimatorStateData def = Find(defaultState);
            foreach (AnimatorStateData s in states ?? new List<AnimatorStateData>())
            {
                if (s == null) continue;
                Layer l = LayerOf(s.layer);
                if (l.state == null || (s == def)) l.state = s;
            }
            m_layers.Sort((a, b) => a.index.CompareTo(b.index));
        }

        private Layer LayerOf(int index)
        {
            Layer l = m_layers.Find(x => x.index == index);
            if (l == null)
            {
                l = new Layer { index = index };
                m_layers.Add(l);
            }
            return l;
        }

        private AnimatorStateData Find(string stateName)
        {
            if (string.IsNullOrEmpty(stateName) || states == null) return null;
            foreach (AnimatorStateData s in states)
            {
                if (s != null && (s.name == stateName || stateName.EndsWith("." + s.name, StringComparison.Ordinal))) return s;
            }
            return null;
        }

        private void Warn(string message)
        {
            if (m_warned.Add(message)) Debug.LogWarning(message + " (" + name + ")");
        }

        private static float Len(AnimatorStateData s) { return Math.Max(s.length, 0.0001f); }

        private AnimatorStateInfo Info(Layer l)
        {
            return new AnimatorStateInfo { m_name = l.state.name, m_length = l.state.length, m_normalizedTime = l.time / Len(l.state) };
        }

        /// <summary>This animator's own copies of the state's behaviours (shared data holds the prefab's instances).</summary>
        private List<StateMachineBehaviour> Behaviours(AnimatorStateData s)
        {
            if (m_behaviours.TryGetValue(s, out List<StateMachineBehaviour> list)) return list;
            list = new List<StateMachineBehaviour>();
            foreach (StateMachineBehaviour b in s.behaviours ?? new List<StateMachineBehaviour>())
            {
                if (ReferenceEquals(b, null)) continue;
                var copy = (StateMachineBehaviour)Activator.CreateInstance(b.GetType(), true);
                for (Type t = b.GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, f.GetValue(b));
                    }
                }
                copy.name = b.name;
                list.Add(copy);
            }
            m_behaviours[s] = list;
            return list;
        }

        private delegate void Callback(StateMachineBehaviour b, Animator a, AnimatorStateInfo info, int layer);

        /// <summary>Calls a callback on each behaviour of the current state; stops if the state changes. False if it changed.</summary>
        private bool Each(Layer l, Callback cb)
        {
            int v = l.version;
            AnimatorStateData s = l.state;
            foreach (StateMachineBehaviour b in Behaviours(s).ToArray())
            {
                try
                {
                    cb(b, this, Info(l), l.index);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (l.version != v) return false;
            }
            return true;
        }

        private void SwitchTo(Layer l, AnimatorStateData s)
        {
            if (l.exiting)
            {
                l.pending = s;
                return;
            }
            if (l.entered && l.state != null)
            {
                l.exiting = true;
                l.pending = s;
                try
                {
                    AnimatorStateData old = l.state;
                    foreach (StateMachineBehaviour b in Behaviours(old).ToArray())
                    {
                        try { b.OnStateExit(this, Info(l), l.index); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                finally
                {
                    l.exiting = false;
                }
                s = l.pending;
                l.pending = null;
            }
            l.state = s;
            l.time = 0f;
            l.entered = true;
            l.version++;
            Each(l, (b, a, i, n) => b.OnStateEnter(a, i, n));
        }

        private void Step(float dt)
        {
            Init();
            foreach (Layer l in m_layers.ToArray())
            {
                if (l.state == null) continue;
                if (!l.entered)
                {
                    SwitchTo(l, l.state);
                }
                int v = l.version;
                float prev = l.time;
                l.time += dt;
                if (!FireEvents(l, prev)) continue;
                if (!Each(l, (b, a, i, n) => b.OnStateUpdate(a, i, n))) continue;
                if (!Each(l, (b, a, i, n) => b.OnStateMove(a, i, n))) continue;
                // Unity sends OnAnimatorIK only for layers that have IK Pass enabled on a humanoid
                // avatar. Here every layer with a state calls it on every enabled script, each
                // step.
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = FindMethod(mb.GetType(), "OnAnimatorIK", typeof(int));
                    if (mb.enabled && m != null) Messages.Invoke(mb, m, new object[] { l.index });
                }
                TurnLookAtBody();
                if (l.version != v) continue;
                if (!Each(l, (b, a, i, n) => b.OnStateIK(a, i, n))) continue;
                CheckTransitions(l, prev);
            }
        }

        /// <summary>The body faces the look-at position on the ground plane by weight × body weight, else the object's facing.</summary>
        private void TurnLookAtBody()
        {
            if (lookAtBody == null) return;
            Quaternion rest = transform.rotation;
            float w = m_lookAtWeights == null ? 0f : Mathf.Clamp01(m_lookAtWeights[0] * m_lookAtWeights[1]);
            Vector3 to = m_lookAtPosition - lookAtBody.position;
            to.y = 0f;
            lookAtBody.rotation = w > 0f && to.sqrMagnitude > 1e-6f ? Quaternion.Slerp(rest, Quaternion.LookRotation(to), w) : rest;
        }

        private static bool ExitReached(Layer l, float prev, float exitTime)
        {
            float len = Len(l.state);
            if (!l.state.loop) return l.time / len >= exitTime;
            // An exit time past one cycle is reached once, after that many cycles; a fraction in every cycle.
            if (exitTime >= 1f) return l.time / len >= exitTime && prev / len < exitTime;
            return Math.Floor(l.time / len - exitTime) > Math.Floor(prev / len - exitTime);
        }

        private bool Condition(AnimatorTransitionData t)
        {
            if (string.IsNullOrEmpty(t.param)) return true;
            if (!m_params.TryGetValue(t.param, out float v))
            {
                Warn("Parameter '" + t.param + "' does not exist.");
                return false;
            }
            switch (t.mode)
            {
                case "Less": return v < t.threshold;
                case "Equals": return v == t.threshold;
                case "NotEqual": return v != t.threshold;
                case "If": return v != 0f;
                case "IfNot": return v == 0f;
                default: return v > t.threshold;
            }
        }

        private void CheckTransitions(Layer l, float prev)
        {
            foreach (AnimatorTransitionData t in anyStateTransitions ?? new List<AnimatorTransitionData>())
            {
                AnimatorStateData to = Find(t.to);
                if (to != null && to.layer == l.index && to != l.state && Condition(t))
                {
                    SwitchTo(l, to);
                    return;
                }
            }
            foreach (AnimatorTransitionData t in l.state.transitions ?? new List<AnimatorTransitionData>())
            {
                if ((!t.hasExitTime || ExitReached(l, prev, t.exitTime)) && Condition(t))
                {
                    Go(l, t.to);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(l.state.next) && ExitReached(l, prev, 1f)) Go(l, l.state.next);
        }

        private void Go(Layer l, string stateName)
        {
            AnimatorStateData s = Find(stateName);
            if (s == null) Warn("Animator: transition to unknown state '" + stateName + "'");
            else SwitchTo(LayerOf(s.layer), s);
        }

        /// <summary>Calls the events whose time falls in (prev, time] (each cycle for loops). False if the state changed.</summary>
        private bool FireEvents(Layer l, float prev)
        {
            AnimatorStateData s = l.state;
            if (s.events == null || s.events.Count == 0 || l.time <= prev) return true;
            float len = Len(s);
            float lo = prev == 0f ? -1e-6f : prev;
            var due = new List<(float, AnimatorEventData)>();
            int first = s.loop ? (int)Math.Floor(prev / len) : 0;
            int last = s.loop ? Math.Min((int)Math.Floor(l.time / len), first + 100) : 0;
            for (int k = first; k <= last; k++)
            {
                foreach (AnimatorEventData e in s.events)
                {
                    if (e == null) continue;
                    float at = k * len + e.time;
                    if (at > lo && at <= l.time) due.Add((at, e));
                }
            }
            due.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            int v = l.version;
            foreach ((float _, AnimatorEventData e) in due)
            {
                FireEvent(e);
                if (l.version != v) return false;
            }
            return true;
        }

        private void FireEvent(AnimatorEventData e)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(mb.GetType(), e.function, null);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (pt == typeof(AnimationEvent))
                    {
                        arg = new AnimationEvent
                        {
                            intParameter = e.intParameter, floatParameter = e.floatParameter,
                            stringParameter = e.stringParameter, functionName = e.function, time = e.time
                        };
                    }
                    else if (pt == typeof(int)) arg = e.intParameter;
                    else if (pt == typeof(float)) arg = e.floatParameter;
                    else if (pt == typeof(string)) arg = e.stringParameter;
                    else if (pt.IsEnum) arg = Enum.ToObject(pt, e.intParameter);
                }
                Messages.Invoke(mb, m, ps.Length == 1 ? new[] { arg } : null);
            }
            // Unity logs a missing receiver as an error every time the event fires. Here it is a
            // warning, logged once per animator for each message.
            if (!received) Warn("AnimationEvent '" + e.function + "' has no receiver");
        }

        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A method of that name on the type or its bases, with one `arg` parameter (null: none or one).</summary>
        private static MethodInfo FindMethod(Type type, string methodName, Type arg)
        {
            if (methodName == null) return null;
            string key = methodName + "|" + arg;
            if (s_methods.TryGetValue((type, key), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (arg != null ? ps.Length == 1 && ps[0].ParameterType == arg : ps.Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[(type, key)] = found;
            return found;
        }
    }
}
