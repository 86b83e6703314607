/*
 * Plays either a sound path or an AudioGroup through AudioManager at Start, after StartDelay
 * seconds, or only when Play is called. For a path, it keeps only the clip from the resolved entry
 * and applies its own Settings to the played item and its source.
 */
using UnityEngine;

namespace aldaren.Audio
{
	[AddComponentMenu("aldaren/Audio/Audio Player", -1)]
	[HelpURL("https://audiodocs.example/docs/audiomanager/audioplayer_component/")]
	public class AudioPlayer : MonoBehaviour
	{
		public enum StartMode
		{
			Start,
			Delayed,
			Manual
		}

		public StartMode Mode;
		public int StartDelay;
		public bool KeepPlayingOnSceneChange;
		public AudioItem AudioItem;

		//------Clip Section------//
		#region Clip Section
		[AudioManagerSoundPicker] public string audioPath;
		public bool PlayGroup;
		[AudioManagerGroupPicker]
		public AudioGroup AudioGroup;
		public AudioClipSettings Settings;
		#endregion
		public void Play()
		{
			// Which branch runs depends on whether AudioGroup is assigned.
			if(AudioGroup == null)
			{
				AudioItem = AudioManager.PlayPath(audioPath);
				// Only the clip comes from the lookup; all other values come from this component's
				// Settings, reapplied to the source that is already playing.
				Settings.Clip = AudioItem.AudioClipSettings.Clip;
				AudioItem.AudioClipSettings = Settings;
				AudioManager.UpdateSourceSettings(AudioItem.Source, Settings);
			} else
			{
				AudioItem = AudioManager.PlayGroup(AudioGroup);
			}
		}
		private void Awake()
		{
			if (KeepPlayingOnSceneChange)
			{
				DontDestroyOnLoad(this);
			}
		}
		private void Start()
		{
			if (Mode == StartMode.Start)
			{
				Play();
			}
			if (Mode == StartMode.Delayed)
			{
				// Invoke calls Play by name after StartDelay seconds; Manual mode never calls Play
				// here.
				Invoke("Play", StartDelay);
			}
		}
		private void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "AudioSource Gizmo");
		}
	}
}
