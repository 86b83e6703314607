// Stand-in for Unity's UnityEngine.Windows.Speech, not a speech recogniser: a phrase handed in through
// KeywordRecognizer.Hear is raised on the loop's thread, in the next frame, to each started recognizer
// whose keyword list holds exactly that phrase. Any other phrase is never recognised.
using System;
using System.Collections.Generic;

namespace UnityEngine.Windows.Speech
{
    public enum ConfidenceLevel
    {
        High
    }

    public struct PhraseRecognizedEventArgs
    {
        public readonly string text;
        public readonly ConfidenceLevel confidence;
        public readonly DateTime phraseStartTime;
        public readonly TimeSpan phraseDuration;

        internal PhraseRecognizedEventArgs(string text, ConfidenceLevel confidence, DateTime phraseStartTime, TimeSpan phraseDuration)
        {
            this.text = text;
            this.confidence = confidence;
            this.phraseStartTime = phraseStartTime;
            this.phraseDuration = phraseDuration;
        }
    }

    public class KeywordRecognizer
    {
        internal static readonly Queue<string> heard = new Queue<string>();
        static readonly List<KeywordRecognizer> listening = new List<KeywordRecognizer>();

        readonly string[] keywords;

        public event Action<PhraseRecognizedEventArgs> OnPhraseRecognized;

        public KeywordRecognizer(string[] keywords) => this.keywords = keywords;

        public void Start()
        {
            if (!listening.Contains(this))
            {
                listening.Add(this);
            }
        }

        public void Stop() => listening.Remove(this);

        /// <summary>Stand-in only: a phrase that the user says.</summary>
        public static void Hear(string phrase) => heard.Enqueue(phrase);

        internal static void Dispatch()
        {
            while (heard.Count > 0)
            {
                var phrase = heard.Dequeue();
                var duration = TimeSpan.FromSeconds(0.5);
                var args = new PhraseRecognizedEventArgs(phrase, ConfidenceLevel.High, DateTime.Now - duration, duration);
                foreach (var recognizer in listening.FindAll(r => Array.IndexOf(r.keywords, phrase) >= 0))
                {
                    Engine.Safely(() => recognizer.OnPhraseRecognized?.Invoke(args));
                }
            }
        }
    }
}
