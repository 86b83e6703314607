/*
 * Static front end over the scene's AudioManagerComponent singleton. It looks up sounds and groups
 * by name, plays them on pooled AudioSources, and stops, pauses or resumes pool sources. Most
 * methods throw when no instance exists. Playback goes through PlaySound(AudioClipSettings, ...),
 * which wraps the settings in an AudioItem, gets a source from the component and copies the
 * settings onto it. In sequence mode PlayGroup schedules a coroutine on the component that fades
 * the item out near the clip's end and calls PlayGroup again, so the group's CurrentIndex is
 * shared state advanced across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace aldaren.Audio
{
	public static class AudioManager
	{
		private static AudioManagerComponent Instance => AudioManagerComponent.Instance;

		/// <summary>
		/// AudioManager audio groups
		/// </summary>
		public static List<AudioGroup> AudioGroups => Instance.AudioGroups;
		/// <summary>
		/// AudioManager sounds
		/// </summary>
		public static List<AudioClipSettings> Sounds => Instance.Sounds;

		/// <summary>
		/// Matches sources whose current clip is this exact clip object.
		/// </summary>
		public static List<AudioSource> GetAllAudioSources(AudioClip clip)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			return Instance.AudioPool.FindAll(s => s.clip == clip);
		}
		/// <summary>
		/// Requires every pool source to carry an AudioItemComponent; sources with no AudioItem are
		/// skipped.
		/// </summary>
		public static List<AudioSource> GetAllAudioSources(AudioGroup audioGroup)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			return Instance.AudioPool.FindAll(s => s.GetComponent<AudioItemComponent>().AudioItem != null && s.GetComponent<AudioItemComponent>().AudioItem.Group == audioGroup);
		}
		/// <summary>
		/// Play a audio group with a specefied position
		/// </summary>
		/// <param name="audioGroup"></param>
		/// <param name="pos"></param>
		public static AudioItem PlayGroup(AudioGroup audioGroup, Vector3 pos = default, bool simulate = false)
		{
			return PlayGroup(audioGroup.Name, pos, simulate);
		}
		/// <summary>
		/// Play a audio group with a specefied position
		/// </summary>
		/// <param name="group"></param>
		/// <param name="pos"></param>
		public static AudioItem PlayGroup(string group, Vector3 pos = default, bool simulate = false)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			// Lookup is by name, so when names are duplicated the first group in the list is used.
			AudioGroup audioGroup = GetGroupByName(group);
			if (!audioGroup)
			{
				Debug.LogError("'" + group + "' is not added to the AudioManager.");
				return null;
			}
			if (audioGroup.Clips == null || audioGroup.Clips.Count == 0)
			{
				Debug.LogWarning("No clips is assigned to the group called '" + audioGroup.Name + "'");
				return null;
			}
			AudioItem ret = null;
			if (audioGroup)
			{
				// Wraps CurrentIndex back to 0 when it points past the clip list, for example
				// after clips were removed.
				if (audioGroup.CurrentIndex >= audioGroup.Clips.Count)
				{
					audioGroup.CurrentIndex = 0;
				}
				if (audioGroup.PlayMode == Mode.Random)
				{
					// The integer Range excludes its upper bound, so the index runs from 0 to
					// Count-1.
					int randomIndex = UnityEngine.Random.Range(0, audioGroup.Clips.Count);
					AudioClipSettings settings = audioGroup.Clips[randomIndex];
					if (settings.Clip != null)
					{
						// The group's stored settings object is changed in place: its Name and
						// mixer group are overwritten before playing.
						settings.Name = settings.Clip.name;
						settings.AudioMixerGroup = audioGroup.AudioMixerGroup;
						ret = PlaySound(settings, pos, simulate);
						Debug.Log(ret);
						ret.Group = audioGroup;
						if (ret.Source)
						{
							// The group's Loop flag overrides the clip's Loop, which
							// UpdateSourceSettings copied onto the source.
							ret.Source.loop = audioGroup.Loop;
						}
					}
					else throw new Exception("No clip was assigned.");
				}
				else if (audioGroup.PlayMode == Mode.Sequence)
				{
					// Sequence mode plays the clip at CurrentIndex; there is no null-clip check
					// here.
					AudioClipSettings settings = audioGroup.Clips[audioGroup.CurrentIndex];
					settings.Name = settings.Clip.name;
					settings.AudioMixerGroup = audioGroup.AudioMixerGroup;
					ret = PlaySound(settings, pos, simulate);
					ret.Group = audioGroup;
					// Runs once the clip's time is up, or earlier by CrossFadeDuration when
					// cross-fading; e.g. a 10 s clip with a 2 s cross-fade fires at 8 s, so the
					// next clip fades in while this one fades out.
					Instance.StartCoroutine(RunLater(() => {
						// An item stopped before its clip ended ends the sequence.
						if (ret.Status == AudioStatus.Stopped) return;
						ret.FadeOut(audioGroup.CrossFadeDuration);
						if (!simulate)
						{
							// Without a cross-fade the source is reset at once instead of waiting
							// for the fade to end.
							if (!audioGroup.CrossFade) Instance.ResetSource(ret.Source);
						}
						audioGroup.CurrentIndex++;
						if (audioGroup.CurrentIndex >= audioGroup.Clips.Count)
						{
							audioGroup.CurrentIndex = 0;
							// After the last clip the index returns to 0, and the sequence
							// restarts only when the group loops; the restart plays without
							// FadeIn.
							if (audioGroup.Loop)
							{
								PlayGroup(group, pos);
							}
						}
						else
						{
							// Mid-sequence, the next clip starts with a fade-in of the same
							// duration as the fade-out above.
							PlayGroup(group, pos).FadeIn(audioGroup.CrossFadeDuration);
						}
					}, audioGroup.CrossFade ? ret.AudioClipSettings.Clip.length - audioGroup.CrossFadeDuration : ret.AudioClipSettings.Clip.length));
				}
			}
			else throw new Exception("Group with name " + group + " could not be found.");
			return ret;

		}

		/// <summary>
		/// WaitForSeconds uses scaled time, and the coroutine lives on the manager component, so it
		/// ends if that component's GameObject is deactivated or destroyed.
		/// </summary>
		static IEnumerator RunLater(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action.Invoke();
		}
		/// <summary>
		/// Deprecated, use PlayGroup
		/// </summary>
		/// <param name="group"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		[Obsolete("Play is deprecated, please use PlayGroup instead.", true)]
		public static AudioItem Play(string group, Vector3 pos = default, bool simulate = false)
		{
			return PlayGroup(group, pos, simulate);
		}
		/// <summary>
		/// Play a sound
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="loop"></param>
		/// <param name="mixerGroup"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static AudioItem PlaySound(AudioClip clip, bool loop = false, AudioMixerGroup mixerGroup = null, Vector3 pos = default)
		{
			// Any non-default position gives a fully 3D blend (1); default gives 2D (0), so
			// passing Vector3.zero explicitly also plays in 2D.
			return PlaySound(new AudioClipSettings() { Clip = clip, AudioMixerGroup = mixerGroup, Loop = loop, SpatialBlend = (pos != default ? 1 : 0) }, pos);
		}
		public static AudioItem PlaySound(string clipName, Vector3 pos = default)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			// Returns the stored settings rather than a copy, so randomized pitch or volume drawn
			// in UpdateSourceSettings is written back into that entry.
			AudioClipSettings settings = Instance.Sounds.Find(s => s.Name == clipName);
			if (settings == null)
			{
				Debug.LogWarning("Could not find the sound called '" + clipName + "'");
				return null;
			}
			return PlaySound(settings, pos);
		}
		/// <summary>
		/// When pitch or volume is randomized, the drawn value is stored back into the settings.
		/// AudioItem fades then use that value as their target volume.
		/// </summary>
		public static void UpdateSourceSettings(AudioSource source, AudioClipSettings audioClipSettings)
		{
			source.outputAudioMixerGroup = audioClipSettings.AudioMixerGroup;
			source.bypassEffects = audioClipSettings.BypassEffects;
			source.bypassListenerEffects = audioClipSettings.BypassListenerEffects;
			source.bypassReverbZones = audioClipSettings.BypassReverbZones;
			source.panStereo = audioClipSettings.StereoPan;
			source.priority = audioClipSettings.Priority;
			source.spatialBlend = audioClipSettings.SpatialBlend;
			source.loop = audioClipSettings.Loop;

			if (audioClipSettings.RandomizePitch)
			{
				// The float Range includes both MinPitch and MaxPitch.
				audioClipSettings.Pitch = UnityEngine.Random.Range(audioClipSettings.MinPitch, audioClipSettings.MaxPitch);
				source.pitch = audioClipSettings.Pitch;
			}
			else
			{
				source.pitch = audioClipSettings.Pitch;
			}
			if (audioClipSettings.RandomizeVolume)
			{
				audioClipSettings.Volume = UnityEngine.Random.Range(audioClipSettings.MinVolume, audioClipSettings.MaxVolume);
				source.volume = audioClipSettings.Volume;
			}
			else
			{
				source.volume = audioClipSettings.Volume;
			}
		}
		/// <summary>
		/// With simulate the item gets no Source and nothing plays, but it is still returned with
		/// Playing status. Null settings log a warning and return null.
		/// </summary>
		public static AudioItem PlaySound(AudioClipSettings audioClipSettings, Vector3 pos = default, bool simulate = false)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			AudioItem ret = new AudioItem();
			if (audioClipSettings == null)
			{
				Debug.LogWarning("audioClipSettings is null");
				return null;
			}
			ret.Status = AudioStatus.Playing;
			ret.AudioClipSettings = audioClipSettings;
			if (!simulate)
			{
				AudioSource source = Instance.SetupSource(ret, pos);
				ret.Source = source;
				UpdateSourceSettings(source, audioClipSettings);

				source.Play();
			}
			return ret;
		}
		/// <summary>
		/// Resolves the path with copy set, so a clone is played and the stored entry stays
		/// unchanged; a path that doesn't resolve ends in PlaySound's null warning and a null
		/// result.
		/// </summary>
		public static AudioItem PlayPath(string path, bool copy = false)
		{
			return PlaySound(GetClipSettingsAtPath(path, true));
		}
		/// <summary>
		/// "Group/Clip" finds the clip named Clip inside group Group, and any further segments are
		/// ignored. A path without a slash searches Sounds. Null comes back when the group or name
		/// isn't found.
		/// </summary>
		public static AudioClipSettings GetClipSettingsAtPath(string path, bool copy = false)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			if (path.Contains("/"))
			{
				string group = path.Split('/')[0];
				string clip = path.Split('/')[1];
				var g = AudioGroups.Find(ag => ag.Name == group);
				if (g)
				{
					if (!copy)
					{
						return g.Clips.Find(c => c.Name == clip);
					}
					else
					{
						return (AudioClipSettings)g.Clips.Find(c => c.Name == clip)?.Clone();
					}
				}
			}
			else
			{
				if (!copy)
				{
					return GetSoundSettingsByName(path);
				}
				else
				{
					return (AudioClipSettings)GetSoundSettingsByName(path)?.Clone();
				}
			}
			return null;
		}
		public static AudioGroup GetGroupByName(string groupName)
		{
			return Instance.AudioGroups.Find(a => a.Name == groupName);
		}
		/// <summary>
		/// Get sound settings by name
		/// </summary>
		/// <param name="soundName"></param>
		/// <returns></returns>
		public static AudioClipSettings GetSoundSettingsByName(string soundName)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			return Instance.Sounds.Find(s => s.Name == soundName);
		}
		/// <summary>
		/// Get clip by name
		/// </summary>
		/// <param name="soundName"></param>
		/// <returns></returns>
		public static AudioClip GetSoundByName(string soundName)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			AudioClipSettings setting = Instance.Sounds.Find(s => s.Name == soundName);
			if (setting == null) return null; return setting.Clip;
		}
		/// <summary>
		/// Stops a AudioSource
		/// </summary>
		/// <param name="source"></param>
		public static void Stop(AudioSource source)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			// Stops the source and then lets the component reset it, so it can be reused.
			source.Stop();
			Instance.ResetSource(source);
		}
		/// <summary>
		/// Stop all audio sources belonging to the specefied audioclip
		/// </summary>
		/// <param name="clip"></param>
		public static void Stop(AudioClip clip)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			GetAllAudioSources(clip).Each((i, e) =>
			{
				Stop(e);
			});
		}
		/// <summary>
		/// Stop all audio sources(even what may not have been created from AudioManager)
		/// </summary>
		public static void StopAll()
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			Instance.AudioPool.Each((i, e) =>
			{
				Stop(e);
			});
		}
		/// <summary>
		/// Pause a AudioSource
		/// </summary>
		/// <param name="source"></param>
		public static void Pause(AudioSource source)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			// Only the AudioSource is paused; the Status of any AudioItem using it is left
			// unchanged.
			source.Pause();
		}
		/// <summary>
		/// Pause all audio sources belonging to the specefied audioclip
		/// </summary>
		/// <param name="clip"></param>
		public static void Pause(AudioClip clip)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			GetAllAudioSources(clip).Each((i, e) =>
			{
				Pause(e);
			});
		}
		/// <summary>
		/// Pause all audio sources(even what may not have been created from AudioManager)
		/// </summary>
		public static void PauseAll()
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			Instance.AudioPool.Each((i, e) =>
			{
				Pause(e);
			});
		}
		/// <summary>
		/// Resume a AudioSource
		/// </summary>
		/// <param name="source"></param>
		public static void Resume(AudioSource source)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			// Only unpauses the AudioSource; AudioItem status is left unchanged.
			source.UnPause();
		}
		/// <summary>
		/// Resume all audio sources beloning to the specefied audioclip
		/// </summary>
		/// <param name="clip"></param>
		public static void Resume(AudioClip clip)
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			GetAllAudioSources(clip).Each((i, e) =>
			{
				Resume(e);
			});
		}
		/// <summary>
		/// Resume all audio sources(even what may not have been created from AudioManager)
		/// </summary>
		public static void ResumeAll()
		{
			if (!Instance)
				throw new Exception("Could'nt find a AudioManager in the scene.");
			Instance.AudioPool.Each((i, e) =>
			{
				Resume(e);
			});
		}
		public static string version = "2.3.0";
	}
}
