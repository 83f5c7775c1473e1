// Stand-in for the Unity engine's animation (Animator, RuntimeAnimatorController, AnimatorOverrideController, Animation,
// AnimationClip, AnimationState, AnimationCurve, Keyframe, AnimationEvent, Gradient, Avatar): the Animator holds its
// parameters, the state asked for and the speed; clips are not played, curves and gradients are evaluated for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum HumanBodyBones { Hips = 0, Head = 10, LeftHand = 17, RightHand = 18, LastBone = 55 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    /// <summary>
    /// isLooping is fixed at false here, unlike Unity, which reports whether the motion loops.
    /// </summary>
    public class Motion : Object { public bool isLooping => false; }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public sealed class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        /// <summary>
        /// Here empty means a zero length, unlike Unity, where it means the clip has no curves or
        /// events.
        /// </summary>
        public bool empty => length == 0f;
        public Bounds localBounds { get; set; }
        public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events.Clear(); m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);
        /// <summary>
        /// SetCurve, ClearCurves, SampleAnimation and EnsureQuaternionContinuity do nothing in this
        /// stub, unlike Unity, where they change the curves or pose the object.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
        public void ClearCurves() { }
        public void SampleAnimation(GameObject go, float time) { }
        public void EnsureQuaternionContinuity() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get => m_Overrides.TryGetValue(name, out var c) ? c : null; set => m_Overrides[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => clip == null ? null : this[clip.name]; set { if (clip != null) this[clip.name] = value; } }
        public int overridesCount => runtimeAnimatorController == null ? 0 : runtimeAnimatorController.animationClips.Length;
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            if (runtimeAnimatorController != null)
                foreach (var c in runtimeAnimatorController.animationClips) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, this[c]));
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides) { foreach (var kv in overrides) this[kv.Key] = kv.Value; }
    }

    /// <summary>
    /// The avatar here is always valid and never humanoid, unlike Unity, which reads both from the
    /// asset, so Animator.isHuman is always false.
    /// </summary>
    public sealed class Avatar : Object { public bool isValid => true; public bool isHuman => false; }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_FullPath, m_Tag;
        internal float m_Length, m_NormalizedTime, m_Speed;
        internal bool m_Loop;
        public int fullPathHash => m_FullPath;
        public int nameHash => m_Name;
        public int shortNameHash => m_Name;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public int tagHash => m_Tag;
        public bool loop => m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Name; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        public int fullPathHash => 0;
        public int nameHash => 0;
        public float normalizedTime => 0f;
        public bool anyState => false;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    // Animator: parameters by name or hash, the state last asked for by Play/CrossFade (normalized time grows with
    // the player's clock over a one-second state), triggers held until reset.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, string> m_ParamNames = new Dictionary<int, string>();
        readonly Dictionary<int, (int state, float startedAt, float offset)> m_States = new Dictionary<int, (int, float, float)>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                // CRC32 of the name, as Unity's hash is.
                uint crc = 0xFFFFFFFF;
                foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                return (int)~crc;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;
        public bool hasBoundPlayables => false;
        public bool isHuman => avatar != null && avatar.isHuman;
        public int layerCount => 1;
        public int parameterCount => m_Params.Count;
        /// <summary>
        /// Only names set through a string overload are listed, so parameterCount can exceed this
        /// length, and a trigger shows as Bool; Unity lists every controller parameter with its
        /// declared type.
        /// </summary>
        public AnimatorControllerParameter[] parameters => m_ParamNames.Select(kv => new AnimatorControllerParameter { name = kv.Value, type = m_Params[kv.Key] is bool b ? AnimatorControllerParameterType.Bool : m_Params[kv.Key] is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float }).ToArray();
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
        public float playbackTime { get; set; }

        /// <summary>
        /// Any name or hash is stored, unlike Unity, which warns and changes nothing for a
        /// parameter the controller lacks.
        /// </summary>
        void SetParam(string name, object v) { int h = StringToHash(name); m_ParamNames[h] = name; m_Params[h] = v; }
        T GetParam<T>(int id, T d) => m_Params.TryGetValue(id, out var v) && v is T t ? t : d;
        public void SetFloat(string name, float value) => SetParam(name, value);
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, unlike Unity, which
        /// damps toward it.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetParam(name, value);
        public void SetFloat(int id, float value) => m_Params[id] = value;
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => m_Params[id] = value;
        public float GetFloat(string name) => GetParam(StringToHash(name), 0f);
        public float GetFloat(int id) => GetParam(id, 0f);
        public void SetInteger(string name, int value) => SetParam(name, value);
        public void SetInteger(int id, int value) => m_Params[id] = value;
        public int GetInteger(string name) => GetParam(StringToHash(name), 0);
        public int GetInteger(int id) => GetParam(id, 0);
        public void SetBool(string name, bool value) => SetParam(name, value);
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public bool GetBool(string name) => GetParam(StringToHash(name), false);
        public bool GetBool(int id) => GetParam(id, false);
        public void SetTrigger(string name) => SetParam(name, true);
        public void SetTrigger(int id) => m_Params[id] = true;
        public void ResetTrigger(string name) => SetParam(name, false);
        public void ResetTrigger(int id) => m_Params[id] = false;
        public bool IsParameterControlledByCurve(string name) => false;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            // NegativeInfinity restarts at 0 here, where Unity lets a state that is already
            // playing go on from its current time.
            m_States[l] = (stateNameHash, Time.time, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        /// <summary>
        /// Seconds are stored as normalized time; with this stub's one-second states they agree, so
        /// 0.5 s gives 0.5.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer, fixedTime);
        /// <summary>
        /// CrossFade jumps with no blend and IsInTransition stays false, unlike Unity, which blends
        /// over the duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer, fixedTimeOffset);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_States.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { m_Length = 1f, m_Speed = 1f };
            // The current speed scales all time since Play: offset 0.25, Play at 2 s, now 3 s,
            // speed 2 gives 0.25 + 1 × 2 = 2.25; Unity advances frame by frame, so a speed change
            // does not rescale past time.
            return new AnimatorStateInfo { m_Name = s.state, m_FullPath = s.state, m_Length = 1f, m_Speed = 1f, m_NormalizedTime = s.offset + (Time.time - s.startedAt) * speed };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) => clips.Clear();
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => 0;
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public bool IsInTransition(int layerIndex) => false;
        /// <summary>
        /// Always true here, unlike Unity, which checks the controller for the state.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => true;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public float GetLayerWeight(int layerIndex) => m_LayerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;
        /// <summary>
        /// Does nothing here, unlike Unity, which advances the animator by deltaTime; state time
        /// follows Time.time instead.
        /// </summary>
        public void Update(float deltaTime) { }
        public void Rebind() { m_States.Clear(); }
        public void StartPlayback() { }
        public void StopPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }
        public void WriteDefaultValues() { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => Vector3.zero;
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        /// <summary>
        /// Finds nothing here, unlike Unity, which returns the controller's state machine
        /// behaviours, so a trigger cannot be reached this way.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour => null;
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get => length == 0 ? 0 : time / length; set => time = value * length; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
    }

    // Animation (legacy): its clips by name; Play marks a state playing until its length has run on the player's clock.
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationState m_Playing;
        float m_StartedAt;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public bool isPlaying
        {
            get
            {
                if (m_Playing == null) return false;
                // Only Loop keeps a state playing, where Unity also runs PingPong and ClampForever
                // on. Otherwise play ends after length / |speed| seconds, with speed floored at
                // 0.01: length 2 at speed 0.5 ends after 4 s, and at speed 0 after 200 s.
                if (m_Playing.wrapMode != WrapMode.Loop && wrapMode != WrapMode.Loop && Time.time - m_StartedAt >= m_Playing.length / Mathf.Max(0.01f, Mathf.Abs(m_Playing.speed))) m_Playing = null;
                return m_Playing != null;
            }
        }
        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name) ?? (clip != null && clip.name == name ? Add(clip, name) : null);
        AnimationState Add(AnimationClip c, string n) { var s = new AnimationState(c, n); m_States.Add(s); return s; }
        public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); Add(clip, newName); }
        /// <summary>
        /// The frame range and loop frame are ignored and the whole clip is added, unlike Unity,
        /// which cuts out those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// mode is ignored and one state plays at a time; its time stays 0, unlike Unity, where it
        /// advances.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null) return false;
            m_Playing = s; s.enabled = true; s.time = 0f; m_StartedAt = Time.time;
            return true;
        }
        /// <summary>
        /// Plays at once, unlike Unity, which waits for the playing animations to end and plays a
        /// copy of the state.
        /// </summary>
        public void PlayQueued(string animation) => Play(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation);
        public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
        /// <summary>
        /// Blend does nothing here, unlike Unity, which fades the state's weight.
        /// </summary>
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
        public void Rewind() { foreach (var s in m_States) s.time = 0f; m_StartedAt = Time.time; }
        /// <summary>
        /// Leaves the start time, so isPlaying still counts from the last Play, unlike Unity, where
        /// rewinding restarts it.
        /// </summary>
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) => isPlaying && m_Playing.name == name;
        public IEnumerator GetEnumerator() => m_States.ToList().GetEnumerator();
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; weightedMode = 0; inWeight = outWeight = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; weightedMode = 0; inWeight = outWeight = 0; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
        public int weightedMode { get; set; }
    }

    // AnimationCurve: Hermite evaluation between keys, clamped at the ends.
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => m_Keys.ToArray(); set { m_Keys.Clear(); m_Keys.AddRange(value); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); } }
        public Keyframe this[int index] => m_Keys[index];
        public int length => m_Keys.Count;
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key); m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }
        public int MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);
        /// <summary>
        /// Leaves tangents unchanged, unlike Unity, which smooths them.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }
        /// <summary>
        /// Wrap modes are ignored and times past the ends clamp, unlike Unity, which can loop or
        /// ping-pong.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            var last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < m_Keys.Count - 1; i++)
            {
                var a = m_Keys[i]; var b = m_Keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
                // inWeight, outWeight and weightedMode are unused here, unlike Unity's weighted
                // tangents.
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return last.value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_Colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_Colors.Clone(); set => m_Colors = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_Alphas.Clone(); set => m_Alphas = value.OrderBy(k => k.time).ToArray(); }
        public GradientMode mode { get; set; }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        static float Lerp<TK>(TK[] keys, float t, Func<TK, float> time, Func<TK, float> val, bool fixedMode)
        {
            if (keys.Length == 0) return 1f;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= time(keys[i]))
                    return fixedMode ? val(keys[i]) : Mathf.Lerp(val(keys[i - 1]), val(keys[i]), Mathf.InverseLerp(time(keys[i - 1]), time(keys[i]), t));
            return val(keys[keys.Length - 1]);
        }
        public Color Evaluate(float time)
        {
            bool f = mode == GradientMode.Fixed;
            return new Color(Lerp(m_Colors, time, k => k.time, k => k.color.r, f), Lerp(m_Colors, time, k => k.time, k => k.color.g, f),
                Lerp(m_Colors, time, k => k.time, k => k.color.b, f), Lerp(m_Alphas, time, k => k.time, k => k.alpha, f));
        }
    }
}
