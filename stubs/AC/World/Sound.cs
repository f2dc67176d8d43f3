// Stand-in for Adventure Creator's audio: Sound, Soundtrack (a music channel over MusicStorage tracks), MusicStorage, SoundtrackData (AC stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    // Plays clips on its AudioSource at its relative volume, with fades over time.
    public partial class Sound : MonoBehaviour
    {
        public SoundType soundType = SoundType.SFX;
        public float relativeVolume = 1f;
        public AudioSource audioSource;
        protected float fadeFrom, fadeTo = 1f, fadeTime, fadeElapsed, fadeVolume = 1f;
        protected bool stopAfterFade;
        float volumeFrom, volumeTo = 1f, volumeTime, volumeElapsed;
        bool changingVolume;

        public AudioSource GetAudioSource()
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
                if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.playOnAwake = false;
            }
            return audioSource;
        }

        public AudioClip CurrentClip
        {
            get { return GetAudioSource().clip; }
            set { GetAudioSource().clip = value; }
        }

        public void Play()
        {
            fadeVolume = 1f;
            fadeTime = 0f;
            stopAfterFade = false;
            ForceUpdateVolume();
            GetAudioSource().Play();
        }

        public void Play(AudioClip clip, bool loop = false, int samplePoint = 0)
        {
            AudioSource source = GetAudioSource();
            source.clip = clip;
            source.loop = loop;
            Play();
            if (clip != null && clip.frequency > 0) source.time = (float)samplePoint / clip.frequency;
        }

        public void Play(bool loop)
        {
            GetAudioSource().loop = loop;
            Play();
        }

        public void FadeIn(float time, bool loop, int samplePoint = 0)
        {
            AudioSource source = GetAudioSource();
            source.loop = loop;
            source.Play();
            if (source.clip != null && source.clip.frequency > 0) source.time = (float)samplePoint / source.clip.frequency;
            StartFade(0f, 1f, time, false);
        }

        public void FadeOut(float time)
        {
            StartFade(fadeVolume, 0f, time, true);
        }

        protected void StartFade(float from, float to, float time, bool stopAtEnd)
        {
            fadeFrom = from;
            fadeTo = to;
            fadeTime = time;
            fadeElapsed = 0f;
            stopAfterFade = stopAtEnd;
            fadeVolume = time > 0f ? from : to;
            if (time <= 0f && stopAtEnd) GetAudioSource().Stop();
            ForceUpdateVolume();
        }

        public bool IsFading() { return fadeTime > 0f && fadeElapsed < fadeTime; }

        // Changes the relative volume to the value over the time.
        public void ChangeRelativeVolume(float newVolume, float changeTime = 0f)
        {
            if (changeTime <= 0f)
            {
                relativeVolume = newVolume;
                changingVolume = false;
                ForceUpdateVolume();
                return;
            }
            volumeFrom = relativeVolume;
            volumeTo = newVolume;
            volumeTime = changeTime;
            volumeElapsed = 0f;
            changingVolume = true;
        }

        public void SetVolume(float volume)
        {
            relativeVolume = volume;
            ForceUpdateVolume();
        }

        // Relative volume × fade, then the game's own volume rule (Sound.Game.cs).
        public virtual float GetVolume()
        {
            // Only the relative volume, the fade and the game's hook are multiplied here.
            // Adventure Creator also scales a Sound by the player's music, SFX or speech volume
            // from its Options, and this stub leaves that out.
            float volume = relativeVolume * fadeVolume;
            ApplyGameVolume(ref volume);
            return volume;
        }

        partial void ApplyGameVolume(ref float volume);

        public void ForceUpdateVolume()
        {
            GetAudioSource().volume = GetVolume();
        }

        public bool IsPlaying() { return audioSource != null && audioSource.isPlaying; }

        public bool IsPlayingClip(AudioClip clip) { return IsPlaying() && audioSource.clip == clip; }

        public void Stop()
        {
            fadeTime = 0f;
            if (audioSource != null) audioSource.Stop();
        }

        protected virtual void Update()
        {
            float dt = Time.unscaledDeltaTime;
            if (changingVolume)
            {
                volumeElapsed += dt;
                relativeVolume = Mathf.Lerp(volumeFrom, volumeTo, Mathf.Clamp01(volumeElapsed / volumeTime));
                changingVolume = volumeElapsed < volumeTime;
            }
            if (fadeTime > 0f && fadeElapsed < fadeTime)
            {
                fadeElapsed += dt;
                fadeVolume = Mathf.Lerp(fadeFrom, fadeTo, Mathf.Clamp01(fadeElapsed / fadeTime));
                if (fadeElapsed >= fadeTime && stopAfterFade)
                {
                    GetAudioSource().Stop();
                    stopAfterFade = false;
                }
            }
            if (audioSource != null) audioSource.volume = GetVolume();
        }
    }

    // A music track: its ID and clip (loaded by name from a bundle when not set).
    [System.Serializable]
    public partial class MusicStorage
    {
        public int ID;
        public AudioClip audioClip;
        public string audioClipName = "";
    }

    // What a channel saves: the track playing, where, whether it loops, the queue left and the volume.
    [System.Serializable]
    public partial class SoundtrackData
    {
        public int trackID = -1;
        public bool isPlaying;
        public bool loop;
        public float time;
        public float channelVolume = 1f;
        public int lastTrackID = -1;
        public float lastTime;
        public int[] queue = new int[0];
        public bool[] queueLoops = new bool[0];
    }

    // A music channel: plays tracks by ID (now, or queued after the current one), crossfades, stops with a fade, remembers where it stopped.
    public partial class Soundtrack : Sound
    {
        protected List<MusicStorage> storages = new List<MusicStorage>();
        protected AssetBundle assetBundle;
        readonly List<KeyValuePair<int, bool>> queue = new List<KeyValuePair<int, bool>>();
        readonly Dictionary<int, float> playedTimes = new Dictionary<int, float>();
        int currentTrackID = -1;
        bool currentLoop;
        int lastTrackID = -1;
        float lastTime;
        float channelVolume = 1f, channelFrom = 1f, channelTo = 1f, channelTime, channelElapsed;

        public void SetAssetBundle(AssetBundle bundle) { assetBundle = bundle; }
        public void SetStorages(List<MusicStorage> newStorages) { storages = newStorages ?? new List<MusicStorage>(); }

        MusicStorage GetStorage(int trackID)
        {
            MusicStorage s = storages.FirstOrDefault(x => x != null && x.ID == trackID);
            if (s != null && s.audioClip == null && assetBundle != null && !string.IsNullOrEmpty(s.audioClipName))
            {
                s.audioClip = assetBundle.LoadAsset<AudioClip>(s.audioClipName);
            }
            return s;
        }

        public override float GetVolume() { return base.GetVolume() * channelVolume; }

        // Plays the track (queued after the current one when isQueued and something plays); returns the fade time.
        public float Play(int trackID, bool loop, bool isQueued, float fadeTime, bool resumeIfPlayedBefore = false, float startFromSeconds = 0f, float loopingOverlapTime = 0f)
        {
            if (isQueued && IsPlaying())
            {
                queue.Add(new KeyValuePair<int, bool>(trackID, loop));
                return 0f;
            }
            queue.Clear();
            return StartTrack(trackID, loop, fadeTime, resumeIfPlayedBefore, startFromSeconds);
        }

        /// <summary>
        /// In this stub Crossfade does exactly what Play does: it cuts the old track and fades the
        /// new one in from silence. Adventure Creator instead fades the old track out while the new
        /// one fades in. Like Play, this method ignores loopingOverlapTime.
        /// </summary>
        public float Crossfade(int trackID, bool loop, bool isQueued, float fadeTime, bool resumeIfPlayedBefore = false, float startFromSeconds = 0f, float loopingOverlapTime = 0f)
        {
            if (isQueued && IsPlaying())
            {
                queue.Add(new KeyValuePair<int, bool>(trackID, loop));
                return 0f;
            }
            queue.Clear();
            return StartTrack(trackID, loop, fadeTime, resumeIfPlayedBefore, startFromSeconds);
        }

        float StartTrack(int trackID, bool loop, float fadeTime, bool resume, float startFromSeconds)
        {
            MusicStorage storage = GetStorage(trackID);
            if (storage == null || storage.audioClip == null)
            {
                return 0f;
            }
            RememberCurrent();
            AudioSource source = GetAudioSource();
            source.clip = storage.audioClip;
            source.loop = loop;
            source.Play();
            source.time = resume && playedTimes.TryGetValue(trackID, out float t) ? t : startFromSeconds;
            currentTrackID = trackID;
            currentLoop = loop;
            StartFade(fadeTime > 0f ? 0f : 1f, 1f, fadeTime, false);
            return fadeTime;
        }

        void RememberCurrent()
        {
            if (IsPlaying() && currentTrackID >= 0)
            {
                playedTimes[currentTrackID] = audioSource.time;
                lastTrackID = currentTrackID;
                lastTime = audioSource.time;
            }
        }

        // Plays again the track that was stopped last (from its start, or where it was); returns the fade time.
        public float ResumeLastQueue(float fadeTime, bool playFromStart)
        {
            if (lastTrackID < 0) return 0f;
            int track = lastTrackID;
            float at = playFromStart ? 0f : lastTime;
            return StartTrack(track, currentLoop, fadeTime, false, at);
        }

        // Stops with a fade out (remembering the track when told to); returns the fade time.
        public float StopAllWithFadeOut(float fadeTime, bool storeCurrentIndex)
        {
            queue.Clear();
            if (!IsPlaying())
            {
                return 0f;
            }
            if (storeCurrentIndex) RememberCurrent();
            if (fadeTime <= 0f)
            {
                Stop();
                return 0f;
            }
            FadeOut(fadeTime);
            return fadeTime;
        }

        public bool IsPlaying(int trackID) { return IsPlaying() && currentTrackID == trackID; }

        public void SetChannelVolume(float volume, float time)
        {
            channelFrom = channelVolume;
            channelTo = volume;
            channelTime = time;
            channelElapsed = 0f;
            if (time <= 0f) channelVolume = volume;
            ForceUpdateVolume();
        }

        public SoundtrackData SaveData()
        {
            bool playing = IsPlaying();
            return new SoundtrackData
            {
                trackID = playing ? currentTrackID : -1,
                isPlaying = playing,
                loop = currentLoop,
                time = playing ? audioSource.time : 0f,
                channelVolume = channelTo,
                lastTrackID = lastTrackID,
                lastTime = lastTime,
                queue = queue.Select(q => q.Key).ToArray(),
                queueLoops = queue.Select(q => q.Value).ToArray(),
            };
        }

        public void LoadData(SoundtrackData data)
        {
            Stop();
            queue.Clear();
            if (data == null) return;
            channelVolume = channelTo = data.channelVolume;
            lastTrackID = data.lastTrackID;
            lastTime = data.lastTime;
            if (data.isPlaying && data.trackID >= 0)
            {
                StartTrack(data.trackID, data.loop, 0f, false, data.time);
            }
            int[] ids = data.queue ?? new int[0];
            for (int i = 0; i < ids.Length; i++)
            {
                queue.Add(new KeyValuePair<int, bool>(ids[i], data.queueLoops != null && i < data.queueLoops.Length && data.queueLoops[i]));
            }
        }

        protected override void Update()
        {
            base.Update();
            if (channelElapsed < channelTime)
            {
                channelElapsed += Time.unscaledDeltaTime;
                channelVolume = Mathf.Lerp(channelFrom, channelTo, Mathf.Clamp01(channelElapsed / channelTime));
                ForceUpdateVolume();
            }
            if (!IsPlaying() && queue.Count > 0 && audioSource != null && !IsFading())
            {
                KeyValuePair<int, bool> next = queue[0];
                queue.RemoveAt(0);
                StartTrack(next.Key, next.Value, 0f, false, 0f);
            }
        }
    }

    public enum SoundAction { Play, FadeIn, FadeOut, Stop }

    // The AC action that plays, fades or stops a Sound (the game's ActionSoundExt derives from it).
    public partial class ActionSound : Action
    {
        public int constantID;
        public int parameterID = -1;
        public Sound soundObject;
        public AudioClip audioClip;
        public int audioClipParameterID = -1;
        public SoundAction soundAction = SoundAction.Play;
        public float fadeTime;
        public bool loop;
        public bool ignoreIfPlaying;
        public bool affectChildren;
        protected Sound runtimeSound;

        public override ActionCategory category { get { return ActionCategory.Sound; } }
        public override string title { get { return "Play"; } }

        public override void AssignValues(List<ActionParameter> parameters)
        {
            runtimeSound = AssignComponent<Sound>(parameters, parameterID, constantID, soundObject);
            audioClip = AssignObject<AudioClip>(parameters, audioClipParameterID, audioClip);
            base.AssignValues(parameters);
        }
    }
}
