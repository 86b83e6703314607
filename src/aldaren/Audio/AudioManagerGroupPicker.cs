/*
 * Empty PropertyAttribute that carries no data and only tags fields such as
 * AudioPlayer.AudioGroup.
 */
using UnityEngine;

namespace aldaren.Audio
{
    public class AudioManagerGroupPicker : PropertyAttribute
    {
        public AudioManagerGroupPicker()
        {
        }
    }
}
