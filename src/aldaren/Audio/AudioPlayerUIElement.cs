/*
 * Two pointer-event components that play UI sounds on click, enter and exit. The first delegates
 * to three AudioPlayer components, and the second plays sound paths directly through
 * AudioManager.PlayPath. Both skip the sound when the object has a Selectable that is not
 * interactable, and always play when it has no Selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace aldaren.Audio
{
	public class AudioPlayerUIElement : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[HideInInspector]
		public AudioItem AudioItem;
		public AudioPlayer PointerClickAudioPlayer;
		public AudioPlayer PointerEnterAudioPlayer;
		public AudioPlayer PointerExitAudioPlayer;

		Selectable _selectable;
		void Awake()
		{
			_selectable = GetComponent<Selectable>();
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			// The matching AudioPlayer must be assigned, and its own settings decide what is
			// heard.
			PointerClickAudioPlayer.Play();
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			PointerEnterAudioPlayer.Play();
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			PointerExitAudioPlayer.Play();
		}
	}
	public class AudioPlayerUIElementMethod2 : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[HideInInspector]
		public AudioItem AudioItem;
		[AudioManagerSoundPicker]
		public string PointerClickAudio;
		[AudioManagerSoundPicker]
		public string PointerEnterAudio;
		[AudioManagerSoundPicker]
		public string PointerExitAudio;

		Selectable _selectable;
		void Awake()
		{
			_selectable = GetComponent<Selectable>();
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			// The path is either "Group/Clip" or a plain sound name; one that doesn't resolve logs
			// a warning and plays nothing.
			AudioManager.PlayPath(PointerClickAudio);
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			AudioManager.PlayPath(PointerEnterAudio);
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			if (_selectable)
				if (!_selectable.interactable)
					return;
			AudioManager.PlayPath(PointerExitAudio);
		}
	}
}
