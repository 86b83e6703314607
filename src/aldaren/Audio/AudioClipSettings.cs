using UnityEngine;
using UnityEngine.Audio;

namespace aldaren.Audio
{
    /// <summary>
    /// Per-clip playback settings serialised with Unity, so they can be edited in the inspector and
    /// saved as JSON.
    /// </summary>
    [System.Serializable]
    public class AudioClipSettings : System.ICloneable
    {
        /// <summary>
        /// The Audioclip this settings object is describing
        /// </summary>
        public AudioClip Clip;

        /// <summary>
        /// If this AudioclipSetting should be hidden in the custom property window
        /// </summary>
        public bool HideClip;

        /// <summary>
        /// The name of the audio clip, to be able to identify it generically
        /// </summary>
        public string Name;
        /// <summary>
        /// The volume of the clip, 1 being default
        /// </summary>
        public float Volume = 1f;
        /// <summary>
        /// If set to true, volume should be randomised
        /// </summary>
        public bool RandomizeVolume;
        /// <summary>
        /// The lowest volume a randomised clip can get
        /// </summary>
        public float MinVolume;
        /// <summary>
        /// The spatial blend of the clip, 0 being 2D and 1 being 3D
        /// </summary>
        public float SpatialBlend;
        /// <summary>
        /// The pitch of the clip, 1 being default
        /// </summary>
        public float Pitch = 1f;
        /// <summary>
        /// If this should be true, pitch should be randomised
        /// </summary>
        public bool RandomizePitch;
        /// <summary>
        /// Sets the most extreme value, from the default pitch, that a clip can be 
        /// randomised. Default value is 3.
        /// </summary>
        public float MaxPitch = 3f; 
        /// <summary>
        /// Sets the most extreme value, from the default volume, that a clip can be 
        /// randomised. Default value is 1.
        /// </summary>
        public float MaxVolume = 1f;
        /// <summary>
        /// Sets the least extreme value, from the default pitch, that a clip can be 
        /// randomised.
        /// </summary>
        public float MinPitch;
        /// <summary>
        /// If this value should be looped. True if yes, false if not
        /// </summary>
        public bool Loop;
        /// <summary>
        /// The priority the audio clip should play at, default being 128 
        /// </summary>
        public int Priority = 128;
        /// <summary>
        /// The strength of the imapct from a reverb zone
        /// </summary>
        public float ReverbZoneMix = 1f;
        /// <summary>
        /// If this clip should be using a specific mixer group
        /// </summary>
        public AudioMixerGroup AudioMixerGroup;
        /// <summary>
        /// If this setting should show the advanced settings in the property drawer
        /// </summary>
        public bool ShowAdvancedOptions;
        /// <summary>
        /// Bypass any effects
        /// </summary>
        public bool BypassEffects;
        /// <summary>
        /// Bypass listener effects
        /// </summary>
        public bool BypassListenerEffects;
        /// <summary>
        /// Bypass reverb zones
        /// </summary>
        public bool BypassReverbZones;
        /// <summary>
        /// The panning from left to right ear 
        /// </summary>
        public float StereoPan;

        public override string ToString()
        {
            // JsonUtility stores Clip and AudioMixerGroup only as object references, not as their
            // audio data.
            return JsonUtility.ToJson(this);
        }

        public object Clone()
        {
            // A shallow copy: the clone shares the same Clip and mixer group objects as the
            // original.
            return this.MemberwiseClone();
        }
    }
}
