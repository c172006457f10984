// Plain stand-in for the Unity engine: animation. Nothing is posed; each object keeps what is
// set on it. Animator stores its parameters and which state each layer plays (Play
// switches at once); a state's normalizedTime runs with Time over the state's length
// (the clip of that name in the controller, else one second). Animation (legacy) plays its
// clips by name over their lengths the same way. AnimationCurve.Evaluate is computed for real
// (Hermite segments with the keys' tangents; constant where a tangent is infinite).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        // Unity reads it from the clip's keys; here the host or a test sets it (stand-in's own setter).
        public float length { get; set; } = 1f;
        public WrapMode wrapMode;
        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
    }

    public class RuntimeAnimatorController : Object
    {
        // The clips the controller's states play; a state is found by its clip's name.
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_name;
        internal float m_normalizedTime, m_length;
        internal bool m_loop;

        public int shortNameHash { get { return m_name; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public bool loop { get { return m_loop; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        class LayerState { public int hash, name; public float start, offset, length = 1f; public bool loop; public float weight; }

        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_triggers = new HashSet<int>();
        Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        // Unity's hash of a state or parameter name: the CRC-32 of its text.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>
        /// SetFloat, SetBool and SetTrigger only store the value, and nothing in this stub reads
        /// it, so no transition ever fires. In Unity these parameters drive the controller's
        /// transitions, and a trigger is cleared once a transition uses it.
        /// </summary>
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }

        LayerState Layer(int layer)
        {
            LayerState state;
            if (!m_layers.TryGetValue(layer, out state)) m_layers[layer] = state = new LayerState { weight = layer == 0 ? 1f : 0f };
            return state;
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity, stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime, stateName); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime, null); }

        void Play(int hash, int layer, float normalizedTime, string stateName)
        {
            LayerState state = Layer(layer < 0 ? 0 : layer);
            if (normalizedTime == float.NegativeInfinity) normalizedTime = state.hash == hash ? Normalized(state) : 0f;
            AnimationClip clip = Clip(hash, stateName);
            state.hash = hash;
            state.name = stateName == null ? hash : StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1));
            state.length = clip != null && clip.length > 0f ? clip.length : 1f;
            state.loop = clip != null && clip.isLooping;
            state.start = Time.time;
            state.offset = normalizedTime * state.length;
        }

        AnimationClip Clip(int hash, string stateName)
        {
            if (runtimeAnimatorController == null) return null;
            return runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && (StringToHash(c.name) == hash || c.name == stateName));
        }

        float Normalized(LayerState state) { return (state.offset + (Time.time - state.start) * speed) / state.length; }

        // Moves the states on by deltaTime seconds.
        public void Update(float deltaTime) { foreach (LayerState state in m_layers.Values) state.offset += deltaTime * speed; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            return new AnimatorStateInfo { m_name = state.name, m_normalizedTime = Normalized(state), m_length = state.length, m_loop = state.loop };
        }

        public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }

        /// <summary>
        /// Both do nothing in this stub. In Unity they set the humanoid look-at target and its
        /// weights, used when called from OnAnimatorIK.
        /// </summary>
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animator)base.CloneFor(owner);
            copy.m_layers = new Dictionary<int, LayerState>();
            return copy;
        }
    }

    public sealed class AnimationState
    {
        float m_baseTime, m_since;
        bool m_enabled;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight = 1f;
        public int layer;
        public WrapMode wrapMode;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip == null ? WrapMode.Default : clip.wrapMode; }

        public float length { get { return clip == null ? 0f : clip.length; } }
        // Unity's TrackedReference: true while the state exists.
        public static implicit operator bool(AnimationState state) { return state != null; }
        public bool enabled
        {
            get { return m_enabled; }
            set { if (value == m_enabled) return; float t = time; m_enabled = value; time = t; }
        }
        public float time
        {
            get { return m_baseTime + (m_enabled ? (Time.time - m_since) * speed : 0f); }
            set { m_baseTime = value; m_since = Time.time; }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        // A state that plays once has finished when its time has run past its length.
        internal bool playing { get { return m_enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }

        public AnimationState this[string name] { get { return GetState(name); } }
        AnimationState GetState(string name) { return m_states.FirstOrDefault(s => s.name == name); }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_states.Add(new AnimationState(clip, newName));
        }
        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
        public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s == null ? null : s.clip; }

        public bool Play() { return m_clip != null && Play(m_clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = GetState(animation);
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState other in m_states)
                if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer)) { other.enabled = false; other.time = 0f; }
            if (!state.playing) state.time = 0f;
            state.enabled = true;
            return true;
        }
        /// <summary>
        /// No blending here: the state switches at once, as with Play. Unity instead fades it in
        /// and the others out, over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        // Starts once the others have finished; here it starts when nothing plays, else as they end.
        public AnimationState PlayQueued(string animation)
        {
            AnimationState state = GetState(animation);
            if (state == null) return null;
            float wait = m_states.Where(s => s != state && s.playing && s.length > 0f).Select(s => (s.length - s.time) / Math.Max(s.speed, 1e-6f)).DefaultIfEmpty(0f).Max();
            if (wait <= 0f) Play(animation);
            else EngineLoop.After(wait / Math.Max(Time.timeScale, 1e-6f), () => { if (this) Play(animation); });
            return state;
        }
        /// <summary>
        /// Empty in this stub. Unity's Sample poses the object at the current time of every enabled
        /// state.
        /// </summary>
        public void Sample() { }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animation)base.CloneFor(owner);
            copy.m_states = m_states.Select(s => new AnimationState(s.clip, s.name) { speed = s.speed, weight = s.weight, layer = s.layer, wrapMode = s.wrapMode }).ToList();
            return copy;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_keys;
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { m_keys = keys.OrderBy(k => k.time).ToList(); }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0) return 0f;
            if (m_keys.Count == 1) return m_keys[0].value;
            float start = m_keys[0].time, end = m_keys[m_keys.Count - 1].time, span = end - start;
            if (span > 0f && (time < start || time > end))
            {
                WrapMode mode = time < start ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (mode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
            }
            if (time <= start) return m_keys[0].value;
            if (time >= end) return m_keys[m_keys.Count - 1].value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
