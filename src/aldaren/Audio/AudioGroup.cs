using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace aldaren.Audio
{
    /// <summary>
    /// A collection class that can hold multiple sound effects, to create cohesion with
    /// your sound efffects. It can play back the clips differently, randomly, one by one
    /// or looping.
    ///
    /// The cross fade property will make a crosss fade happen when the loop reaches the last
    /// frame of the last clip. This is onlt applied if the "loop" setting is enabled.
    /// </summary>
    [HelpURL("https://audio-docs.example/docs/audiomanager/audio_group/")]
    [Serializable]
    public class AudioGroup : ScriptableObject
    {
        /// <summary>
        /// Name of the group
        /// </summary>
        public string Name = "";
        /// <summary>
        /// The audio clips that this Audio Group could player
        /// </summary>
        public List<AudioClipSettings> Clips = new List<AudioClipSettings>();
        /// <summary>
        /// This determines how the sounds in the categor are ordered when played
        /// back
        /// </summary>
        public Mode PlayMode;
        /// <summary>
        /// if this is not null, this will default to this mixer group
        /// </summary>
        public AudioMixerGroup AudioMixerGroup;
        /// <summary>
        /// Enable cross fade, fading out the last clip and fading in the frist clip in the
        /// list as the loop start. This will only work if the Play Mode is set to sequential.
        /// </summary>
        public bool CrossFade;
        /// <summary>
        /// The setting that decides how much time should a cross fadeing between the last, and
        /// As the loop restart, the first clip. This will only work if cross fade is enabled and
        /// the playmode is sequential. 
        /// </summary>
        public float CrossFadeDuration;
        /// <summary>
        /// If this group should loop
        /// </summary>
        public bool Loop;
        /// <summary>
        /// This value represents the index of the current sound in the clips list.
        /// Incremented when playing sounds sequentially
        /// </summary>
        public int CurrentIndex;

        /// <summary>
        /// Returns the AudioSource that you can use to stop the clip
        /// </summary>
        /// <param name="index">The index of the clip, in the list of clips. Starts at 0</param>
        /// <param name="loop">If this clip should loop or not. True is yes, false is no</param>
        /// <param name="mixerGroup">If you want to override the mixer group of this clip you can define it here</param>
        /// <param name="pos">The position you want this clip to play at, if it is any. If its not used, default value is 0,0,0</param>
        /// <returns>The AudioItem responsible for this clip</returns>
        public AudioItem PlayClipByIndex(int index, bool loop = false,
            AudioMixerGroup mixerGroup = null, Vector3 pos = default)
        {
            // Only the clip itself is passed on, so this clip's volume, pitch and other settings
            // are not applied here. An index out of range throws.
            return AudioManager.PlaySound(Clips[index].Clip, loop, mixerGroup, pos);
        }

        public AudioItem PlayClipByName(string n, bool loop = false, AudioMixerGroup mixerGroup = null,
            Vector3 pos = default)
        {
            // Find returns null when no clip has this name, and .Clip then throws. If several
            // clips share a name, the first one wins.
            return AudioManager.PlaySound(Clips.Find(c => c.Clip.name == n).Clip, loop, mixerGroup,
                pos);
        }

        /// <summary>
        /// Play mode, looping and cross fade are all handled by AudioManager.PlayGroup.
        /// </summary>
        public AudioItem Play(Vector3 pos = default, bool simulate = false)
        {
            return AudioManager.PlayGroup(this, pos, simulate);
        }
    }
}
