// Stand-in for Unity's audio (UnityEngine.AudioClip, AudioSource, UnityEngine.Audio.AudioMixerGroup/AudioMixer), plain: a source plays for its clip's length in game time, no sound.
using UnityEngine.Audio;

namespace UnityEngine.Audio
{

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;

        private AudioClip() { }

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (name == null) throw new System.NullReferenceException();
            if (lengthSamples <= 0) throw new System.ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new System.ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new System.ArgumentException("Frequency in created clip must be greater than 0");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;
        private float m_PausedPosition;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled || !m_Playing || m_Paused || m_Clip == null) return false;
                if (m_Loop) return true;
                // Playback position is measured in scaled Time.time, so timeScale slows or freezes
                // it here; Unity's audio keeps playing regardless of Time.timeScale.
                return Time.time - m_StartTime < m_Clip.length;
            }
        }

        public void Play()
        {
            // A disabled source returns silently here; Unity does not play it either, but logs a
            // warning.
            if (!isActiveAndEnabled) return;
            if (m_Paused && m_Playing)
            {
                m_Paused = false;
                m_StartTime = Time.time - m_PausedPosition;
                return;
            }
            m_Playing = m_Clip != null;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedPosition = Time.time - m_StartTime;
            m_Paused = true;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
