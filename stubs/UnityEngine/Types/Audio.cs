// Stand-in for Unity's AudioSource, AudioClip, AudioListener and audio filters: play state and clip time, no sound (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public enum AudioReverbPreset
    {
        Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar,
        CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe,
        Underwater, Drugged, Dizzy, Psychotic, User
    }

    public partial class AudioClip : Object
    {
        internal AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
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
        bool playing, paused;
        float oneShotLeft;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return (playing && !paused) || oneShotLeft > 0f; } }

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
            float dt = Time.unscaledDeltaTime * Math.Abs(pitch);
            oneShotLeft = Math.Max(0f, oneShotLeft - dt);
            if (!playing || paused)
            {
                return;
            }
            time += dt;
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
            paused = false;
            time = 0f;
        }

        public void Stop() { playing = paused = false; time = 0f; oneShotLeft = 0f; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                oneShotLeft = Math.Max(oneShotLeft, clip.length);
            }
        }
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
