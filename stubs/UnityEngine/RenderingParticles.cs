// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer, plain: Play/Stop and the module values are held, playing lasts for the system's duration plus a particle's lifetime in game time; no particles are simulated.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }

            public float Evaluate(float time) => Evaluate(time, 1f);

            public float Evaluate(float time, float lerpFactor) =>
                m_Mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor) : m_ConstantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public float duration { get => m_ParticleSystem.m_Duration; set => m_ParticleSystem.m_Duration = value; }
            public bool loop { get => m_ParticleSystem.m_Loop; set => m_ParticleSystem.m_Loop = value; }
            public bool playOnAwake { get => m_ParticleSystem.m_PlayOnAwake; set => m_ParticleSystem.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => m_ParticleSystem.m_StartLifetime; set => m_ParticleSystem.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => m_ParticleSystem.m_StartSpeed; set => m_ParticleSystem.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => m_ParticleSystem.m_StartSize; set => m_ParticleSystem.m_StartSize = value; }
            public MinMaxGradient startColor { get => m_ParticleSystem.m_StartColor; set => m_ParticleSystem.m_StartColor = value; }
            public float simulationSpeed { get => m_ParticleSystem.m_SimulationSpeed; set => m_ParticleSystem.m_SimulationSpeed = value; }
            public int maxParticles { get => m_ParticleSystem.m_MaxParticles; set => m_ParticleSystem.m_MaxParticles = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled { get => m_ParticleSystem.m_EmissionEnabled; set => m_ParticleSystem.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_ParticleSystem.m_RateOverTime; set => m_ParticleSystem.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => m_ParticleSystem.m_RateOverTime.constant; set { var r = m_ParticleSystem.m_RateOverTime; r.constant = value; m_ParticleSystem.m_RateOverTime = r; } }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);

        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_PlayStart;
        private float m_StopTime;
        private float m_PausedAt;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        private float Elapsed => (m_Paused ? m_PausedAt : Time.time - m_PlayStart) * m_SimulationSpeed;

        private float Lifetime => m_StartLifetime.mode == ParticleSystemCurveMode.TwoConstants ? m_StartLifetime.constantMax : m_StartLifetime.constant;

        public float time => m_Playing ? (m_Loop && m_Duration > 0f ? Elapsed % m_Duration : Mathf.Min(Elapsed, m_Duration)) : 0f;

        public bool isEmitting
        {
            get
            {
                if (!m_Playing || m_Paused || !m_Emitting) return false;
                return m_Loop || Elapsed < m_Duration;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Paused) return false;
                if (isEmitting) return true;
                float emissionEnd = m_Emitting ? m_Duration : (m_StopTime - m_PlayStart) * m_SimulationSpeed;
                return Elapsed < emissionEnd + Lifetime;
            }
        }

        public bool isPaused => m_Playing && m_Paused;

        public bool isStopped => !isPlaying && !isPaused;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (m_Paused)
            {
                m_PlayStart = Time.time - m_PausedAt;
                m_Paused = false;
            }
            else if (!isEmitting)
            {
                m_PlayStart = Time.time;
            }
            m_Playing = true;
            m_Emitting = true;
            if (withChildren) ForChildren(ps => ps.Play(false));
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            if (m_Playing && m_Emitting)
            {
                m_Emitting = false;
                m_StopTime = Time.time;
            }
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) Clear(false);
            if (withChildren) ForChildren(ps => ps.Stop(false, stopBehavior));
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            if (m_Playing && !m_Paused)
            {
                m_PausedAt = Time.time - m_PlayStart;
                m_Paused = true;
            }
            if (withChildren) ForChildren(ps => ps.Pause(false));
        }

        public void Clear() => Clear(true);

        /// <summary>Removes the particles already alive: a stopped system then stops playing at once.</summary>
        public void Clear(bool withChildren)
        {
            if (m_Playing && !m_Emitting) m_Playing = false;
            if (withChildren) ForChildren(ps => ps.Clear(false));
        }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(ps, this)) action(ps);
        }
    }
}
