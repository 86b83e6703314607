using UnityEngine;

namespace Assets.Audio.Scripts
{
    /// <summary>
    /// Records the default microphone and measures its loudness each frame, in decibels of the
    /// loudest sample just before the recording position. Silence gives minus infinity.
    /// </summary>
    public class MicInput : MonoBehaviour
    {
        public static float MicLoudnessinDecibels;

        private const int SampleWindow = 128;
        private AudioClip _recording;

        void OnEnable()
        {
            _recording = Microphone.Start(null, true, 1, 44100);
            MicLoudnessinDecibels = float.NegativeInfinity;
        }

        void OnDisable()
        {
            Microphone.End(null);
        }

        void Update()
        {
            var window = new float[SampleWindow];
            var start = Microphone.GetPosition(null) - SampleWindow;
            _recording.GetData(window, start < 0 ? start + _recording.samples : start);

            float peak = 0f;
            foreach (var sample in window)
            {
                if (Mathf.Abs(sample) > peak)
                {
                    peak = Mathf.Abs(sample);
                }
            }
            MicLoudnessinDecibels = 20f * Mathf.Log10(peak);
        }
    }
}
