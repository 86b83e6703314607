/*
 * Forwards Unity's per-frame Update, in play and edit mode, to the attached AudioItem so that its
 * fades advance.
 */
using UnityEngine;

namespace aldaren.Audio
{
	[ExecuteInEditMode]
	public class AudioItemComponent : MonoBehaviour
	{

		public AudioSource s;
		
		public AudioItem AudioItem;
		void Awake()
		{
			s = GetComponent<AudioSource>();
		}
		private void Update()
		{
			if (AudioItem != null)
			{
				AudioItem.Update();
			}
		}
	}
}
