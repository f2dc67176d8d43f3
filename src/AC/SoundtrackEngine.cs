/*
 * Runs a set of music channels that persist across scene loads, each a Soundtrack component on its
 * own child object. On Awake it starts loading the asset bundle asynchronously and fills in each
 * storage's missing clip by name. Channels are created only when first requested by index, and
 * each receives the bundle and the storage list. The public play, crossfade, stop, volume and
 * query methods look up the channel and pass the call to it. Subclasses supply the channel limit,
 * bundle path and storages, and use the protected save and load methods to turn all channel state
 * into an array indexed by channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
namespace AC
{
	public abstract class SoundtrackEngine : MonoBehaviour
	{
		//---------------------------------------------//
		//-----------Serialized variables--------------//
		//---------------------------------------------//
		public GameObject ChannelPrefab;
		//---------------------------------------------//
		//-------------Private variables---------------//
		//---------------------------------------------//
		readonly List<Soundtrack> channels = new List<Soundtrack>();
		/// <summary>
		/// Stays null until LoadAssetsRoutine finishes, or for good if the load fails; channels
		/// created before then get a null bundle and an error is logged.
		/// </summary>
		private AssetBundle assetBundle;
		//---------------------------------------------//
		//------------Properties and abstracts---------//
		//---------------------------------------------//
		protected abstract int MaxChannels { get; }
		protected abstract string AssetBundlePath { get; }
		// List of MusicStorage instances, each one will point to a music file (or more for randomness)
		protected abstract List<MusicStorage> Storages { get; }
		//---------------------------------------------//
		//---------------Unity methods-----------------//
		//---------------------------------------------//
		void Awake()
		{
			// Keeps the engine and its child channel objects alive when scenes change, so music
			// carries on across loads.
			DontDestroyOnLoad(this);

			StartCoroutine(LoadAssetsRoutine());
		}
		//---------------------------------------------//
		//---------Private methods---------------------//
		//---------------------------------------------//
		Soundtrack GetChannel(int channelIndex)
		{
			// Valid indices run from 0 to MaxChannels - 1; an index equal to MaxChannels already
			// throws.
			if (channelIndex >= MaxChannels)
			{
				throw new Exception($"Requested channel index {channelIndex} is greater than the maximum number of channels {MaxChannels}");
			}
			// Creates every missing channel up to the requested index, so the list has no gaps.
			// For example, with 1 channel and index 3, count is 3 - 1 + 1 = 3, adding channels 1,
			// 2 and 3; an existing index gives count 0.
			for (int count = Mathf.Max(0, channelIndex - channels.Count + 1), i = 0; i < count; i++)
			{
				channels.Add(CreateChannel());
			}
			return channels[channelIndex];
		}
		Soundtrack CreateChannel()
		{
			GameObject newChannel = Instantiate(ChannelPrefab, transform, false);
			// Count is read before the new channel is added, so the name matches its index in the
			// list.
			newChannel.name = $"Channel{channels.Count}";
			Soundtrack soundtrack = newChannel.GetComponent<Soundtrack>();
			if (assetBundle == null)
			{
				Debug.LogError("AssetBundle for " + GetType().Name + " is not loaded yet!");
			}
			soundtrack.SetAssetBundle(assetBundle);
			soundtrack.SetStorages(Storages);
			return soundtrack;
		}
		//---------------------------------------------//
		//--------------Public methods-----------------//
		//---------------------------------------------//
		public float Play(int trackID, int channel, bool loop, bool isQueued, float fadeTime, bool resumeIfPlayedBefore = false, float startFromSeconds = 0f, float loopingOverlapTime = 0)
		{
			return GetChannel(channel).Play(trackID, loop, isQueued, fadeTime, resumeIfPlayedBefore, startFromSeconds, loopingOverlapTime);
		}
		public float Crossfade(int trackID, int channel, bool loop, bool isQueued, float fadeTime, bool resumeIfPlayedBefore = false, float startFromSeconds = 0f, float loopingOverlapTime = 0)
		{
			return GetChannel(channel).Crossfade(trackID, loop, isQueued, fadeTime, resumeIfPlayedBefore, startFromSeconds, loopingOverlapTime);
		}
		public float ResumeLastQueue(int channel, float fadeTime, bool playFromStart)
		{
			return GetChannel(channel).ResumeLastQueue(fadeTime, playFromStart);
		}
		public float StopAll(float fadeTime, bool storeCurrentIndex = true)
		{
			// Returns the longest fade time among all channels; Append(0f) makes Max return 0
			// instead of throwing when no channel exists yet.
			return channels.Select(channel => channel.StopAllWithFadeOut(fadeTime, storeCurrentIndex)).Append(0f).Max();
		}
		public float StopChannel(int channel, float fadeTime)
		{
			return GetChannel(channel).StopAllWithFadeOut(fadeTime, true);
		}
		public bool IsPlaying(int trackID, int channel)
		{
			return GetChannel(channel).IsPlaying(trackID);
		}
		public float ChangeVolume(int channel, float volume, float time)
		{
			GetChannel(channel).SetChannelVolume(volume, time);
			// Returns the fade time so callers can wait on it, as with the other methods.
			return time;
		}
		IEnumerator LoadAssetsRoutine()
		{
			AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, AssetBundlePath));
			yield return assetBundleRequest;
			assetBundle = assetBundleRequest.assetBundle;
			if (assetBundle == null)
			{
				ACDebug.LogWarning("Failed to load AssetBundle '" + AssetBundlePath + "'", null);
			}
			else
			{
				foreach (MusicStorage storage in Storages)
				{
					// Clips already assigned are kept; only empty ones are loaded from the bundle
					// by name.
					if (storage.audioClip == null)
					{
						storage.audioClip = assetBundle.LoadAsset<AudioClip>(storage.audioClipName);
						if (storage.audioClip == null)
						{
							ACDebug.LogWarning("Failed loading clip'" + storage.audioClipName + "'", null);
						}
					}
				}
			}
		}
		protected void LoadSoundtrackData(SoundtrackData[] soundtrackData)
		{
			foreach (Soundtrack channelSoundtrack in channels)
			{
				// Every existing channel is stopped at once, without storing its index, so nothing
				// old keeps playing; null data leaves all channels silent.
				channelSoundtrack.StopAllWithFadeOut(0, false);
			}
			if (soundtrackData == null) return;
			for (int i = 0; i < soundtrackData.Length; i++)
			{
				SoundtrackData data = soundtrackData[i];
				// Channels are created as needed, so array index i restores channel i; more
				// entries than MaxChannels throws.
				GetChannel(i).LoadData(data);
			}
		}
		protected SoundtrackData[] GetSoundtrackData()
		{
			// Array order follows channel index, which is the order LoadSoundtrackData expects.
			return channels.Select(x => x.SaveData()).ToArray();
		}
	}
}
