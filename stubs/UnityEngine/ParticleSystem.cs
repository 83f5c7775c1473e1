// Stand-in for the Unity engine's particles (ParticleSystem and its modules, ParticleSystemRenderer): they hold their
// settings and whether they play; no particle is simulated. A system that does not loop stops once its duration has
// run on the player's clock.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Rectangle = 18 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Material trailMaterial { get; set; }
        public float sortingFudge { get; set; }
        public Vector3 pivot { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constantMax = constant; constantMin = 0; curveMultiplier = 1; curve = curveMin = curveMax = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; constant = max; curveMultiplier = 1; curve = curveMin = curveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curveMax = curve; curveMin = null; constant = constantMin = constantMax = 0; }
            public ParticleSystemCurveMode mode { get; set; }
            /// <summary>
            /// constant and constantMax are separate properties here, so setting one leaves the
            /// other unchanged; in Unity both read and write the same value.
            /// </summary>
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public float Evaluate(float time) => mode == ParticleSystemCurveMode.Constant ? constant : mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curve != null ? curve.Evaluate(time) * curveMultiplier : 0f;
            /// <summary>
            /// For TwoCurves the lerpFactor is ignored here and only curve is read; Unity blends
            /// curveMin and curveMax by the factor and scales the result by curveMultiplier.
            /// </summary>
            public float Evaluate(float time, float lerpFactor) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerpFactor) : Evaluate(time);
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = colorMax = color; colorMin = color; gradient = gradientMin = gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; color = max; gradient = gradientMin = gradientMax = null; }
            public MinMaxGradient(Gradient gradient) { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradientMax = gradient; gradientMin = null; color = colorMin = colorMax = Color.white; }
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public Color Evaluate(float time) => gradient != null ? gradient.Evaluate(time) : color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct Burst
        {
            public Burst(float time, short count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
        }

        // The modules are views on the system's settings (structs in Unity that write through to the system).
        internal sealed class Settings
        {
            public float duration = 5f, startDelay, simulationSpeed = 1f, gravityModifier, rateOverTime = 10f, rateOverDistance;
            public bool loop = true, playOnAwake = true, prewarm, emissionEnabled = true, shapeEnabled = true, useUnscaledTime;
            public int maxParticles = 1000;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f;
            public MinMaxGradient startColor = Color.white, colorOverLifetime = Color.white;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public bool colorEnabled, sizeEnabled, texEnabled, velocityEnabled, rotationEnabled, noiseEnabled, trailsEnabled;
            public MinMaxCurve sizeOverLifetime = 1f;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float shapeRadius = 1f, shapeAngle = 25f, shapeArc = 360f;
            public Vector3 shapeScale = Vector3.one, shapePosition, shapeRotation;
            public Burst[] bursts = new Burst[0];
            public int texNumTilesX = 1, texNumTilesY = 1;
        }
        internal Settings m_S = new Settings();

        public struct MainModule
        {
            internal Settings s;
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool prewarm { get => s.prewarm; set => s.prewarm = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            /// <summary>
            /// Only value.constant is stored, so a curve or a two-constant range set here becomes a
            /// single constant (the max for a range, 0 for a curve); gravityModifier, rateOverTime
            /// and rateOverDistance do the same, while Unity keeps the whole MinMaxCurve.
            /// </summary>
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value.constant; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            /// <summary>
            /// The getter reads constant, which is 0 for a curve, and the setter replaces the curve
            /// with a constant; in Unity the multiplier scales a curve and keeps its mode, and the
            /// same holds for the other Multiplier properties.
            /// </summary>
            public float startLifetimeMultiplier { get => s.startLifetime.constant; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public float startSpeedMultiplier { get => s.startSpeed.constant; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public float startSizeMultiplier { get => s.startSize.constant; set => s.startSize = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value.constant; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public bool useUnscaledTime { get => s.useUnscaledTime; set => s.useUnscaledTime = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => s.scalingMode; set => s.scalingMode = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
        }
        public struct EmissionModule
        {
            internal Settings s;
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value.constant; }
            public float rateOverTimeMultiplier { get => s.rateOverTime; set => s.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value.constant; }
            public int burstCount { get => s.bursts.Length; set => Array.Resize(ref s.bursts, value); }
            public void SetBursts(Burst[] bursts) => s.bursts = (Burst[])bursts.Clone();
            public int GetBursts(Burst[] bursts) { Array.Copy(s.bursts, bursts, Math.Min(bursts.Length, s.bursts.Length)); return s.bursts.Length; }
            public Burst GetBurst(int index) => s.bursts[index];
            public void SetBurst(int index, Burst burst) => s.bursts[index] = burst;
        }
        public struct ShapeModule
        {
            internal Settings s;
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => s.shapeType; set => s.shapeType = value; }
            public float radius { get => s.shapeRadius; set => s.shapeRadius = value; }
            public float angle { get => s.shapeAngle; set => s.shapeAngle = value; }
            public float arc { get => s.shapeArc; set => s.shapeArc = value; }
            public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
            public Vector3 position { get => s.shapePosition; set => s.shapePosition = value; }
            public Vector3 rotation { get => s.shapeRotation; set => s.shapeRotation = value; }
        }
        public struct ColorOverLifetimeModule { internal Settings s; public bool enabled { get => s.colorEnabled; set => s.colorEnabled = value; } public MinMaxGradient color { get => s.colorOverLifetime; set => s.colorOverLifetime = value; } }
        public struct SizeOverLifetimeModule { internal Settings s; public bool enabled { get => s.sizeEnabled; set => s.sizeEnabled = value; } public MinMaxCurve size { get => s.sizeOverLifetime; set => s.sizeOverLifetime = value; } public float sizeMultiplier { get => s.sizeOverLifetime.constant; set => s.sizeOverLifetime = value; } }
        public struct TextureSheetAnimationModule { internal Settings s; public bool enabled { get => s.texEnabled; set => s.texEnabled = value; } public int numTilesX { get => s.texNumTilesX; set => s.texNumTilesX = value; } public int numTilesY { get => s.texNumTilesY; set => s.texNumTilesY = value; } }
        public struct VelocityOverLifetimeModule { internal Settings s; public bool enabled { get => s.velocityEnabled; set => s.velocityEnabled = value; } }
        public struct RotationOverLifetimeModule { internal Settings s; public bool enabled { get => s.rotationEnabled; set => s.rotationEnabled = value; } }
        public struct NoiseModule { internal Settings s; public bool enabled { get => s.noiseEnabled; set => s.noiseEnabled = value; } }
        public struct TrailModule { internal Settings s; public bool enabled { get => s.trailsEnabled; set => s.trailsEnabled = value; } }

        public MainModule main => new MainModule { s = m_S };
        public EmissionModule emission => new EmissionModule { s = m_S };
        public ShapeModule shape => new ShapeModule { s = m_S };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { s = m_S };
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { s = m_S };
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule { s = m_S };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { s = m_S };
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule { s = m_S };
        public NoiseModule noise => new NoiseModule { s = m_S };
        public TrailModule trails => new TrailModule { s = m_S };

        bool m_Playing, m_Paused, m_Emitting;
        float m_StartedAt, m_PausedTime;
        int m_Count;

        // Old (pre-module) settings, still called by older files.
        public float duration => m_S.duration;
        public bool loop { get => m_S.loop; set => m_S.loop = value; }
        public bool playOnAwake { get => m_S.playOnAwake; set => m_S.playOnAwake = value; }
        public float startLifetime { get => m_S.startLifetime.constant; set => m_S.startLifetime = value; }
        public float startSpeed { get => m_S.startSpeed.constant; set => m_S.startSpeed = value; }
        public float startSize { get => m_S.startSize.constant; set => m_S.startSize = value; }
        public Color startColor { get => m_S.startColor.color; set => m_S.startColor = value; }
        public float startDelay { get => m_S.startDelay; set => m_S.startDelay = value; }
        public float playbackSpeed { get => m_S.simulationSpeed; set => m_S.simulationSpeed = value; }
        public float emissionRate { get => m_S.rateOverTime; set => m_S.rateOverTime = value; }
        public bool enableEmission { get => m_S.emissionEnabled; set => m_S.emissionEnabled = value; }
        public int maxParticles { get => m_S.maxParticles; set => m_S.maxParticles = value; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                // Only Time.time decides the end here: simulationSpeed and useUnscaledTime are not
                // applied, startLifetime counts only as its constant (0 for a curve), and
                // stopAction is never carried out. With delay 0, duration 5 and lifetime 5, the
                // system stops 10 s after Play whatever the speed, while Unity at speed 2 ends
                // sooner and then runs the stop action.
                if (m_Playing && !m_Paused && !m_S.loop && Time.time - m_StartedAt >= m_S.startDelay + m_S.duration + m_S.startLifetime.constant) { m_Playing = false; m_Emitting = false; }
                return m_Playing && !m_Paused;
            }
        }
        public bool isEmitting => isPlaying && m_Emitting;
        public bool isStopped => !m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public int particleCount => isPlaying ? m_Count : 0;
        public float time { get => m_Paused ? m_PausedTime : m_Playing ? Time.time - m_StartedAt : 0f; set { m_StartedAt = Time.time - value; m_PausedTime = value; } }

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (p.m_Paused) { p.m_Paused = false; p.m_StartedAt = Time.time - p.m_PausedTime; } else if (!p.m_Playing) p.m_StartedAt = Time.time; p.m_Playing = true; p.m_Emitting = true; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.m_Playing && !p.m_Paused) { p.m_PausedTime = p.time; p.m_Paused = true; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Count = 0; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Tree(withChildren)) p.m_Count = 0; }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { foreach (var p in Tree(withChildren)) { p.m_Paused = true; p.m_Playing = true; p.m_PausedTime = restart ? t : p.m_PausedTime + t; } }
        public void Emit(int count) { m_Count = Math.Min(m_S.maxParticles, m_Count + count); }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.isPlaying || p.m_Paused) return true; return false; }
        /// <summary>
        /// Always 0 and the array is left untouched, even when Emit or SetParticles made
        /// particleCount nonzero; Unity copies the live particles into the array and returns how
        /// many it copied.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        /// <summary>
        /// Only the count is kept and the particles' data is dropped, unlike Unity, which stores
        /// them so that GetParticles gives them back.
        /// </summary>
        public void SetParticles(Particle[] particles, int size) { m_Count = size; }
        public void SetParticles(Particle[] particles) { m_Count = particles.Length; }
    }
}
