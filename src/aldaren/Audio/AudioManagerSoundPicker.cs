/*
 * Empty PropertyAttribute that carries no data and only tags string fields such as
 * AudioPlayer.audioPath.
 */
using UnityEngine;

namespace aldaren.Audio
{
    public class AudioManagerSoundPicker : PropertyAttribute
    {
        public AudioManagerSoundPicker()
        {
        }
    }
}
