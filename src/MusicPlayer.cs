/*
 * Starts the looping ambience sound silent at Start, fades it to full volume over two seconds, and
 * stops it on destroy.
 */
using DG.Tweening;
using aldaren.Audio;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public AudioItem audioItem;
    
    private void Start()
    {
        Debug.Log("STart!");
        audioItem = AudioManager.PlaySound("ambience");
        audioItem.Source.loop = true;
        audioItem.Source.volume = 0f;
        audioItem.Source.DOFade(1f, 2f);
    }

    private void OnDestroy()
    {
        audioItem?.Stop();
    }
}
