// Stand-in for the Unity engine's AudioSource and AudioClip: no sound, but clips have a length and sources play for it.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;

        bool m_Playing;
        float m_StartedAt;

        /// <summary>
        /// True from Play until the clip's length has passed (always while looping), or Stop.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null || !isActiveAndEnabled)
                    return false;
                return loop || Time.unscaledTime - m_StartedAt < clip.length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
