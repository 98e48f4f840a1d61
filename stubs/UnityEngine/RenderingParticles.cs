// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer, plain: Play/Stop and the module values are held, playing lasts for the system's duration plus a particle's lifetime in game time; no particles are simulated.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// ParticleSystemRenderer has no members of its own in this stub, unlike Unity's, which adds
    /// settings such as renderMode and the mesh it draws.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>
    /// Unlike Unity's ParticleSystem, this stub has no Pause, particleCount or IsAlive, and it
    /// never spawns particles.
    /// </summary>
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

            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public MinMaxCurve rateOverTime { get => m_ParticleSystem.m_RateOverTime; set => m_ParticleSystem.m_RateOverTime = value; }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);

        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_PlayStart;
        private float m_StopTime;
        private float m_PausedAt;

        public EmissionModule emission => new EmissionModule(this);

        private float Elapsed => (m_Paused ? m_PausedAt : Time.time - m_PlayStart) * m_SimulationSpeed;

        public bool isEmitting
        {
            get
            {
                if (!m_Playing || m_Paused || !m_Emitting) return false;
                return m_Loop || Elapsed < m_Duration;
            }
        }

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
