using System.Collections.Generic;
using UnityEngine;

namespace aldaren.Audio
{
	/// <summary>
	/// The scene's one audio manager: the sounds and groups that AudioManager plays, and a pool of
	/// AudioSources, each carrying an AudioItemComponent. A freed source stays in the pool.
	/// </summary>
	public class AudioManagerComponent : MonoBehaviour
	{
		public static AudioManagerComponent Instance;

		public List<AudioClipSettings> Sounds = new List<AudioClipSettings>();
		public List<AudioGroup> AudioGroups = new List<AudioGroup>();
		public List<AudioSource> AudioPool = new List<AudioSource>();

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Takes a free pooled source (not playing, and not held by a paused item), else makes a new
		/// one, and gives it the item's clip at pos.
		/// </summary>
		public AudioSource SetupSource(AudioItem item, Vector3 pos)
		{
			AudioSource source = AudioPool.Find(s => !s.isPlaying && s.GetComponent<AudioItemComponent>().AudioItem?.Status != AudioStatus.Paused);
			if (source == null)
			{
				GameObject go = new GameObject("AudioSource");
				source = go.AddComponent<AudioSource>();
				go.AddComponent<AudioItemComponent>();
				AudioPool.Add(source);
			}
			source.transform.position = pos;
			source.clip = item.AudioClipSettings.Clip;
			source.GetComponent<AudioItemComponent>().AudioItem = item;
			return source;
		}

		/// <summary>
		/// Frees the source for reuse. A simulated item has no source, and then this does nothing.
		/// </summary>
		public void ResetSource(AudioSource source)
		{
			if (source)
			{
				source.GetComponent<AudioItemComponent>().AudioItem = null;
			}
		}
	}
}
