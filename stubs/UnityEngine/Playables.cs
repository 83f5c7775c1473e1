// Stand-in for the Unity engine's playables (UnityEngine.Playables: PlayableGraph, Playable, ScriptPlayable<T>,
// PlayableBehaviour, PlayableAsset, PlayableDirector, FrameData) and Timeline (UnityEngine.Timeline: TrackAsset, its
// attributes, ClipCaps, ITimelineClipAsset). A graph holds real nodes: inputs, their weights and each script playable's
// behaviour, so a mixer reads the inputs a graph connects. A director holds its asset, time and play state; it does
// not run a timeline (no track data is loaded).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// Models a playable graph as a list of nodes shared by the graph and every handle to them.
    /// Playable and ScriptPlayable wrap a node, and Connect links a source's outputs to a
    /// destination's input slots and weights. Destroying a node removes it from the graph's list. A
    /// director rebuilds a graph from its asset on Play and tears it down on Stop. Nothing advances
    /// time on its own or runs a behaviour's frame callbacks.
    /// </summary>
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }
    public enum DataStreamType { Animation = 0, Audio = 1, Texture = 2, None = 3 }

    public interface IPlayable { PlayableHandle GetHandle(); }
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
    public interface IPlayableAsset { double duration { get; } IEnumerable<PlayableBinding> outputs { get; } Playable CreatePlayable(PlayableGraph graph, GameObject owner); }
    public interface IExposedPropertyTable { void SetReferenceValue(PropertyName id, Object value); Object GetReferenceValue(PropertyName id, out bool idValid); void ClearReferenceValue(PropertyName id); }

    public struct PropertyName
    {
        readonly string m_Name;
        public PropertyName(string name) { m_Name = name; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public override string ToString() => m_Name ?? "";
    }

    public struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; set; }
    }

    internal sealed class PlayableNode
    {
        public PlayableGraph Graph;
        public object Behaviour;
        public readonly List<PlayableNode> Inputs = new List<PlayableNode>();
        public readonly List<float> Weights = new List<float>();
        public readonly List<PlayableNode> Outputs = new List<PlayableNode>();
        public double Time, Duration = double.MaxValue, Speed = 1;
        public PlayState State = PlayState.Playing;
        public bool Done, Destroyed;
    }

    public struct PlayableHandle
    {
        internal PlayableNode m_Node;
        public static PlayableHandle Null => default;
        public bool IsValid() => m_Node != null && !m_Node.Destroyed;
    }

    public struct FrameData
    {
        public enum EvaluationType { Evaluate = 0, Playback = 1 }
        public ulong frameId { get; set; }
        public float deltaTime { get; set; }
        public float weight { get; set; }
        public float effectiveWeight { get; set; }
        public float effectiveSpeed { get; set; }
        public EvaluationType evaluationType { get; set; }
        public bool seekOccurred { get; set; }
        public bool timeLooped { get; set; }
        public bool timeHeld { get; set; }
        public PlayableOutput output { get; set; }
        public PlayState effectivePlayState { get; set; }
    }

    public struct PlayableOutput
    {
        internal object m_Target;
        public static PlayableOutput Null => default;
        public bool IsOutputNull() => m_Target == null;
        public bool IsOutputValid() => m_Target != null;
        public object GetUserData() => m_Target;
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        internal PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }
        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.NewNode(null, inputCount));
        public PlayableHandle GetHandle() => new PlayableHandle { m_Node = m_Node };
        public bool IsValid() => m_Node != null && !m_Node.Destroyed;
        public bool IsNull() => m_Node == null;
        public PlayableGraph GetGraph() => m_Node.Graph;
        public int GetInputCount() => m_Node.Inputs.Count;
        public void SetInputCount(int value) { while (m_Node.Inputs.Count < value) { m_Node.Inputs.Add(null); m_Node.Weights.Add(0f); } while (m_Node.Inputs.Count > value) { m_Node.Inputs.RemoveAt(m_Node.Inputs.Count - 1); m_Node.Weights.RemoveAt(m_Node.Weights.Count - 1); } }
        public int GetOutputCount() => m_Node.Outputs.Count;
        public Playable GetInput(int inputPort) => new Playable(m_Node.Inputs[inputPort]);
        public Playable GetOutput(int outputPort) => new Playable(m_Node.Outputs[outputPort]);
        public float GetInputWeight(int inputIndex) => m_Node.Weights[inputIndex];
        public void SetInputWeight(int inputIndex, float weight) => m_Node.Weights[inputIndex] = weight;
        public void SetInputWeight(Playable input, float weight) { int i = m_Node.Inputs.IndexOf(input.m_Node); if (i >= 0) m_Node.Weights[i] = weight; }
        public double GetTime() => m_Node.Time;
        public void SetTime(double value) => m_Node.Time = value;
        public double GetDuration() => m_Node.Duration;
        public void SetDuration(double value) => m_Node.Duration = value;
        public double GetSpeed() => m_Node.Speed;
        public void SetSpeed(double value) => m_Node.Speed = value;
        public PlayState GetPlayState() => m_Node.State;
        public void Play() => m_Node.State = PlayState.Playing;
        public void Pause() => m_Node.State = PlayState.Paused;
        public bool IsDone() => m_Node.Done;
        public void SetDone(bool value) => m_Node.Done = value;
        public Type GetPlayableType() => m_Node.Behaviour == null ? typeof(Playable) : typeof(ScriptPlayable<>).MakeGenericType(m_Node.Behaviour.GetType());
        public bool IsPlayableOfType<T>() where T : struct, IPlayable => GetPlayableType() == typeof(T);
        public void Destroy() => m_Node.Graph.DestroyPlayable(this);
        public bool Equals(Playable other) => m_Node == other.m_Node;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        internal PlayableNode m_Node;
        internal ScriptPlayable(PlayableNode node) { m_Node = node; }
        public static ScriptPlayable<T> Null => default;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);
        // The template is copied, as Unity clones the behaviour it is given.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var behaviour = template == null ? new T() : (T)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(template, null);
            var p = new ScriptPlayable<T>(graph.NewNode(behaviour, inputCount));
            behaviour.OnPlayableCreate(p);
            return p;
        }
        public T GetBehaviour() => m_Node?.Behaviour as T;
        public PlayableHandle GetHandle() => new PlayableHandle { m_Node = m_Node };
        public bool IsValid() => m_Node != null && !m_Node.Destroyed;
        public PlayableGraph GetGraph() => m_Node.Graph;
        public int GetInputCount() => ((Playable)this).GetInputCount();
        public void SetInputCount(int value) => ((Playable)this).SetInputCount(value);
        public Playable GetInput(int inputPort) => ((Playable)this).GetInput(inputPort);
        public float GetInputWeight(int inputIndex) => ((Playable)this).GetInputWeight(inputIndex);
        public void SetInputWeight(int inputIndex, float weight) => ((Playable)this).SetInputWeight(inputIndex, weight);
        public double GetTime() => m_Node.Time;
        public void SetTime(double value) => m_Node.Time = value;
        public double GetDuration() => m_Node.Duration;
        public void SetDuration(double value) => m_Node.Duration = value;
        public void SetSpeed(double value) => m_Node.Speed = value;
        public PlayState GetPlayState() => m_Node.State;
        public void Play() => m_Node.State = PlayState.Playing;
        public void Pause() => m_Node.State = PlayState.Paused;
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Node);
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_Node != null && !(playable.m_Node.Behaviour is T)) throw new InvalidCastException($"Can't cast playable to ScriptPlayable<{typeof(T).Name}>");
            return new ScriptPlayable<T>(playable.m_Node);
        }
        public bool Equals(ScriptPlayable<T> other) => m_Node == other.m_Node;
        public override bool Equals(object obj) => obj is ScriptPlayable<T> p && Equals(p);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
    }

    public struct PlayableGraph
    {
        internal sealed class Data { public string Name; public readonly List<PlayableNode> Nodes = new List<PlayableNode>(); public bool Playing; public DirectorUpdateMode Mode = DirectorUpdateMode.GameTime; public IExposedPropertyTable Resolver; }
        internal Data m_Data;
        public static PlayableGraph Create() => Create(null);
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new Data { Name = name } };
        internal PlayableNode NewNode(object behaviour, int inputCount)
        {
            var n = new PlayableNode { Graph = this, Behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.Inputs.Add(null); n.Weights.Add(0f); }
            m_Data.Nodes.Add(n);
            return n;
        }
        public bool IsValid() => m_Data != null;
        public bool IsPlaying() => m_Data != null && m_Data.Playing;
        /// <summary>
        /// Always false here; Unity reports true once every playable is done.
        /// </summary>
        public bool IsDone() => false;
        public string GetEditorName() => m_Data?.Name ?? "";
        public IExposedPropertyTable GetResolver() => m_Data.Resolver;
        public void SetResolver(IExposedPropertyTable value) => m_Data.Resolver = value;
        public int GetPlayableCount() => m_Data.Nodes.Count;
        public int GetRootPlayableCount() => m_Data.Nodes.FindAll(n => n.Outputs.Count == 0).Count;
        public Playable GetRootPlayable(int index) => new Playable(m_Data.Nodes.FindAll(n => n.Outputs.Count == 0)[index]);
        public DirectorUpdateMode GetTimeUpdateMode() => m_Data.Mode;
        public void SetTimeUpdateMode(DirectorUpdateMode value) => m_Data.Mode = value;
        public void Play() { m_Data.Playing = true; foreach (var n in m_Data.Nodes.ToArray()) (n.Behaviour as IPlayableBehaviour)?.OnGraphStart(new Playable(n)); }
        public void Stop() { m_Data.Playing = false; foreach (var n in m_Data.Nodes.ToArray()) (n.Behaviour as IPlayableBehaviour)?.OnGraphStop(new Playable(n)); }
        public void Evaluate() => Evaluate(0f);
        /// <summary>
        /// This only moves each playing node's time by deltaTime times its speed; for example,
        /// speed 2 with Evaluate(0.5f) adds 1. PrepareFrame, ProcessFrame, OnBehaviourPlay and
        /// OnBehaviourPause are never called, unlike Unity's evaluation.
        /// </summary>
        public void Evaluate(float deltaTime)
        {
            foreach (var n in m_Data.Nodes.ToArray())
                if (n.State == PlayState.Playing) n.Time += deltaTime * n.Speed;
        }
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort) where U : struct, IPlayable where V : struct, IPlayable
        {
            var src = source.GetHandle().m_Node; var dst = destination.GetHandle().m_Node;
            if (src == null || dst == null) return false;
            while (dst.Inputs.Count <= destinationInputPort) { dst.Inputs.Add(null); dst.Weights.Add(0f); }
            dst.Inputs[destinationInputPort] = src;
            src.Outputs.Add(dst);
            return true;
        }
        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            var n = input.GetHandle().m_Node;
            if (n == null || inputPort >= n.Inputs.Count || n.Inputs[inputPort] == null) return;
            n.Inputs[inputPort].Outputs.Remove(n);
            n.Inputs[inputPort] = null;
        }
        public void DestroyPlayable<U>(U playable) where U : struct, IPlayable
        {
            var n = playable.GetHandle().m_Node;
            if (n == null || n.Destroyed) return;
            (n.Behaviour as IPlayableBehaviour)?.OnPlayableDestroy(new Playable(n));
            n.Destroyed = true;
            // Neighbours keep their links to the node, so GetInput on a playable it fed then gives
            // one whose IsValid is false; Unity disconnects a destroyed playable.
            m_Data.Nodes.Remove(n);
        }
        public void DestroySubgraph<U>(U playable) where U : struct, IPlayable
        {
            var n = playable.GetHandle().m_Node;
            if (n == null) return;
            foreach (var i in n.Inputs.ToArray()) if (i != null) DestroySubgraph(new Playable(i));
            DestroyPlayable(playable);
        }
        public void Destroy() { if (m_Data == null) return; foreach (var n in m_Data.Nodes.ToArray()) DestroyPlayable(new Playable(n)); }
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareData(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public object Clone() => MemberwiseClone();
    }

    [Serializable]
    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.MaxValue;
        public virtual IEnumerable<PlayableBinding> outputs => PlayableBinding.None;
    }

    // PlayableDirector: its asset, time and play state; Play/Pause/Stop fire played/paused/stopped.
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        readonly Dictionary<string, Object> m_References = new Dictionary<string, Object>();
        PlayableGraph m_Graph;
        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;
        public PlayState state { get; private set; } = PlayState.Paused;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public PlayableAsset playableAsset { get; set; }
        public PlayableGraph playableGraph => m_Graph;
        public bool playOnAwake { get; set; } = true;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        /// <summary>
        /// Nothing advances time while playing; it changes only when set, or reset by Stop. Unity's
        /// director moves it each frame.
        /// </summary>
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public void Play() { RebuildGraph(); state = PlayState.Playing; m_Graph.Play(); played?.Invoke(this); }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode) { extrapolationMode = mode; Play(asset); }
        /// <summary>
        /// Pause leaves the graph's nodes playing, so a later Evaluate still advances their time,
        /// where Unity stops evaluating a paused director.
        /// </summary>
        public void Pause() { if (state != PlayState.Playing) return; state = PlayState.Paused; paused?.Invoke(this); }
        public void Resume() { if (state == PlayState.Playing) return; state = PlayState.Playing; played?.Invoke(this); }
        public void Stop()
        {
            bool was = m_Graph.IsValid();
            if (was) { m_Graph.Stop(); m_Graph.Destroy(); m_Graph = default; }
            state = PlayState.Paused; time = initialTime;
            if (was) stopped?.Invoke(this);
        }
        public void Evaluate() { if (m_Graph.IsValid()) m_Graph.Evaluate(); }
        public void DeferredEvaluate() => Evaluate();
        public void RebuildGraph()
        {
            if (m_Graph.IsValid()) m_Graph.Destroy();
            m_Graph = PlayableGraph.Create(name);
            m_Graph.SetResolver(this);
            if (playableAsset != null) playableAsset.CreatePlayable(m_Graph, gameObject);
        }
        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out var v) ? v : null;
        public void ClearGenericBinding(Object key) { if (key != null) m_Bindings.Remove(key); }
        public void SetReferenceValue(PropertyName id, Object value) => m_References[id.ToString()] = value;
        public Object GetReferenceValue(PropertyName id, out bool idValid) { idValid = m_References.TryGetValue(id.ToString(), out var v); return v; }
        public void ClearReferenceValue(PropertyName id) => m_References.Remove(id.ToString());
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags]
    public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, AutoScale = 40, All = -1 }
    public enum TrackBindingFlags { None = 0, AllowCreateComponent = 1, All = 1 }

    public interface ITimelineClipAsset { ClipCaps clipCaps { get; } }
    public interface IPropertyCollector
    {
        void PushActiveGameObject(GameObject gameObject);
        void PopActiveGameObject();
        void AddFromClip(AnimationClip clip);
        void AddFromName<T>(string name) where T : Component;
        void AddFromName(string name);
        void AddFromClip(GameObject obj, AnimationClip clip);
        void AddFromName<T>(GameObject obj, string name) where T : Component;
        void AddFromName(GameObject obj, string name);
        void AddFromComponent(GameObject obj, Component component);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color { get; }
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; allowAutoCreate = true; }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) { inspectedType = clipClass; this.allowAutoCreate = allowAutoCreate; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public readonly TrackBindingFlags flags;
        public TrackBindingTypeAttribute(Type type) { this.type = type; flags = TrackBindingFlags.All; }
        public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags) { this.type = type; this.flags = flags; }
    }

    public class TimelineClip
    {
        public PlayableAsset asset { get; set; }
        public double start { get; set; }
        public double duration { get; set; } = 5;
        public double end => start + duration;
        public string displayName { get; set; }
    }

    // TrackAsset: its clips; CreateTrackMixer makes a mixer with an input per clip.
    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> m_Clips = new List<TimelineClip>();
        public bool muted { get; set; }
        public IEnumerable<TimelineClip> GetClips() => m_Clips;
        public TimelineClip CreateDefaultClip() { var c = new TimelineClip(); m_Clips.Add(c); return c; }
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();
        public int outputTrackCount => m_Tracks.Count;
        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;
        public TrackAsset GetOutputTrack(int index) => m_Tracks[index];
        /// <summary>
        /// The track list is never filled here. This builds one empty node and no track mixers, and
        /// keeps PlayableAsset's duration of double.MaxValue, whereas Unity builds a mixer per
        /// track and a timeline lasts until its last clip ends.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph, 0);
    }
}
