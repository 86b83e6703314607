// Stand-in for the Unity engine's audio, not the engine itself: AudioSource keeps its state and time but
// makes no sound, AudioClip holds samples (silent unless the Microphone records into it), and the
// Microphone records what the host's part hands it through Hear. Only the members the scripts call.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;

        public int samples { get; private set; }
        internal int frequency;
        public float length => samples / (float)frequency;

        /// <summary>A silent clip of lengthSamples samples.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency, data = new float[lengthSamples * channels] };

        /// <summary>Reads from offsetSamples on, wrapping round to the clip's start.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = this.data[(offsetSamples + i) % this.data.Length];
            }
            return true;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool loop, bypassEffects, bypassListenerEffects, bypassReverbZones;
        public float volume = 1f, pitch = 1f, panStereo, spatialBlend;
        public int priority = 128;

        public bool isPlaying { get; private set; }

        bool paused;
        float time;

        public void Play()
        {
            isPlaying = clip;
            paused = false;
            time = 0f;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0f;
        }

        public void Pause()
        {
            paused |= isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        /// <summary>Time runs while playing; at the clip's end the source loops or stops.</summary>
        internal void Advance()
        {
            if (!isPlaying || (time += Time.deltaTime) < clip.length)
            {
                return;
            }
            if (loop) time -= clip.length;
            else Stop();
        }
    }

    /// <summary>The default microphone: records a frame's worth of samples each frame into its looping clip.</summary>
    public static class Microphone
    {
        internal static readonly Queue<float> heard = new Queue<float>();
        static AudioClip recording;
        static int position;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            position = 0;
            return recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }

        public static void End(string deviceName) => recording = null;

        public static int GetPosition(string deviceName) => position;

        /// <summary>Stand-in only: sound for the microphone; it hears silence once this runs out.</summary>
        public static void Hear(float[] samples)
        {
            foreach (var sample in samples)
            {
                heard.Enqueue(sample);
            }
        }

        internal static void Record()
        {
            for (int i = recording == null ? 0 : (int)(recording.frequency * Time.deltaTime); i > 0; i--)
            {
                recording.data[position] = heard.Count > 0 ? heard.Dequeue() : 0f;
                position = (position + 1) % recording.samples;
            }
        }
    }
}
