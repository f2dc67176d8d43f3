// Stand-in for Unity's AudioSource, AudioClip, AudioListener and audio filters: play state and clip time, no sound (engine stand-in; see README).
using System;

namespace UnityEngine
{
    // Unity's values.
    public enum AudioReverbPreset { Off = 0, Cave = 9, Hallway = 13, User = 27 }

    public partial class AudioClip : Object
    {
        internal AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The stream argument is ignored here; in Unity it makes the clip produce its samples
            // while playing rather than hold them.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        // Sizes from a WAV header (channels, rate, bits, data size); other files give an empty clip.
        internal void ReadWav(byte[] d)
        {
            if (d == null || d.Length < 12 || d[0] != 'R' || d[1] != 'I' || d[2] != 'F' || d[3] != 'F')
            {
                return;
            }
            int bits = 16;
            for (int i = 12; i + 8 <= d.Length; )
            {
                string id = System.Text.Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt " && i + 24 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, i + 10);
                    frequency = BitConverter.ToInt32(d, i + 12);
                    bits = BitConverter.ToInt16(d, i + 22);
                }
                else if (id == "data")
                {
                    samples = size / Math.Max(1, channels * bits / 8);
                    return;
                }
                i += 8 + size + (size & 1);
            }
        }
    }

    public static partial class AudioListener
    {
        static AudioListener()
        {
            Engine.Resetting += () => { volume = 1f; pause = false; };
        }

        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Plays in real (unscaled) time, as Unity's audio does; isPlaying stays true until the clip's end unless it loops.
    public partial class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return playing; } }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            if (AudioListener.pause && !ignoreListenerPause)
            {
                return;
            }
            if (!playing)
            {
                return;
            }
            // The absolute pitch is used, so a negative pitch still moves time forward here,
            // whereas Unity plays the clip backwards.
            time += Time.unscaledDeltaTime * Math.Abs(pitch);
            float len = clip != null ? clip.length : 0f;
            if (time >= len)
            {
                if (loop && len > 0f)
                {
                    time %= len;
                }
                else
                {
                    playing = false;
                    time = 0f;
                }
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            time = 0f;
        }

        public void Stop() { playing = false; time = 0f; }
    }

    public partial class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
    }

    public partial class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public partial class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public partial class AudioDistortionFilter : Behaviour
    {
        public float distortionLevel { get; set; } = 0.5f;
    }
}
