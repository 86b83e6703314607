/*
 * Tracks one playing sound: its status, settings, owning group and AudioSource, and it fades the
 * source's volume frame by frame. FadeIn and FadeOut only store the fade duration, reset progress
 * and keep a completion callback. The volume actually changes in Update, which AudioItemComponent
 * calls every frame. Each status change raises OnStatusChanged with the old and new status before
 * Status is assigned. Stop hands the source back to the manager component for resetting.
 */
using System;
using UnityEngine;

namespace aldaren.Audio
{
    [Serializable]
    public class AudioItem
    {
        public delegate void StatusChanged(AudioStatus oldStatus, AudioStatus newStatus);
        public event StatusChanged OnStatusChanged;
        public Guid TaskId;
        public AudioStatus Status = AudioStatus.Stopped;
        public AudioGroup Group;
        public AudioClipSettings AudioClipSettings;
        public AudioSource Source;
        /// <summary>
        /// Seconds the current fade lasts, and the fade's progress from 0 to 1; FadeIn and FadeOut
        /// reset both.
        /// </summary>
        private float duration;
        private float time;
        private Action<AudioItem> onFadeInAction;
        private Action<AudioItem> onFadeOutAction;
        /// <summary>
        /// With a group it shows the clip's asset name; without one it shows the settings' Name.
        /// </summary>
        public override string ToString()
        {
            if (Group != null)
            {
                return Group.Name + ":" + Status + ":" + AudioClipSettings.Clip.name + ":" + Source?.name;
            }

            return AudioClipSettings.Name + ":" + Status + ":" + Source?.name;
        }
        public void Stop()
        {

            Source?.Stop();
            // The source is stopped first, then returned to the manager for resetting, but only
            // when a manager exists in the scene.
            if(AudioManagerComponent.Instance)
            {
                AudioManagerComponent.Instance.ResetSource(Source);
            }
            OnStatusChanged?.Invoke(Status, AudioStatus.Stopped);
            Status = AudioStatus.Stopped;
        }
        public void Pause()
        {
            OnStatusChanged?.Invoke(Status, AudioStatus.Paused);

            Status = AudioStatus.Paused;
            Source?.Pause();
        }
        internal void Update()
        {
            if (Status == AudioStatus.FadingIn)
            {
                // Example: a 2 s fade at 60 frames per second adds about 0.0083 per frame and
                // finishes after about 120 frames; Lerp clamps time above 1 to the target volume.
                time += Time.deltaTime / duration;
                Source.volume = Mathf.Lerp(0, AudioClipSettings.Volume, time);
                if (Source.volume >= AudioClipSettings.Volume)
                {
                    OnStatusChanged?.Invoke(Status, AudioStatus.Playing);
                    Status = AudioStatus.Playing;
                    onFadeInAction?.Invoke(this);
                }
            }
            else if (Status == AudioStatus.FadingOut)
            {
                time += Time.deltaTime / duration;
                Source.volume = Mathf.Lerp(AudioClipSettings.Volume, 0, time);
                if (Source.volume <= 0)
                {
                    OnStatusChanged?.Invoke(Status, AudioStatus.Playing);
                    Status = AudioStatus.Playing;
                    onFadeOutAction?.Invoke(this);
                }
            }
        }
        /// <summary>
        /// Starts from time 0 and the configured volume each call, so a second call restarts the
        /// fade.
        /// </summary>
        public AudioItem FadeOut(float duration, Action<AudioItem> onComplete = null)
        {
            OnStatusChanged?.Invoke(Status, AudioStatus.FadingOut);
            Status = AudioStatus.FadingOut;
            this.duration = duration;
            this.time = 0;
            this.onFadeOutAction = onComplete;
            return this;
        }
        /// <summary>
        /// Volume isn't changed here; the next Update sets it close to zero and then raises it
        /// toward AudioClipSettings.Volume.
        /// </summary>
        public AudioItem FadeIn(float duration, Action<AudioItem> onComplete = null)
        {
            OnStatusChanged?.Invoke(Status, AudioStatus.FadingIn);
            Status = AudioStatus.FadingIn;
            this.duration = duration;
            this.time = 0;
            this.onFadeInAction = onComplete;
            return this;
        }
        public void Resume()
        {
            OnStatusChanged?.Invoke(Status, AudioStatus.Playing);

            Status = AudioStatus.Playing;
            Source?.UnPause();
        }
    }
}
