using UnityEngine;

namespace aldaren.Audio
{
    /// <summary>
    /// Wraps one AudioClipSettings as an asset so the same settings can be reused.
    /// </summary>
    [System.Serializable]
    public class AudioClipSettingsObject : ScriptableObject
    {
        /// <summary>
        /// The settings for the audio clips
        /// </summary>
        public AudioClipSettings Settings = new AudioClipSettings();
    }
}
