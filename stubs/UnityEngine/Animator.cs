// Plain stand-in of the Unity engine: the Animator, written for this project's scripts (not the
// engine's code). Clips are art and are not played: a small state table that the host fills in
// (states with a length, transitions on parameters or exit time) answers from time and parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HumanBodyBones { LeftFoot, RightFoot }

    public enum AnimatorConditionMode { If, IfNot, Greater, Less, Equal, NotEqual }

    /// <summary>Stand-in-only: a condition on a parameter. If/IfNot test a bool or a trigger (a
    /// trigger is consumed when its transition fires); the others compare a float or int.</summary>
    [Serializable]
    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;

        public static AnimatorCondition If(string parameter) { return Make(AnimatorConditionMode.If, parameter, 0f); }
        public static AnimatorCondition IfNot(string parameter) { return Make(AnimatorConditionMode.IfNot, parameter, 0f); }
        public static AnimatorCondition Greater(string parameter, float value) { return Make(AnimatorConditionMode.Greater, parameter, value); }
        public static AnimatorCondition Less(string parameter, float value) { return Make(AnimatorConditionMode.Less, parameter, value); }
        public static AnimatorCondition Equal(string parameter, float value) { return Make(AnimatorConditionMode.Equal, parameter, value); }
        public static AnimatorCondition NotEqual(string parameter, float value) { return Make(AnimatorConditionMode.NotEqual, parameter, value); }

        static AnimatorCondition Make(AnimatorConditionMode mode, string parameter, float threshold)
        {
            return new AnimatorCondition { mode = mode, parameter = parameter, threshold = threshold };
        }

        internal bool Holds(float v)
        {
            switch (mode)
            {
                case AnimatorConditionMode.If: return v != 0f;
                case AnimatorConditionMode.IfNot: return v == 0f;
                case AnimatorConditionMode.Greater: return v > threshold;
                case AnimatorConditionMode.Less: return v < threshold;
                case AnimatorConditionMode.Equal: return v == threshold;
                default: return v != threshold;
            }
        }
    }

    /// <summary>Stand-in-only: a state of the base layer; length in seconds.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string tag = "";
    }

    /// <summary>Stand-in-only: from a state (or <see cref="Animator.AnyState"/>) to a state, when
    /// every condition holds and, with hasExitTime, the source's normalizedTime has reached
    /// exitTime; duration in seconds (IsInTransition meanwhile, 0 switches at once).</summary>
    [Serializable]
    public class AnimatorTransition
    {
        public string from, to;
        public bool hasExitTime;
        public float exitTime = 1f;
        public float duration;
        public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName, stateTag;
        readonly float time, stateLength;
        readonly bool looping;

        internal AnimatorStateInfo(AnimatorState state, float time)
        {
            stateName = state.name; stateTag = state.tag ?? ""; this.time = time;
            stateLength = state.length; looping = state.loop;
        }

        /// <summary>The state's name alone or with its layer ("Base Layer.Walk").</summary>
        public bool IsName(string name) { return stateName != null && (name == stateName || name == Animator.LayerName + "." + stateName); }
        public bool IsTag(string tag) { return stateName != null && tag == stateTag; }
        /// <summary>Time in the state over its length; it keeps growing past 1 (whole loops done).</summary>
        public float normalizedTime { get { return stateName == null ? 0f : stateLength > 0f ? time / stateLength : 1f; } }
        public float length { get { return stateLength; } }
        public bool loop { get { return looping; } }
    }

    /// <summary>
    /// The state machine of one layer, worked out when asked (a behaviour that is not a script gets
    /// no frames): each call first steps it by the game time since the last call, times speed,
    /// while the animator is enabled and its object active. In a step, transitions are tried first
    /// (any-state ones, then the current state's, in the order added), then time runs to the next
    /// exit time or transition end. Parameters answer even with no state table.
    /// </summary>
    public class Animator : Behaviour
    {
        public const string AnyState = "Any State";
        internal const string LayerName = "Base Layer";
        const float Eps = 1e-5f;

        [Serializable]
        class Bone { public HumanBodyBones bone; public Transform transform; }

        [SerializeField] List<AnimatorState> m_States = new List<AnimatorState>();
        [SerializeField] List<AnimatorTransition> m_Transitions = new List<AnimatorTransition>();
        [SerializeField] List<Bone> m_Bones = new List<Bone>();

        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        float speedValue = 1f;
        float lastTime = Time.time;
        int current = -1, next = -1;
        float time, nextTime, transitionTime;
        AnimatorTransition transition;

        // ---- stand-in-only: the state table ----

        /// <summary>Adds a state; the first added is the default state.</summary>
        public AnimatorState AddState(string name, float length = 1f, bool loop = false, string tag = null)
        {
            Advance();
            AnimatorState s = new AnimatorState { name = name, length = length, loop = loop, tag = tag ?? "" };
            m_States.Add(s);
            return s;
        }

        /// <summary>A transition taken as soon as its conditions hold (none: at once).</summary>
        public AnimatorTransition AddTransition(string from, string to, params AnimatorCondition[] conditions)
        {
            Advance();
            AnimatorTransition t = new AnimatorTransition { from = from, to = to, conditions = conditions.ToList() };
            m_Transitions.Add(t);
            return t;
        }

        /// <summary>A transition taken once the source's normalizedTime reaches exitTime and the
        /// conditions (if any) hold.</summary>
        public AnimatorTransition AddExitTransition(string from, string to, float exitTime, params AnimatorCondition[] conditions)
        {
            AnimatorTransition t = AddTransition(from, to, conditions);
            t.hasExitTime = true;
            t.exitTime = exitTime;
            return t;
        }

        /// <summary>Gives a humanoid bone its transform, for GetBoneTransform.</summary>
        public void SetBoneTransform(HumanBodyBones bone, Transform transform)
        {
            m_Bones.RemoveAll(b => b.bone == bone);
            m_Bones.Add(new Bone { bone = bone, transform = transform });
        }

        // ---- the engine's API ----

        public float speed { get { return speedValue; } set { Advance(); speedValue = value; } }

        public void SetBool(string name, bool value) { Advance(); parameters[name] = value ? 1f : 0f; }
        public bool GetBool(string name) { Advance(); return Value(name) != 0f; }
        public void SetFloat(string name, float value) { Advance(); parameters[name] = value; }
        public float GetFloat(string name) { Advance(); return Value(name); }
        public void SetInteger(string name, int value) { Advance(); parameters[name] = value; }
        public int GetInteger(string name) { Advance(); return (int)Value(name); }
        public void SetTrigger(string name) { Advance(); triggers.Add(name); parameters[name] = 1f; }
        public void ResetTrigger(string name) { Advance(); triggers.Add(name); parameters[name] = 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return layerIndex == 0 && current >= 0 ? new AnimatorStateInfo(m_States[current], time) : default(AnimatorStateInfo);
        }

        public bool IsInTransition(int layerIndex) { Advance(); return layerIndex == 0 && transition != null; }

        public Transform GetBoneTransform(HumanBodyBones bone)
        {
            Bone b = m_Bones.FirstOrDefault(x => x.bone == bone);
            return b != null ? b.transform : null;
        }

        // ---- the state machine ----

        float Value(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0f; }

        void Advance()
        {
            float now = Time.time, dt = now - lastTime;
            lastTime = now;
            if (dt <= 0f || !enabled || gameObjectField == null || !gameObjectField.activeInHierarchy) return;
            Step(dt * speedValue);
        }

        void Step(float dt)
        {
            if (m_States.Count == 0 || dt <= 0f) return;
            if (current < 0) { current = 0; time = 0f; }
            int fired = 0;
            while (true)
            {
                if (transition == null && fired < 8)
                {
                    AnimatorTransition ready = Ready();
                    if (ready != null) { Fire(ready); fired++; continue; }
                }
                if (dt <= 0f) return;
                float step = transition != null ? Math.Min(dt, transition.duration - transitionTime) : Math.Min(dt, TimeToExit());
                if (step <= 0f) step = dt;
                time += step;
                dt -= step;
                fired = 0;
                if (transition != null)
                {
                    nextTime += step;
                    transitionTime += step;
                    if (transitionTime >= transition.duration - Eps) Arrive(next, nextTime);
                }
            }
        }

        float Normalized() { float len = m_States[current].length; return len > 0f ? time / len : 1f; }

        bool Holds(AnimatorTransition t, bool checkExit)
        {
            if (t.from != AnyState && t.from != m_States[current].name) return false;
            if (checkExit && t.hasExitTime && Normalized() < t.exitTime - Eps) return false;
            return t.conditions.All(c => c.Holds(Value(c.parameter)));
        }

        AnimatorTransition Ready()
        {
            return m_Transitions.FirstOrDefault(t => t.from == AnyState && Holds(t, true))
                ?? m_Transitions.FirstOrDefault(t => t.from != AnyState && Holds(t, true));
        }

        /// <summary>Time until the nearest exit time of a transition whose conditions already hold.</summary>
        float TimeToExit()
        {
            float len = m_States[current].length, best = float.MaxValue;
            if (len <= 0f) return best;
            foreach (AnimatorTransition t in m_Transitions)
                if (t.hasExitTime && Holds(t, false))
                {
                    float need = t.exitTime * len - time;
                    if (need > Eps) best = Math.Min(best, need);
                }
            return best;
        }

        void Fire(AnimatorTransition t)
        {
            foreach (AnimatorCondition c in t.conditions)
                if (c.mode == AnimatorConditionMode.If && triggers.Contains(c.parameter)) parameters[c.parameter] = 0f;
            int target = m_States.FindIndex(s => s.name == t.to);
            if (target < 0) { Debug.LogError("Animator: no state '" + t.to + "' for the transition from '" + t.from + "'"); return; }
            if (t.duration <= 0f) { Arrive(target, 0f); return; }
            transition = t; next = target; nextTime = 0f; transitionTime = 0f;
        }

        void Arrive(int state, float stateTime)
        {
            current = state; time = stateTime;
            transition = null; next = -1;
        }
    }
}
