// Stand-in for the Unity engine's player loop, not the engine itself: the start and the tests call Run to
// play the scene for a number of seconds, paced to the wall clock, and Clear to empty it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Windows.Speech;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame and one fixed step, in seconds.</summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();

        sealed class Routine
        {
            public Object owner;
            public IEnumerator body;
            public double due;
        }

        /// <summary>Runs what the scripts post (async continuations) on the loop's thread, between frames.</summary>
        sealed class LoopContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> posted =
                new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static LoopContext context = new LoopContext();
        static double now, due;

        /// <summary>Plays the scene for the given seconds, a frame each FrameTime of wall-clock time.</summary>
        public static void Run(float seconds)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            due = Math.Max(due, clock.Elapsed.TotalSeconds - FrameTime);
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                due += FrameTime;
                while (clock.Elapsed.TotalSeconds < due)
                {
                    Thread.Sleep(1);
                }
                Frame();
            }
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        /// <summary>Destroys every object and drops what is pending, so the next scene starts afresh.</summary>
        public static void Clear()
        {
            foreach (var o in objects.ToArray())
            {
                Remove(o);
            }
            destroying.Clear();
            routines.Clear();
            context = new LoopContext();
            Input.Reset();
            Microphone.heard.Clear();
            KeywordRecognizer.heard.Clear();
        }

        static void Frame()
        {
            now += FrameTime;
            Microphone.Record();
            KeywordRecognizer.Dispatch();
            var behaviours = FindAll<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.gameObject.activeSelf))
            {
                Send(b, "Update");
            }
            foreach (var b in behaviours.Where(b => b.gameObject.activeSelf))
            {
                Send(b, "FixedUpdate");
            }
            foreach (var body in FindAll<Rigidbody>())
            {
                body.Step();
            }
            foreach (var source in FindAll<AudioSource>())
            {
                source.Advance();
            }
            foreach (var routine in routines.ToArray().Where(r => now >= r.due - 1e-6))
            {
                if (!Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            while (context.posted.TryDequeue(out var post))
            {
                Safely(() => post.callback(post.state));
            }
            foreach (var o in destroying.ToArray())
            {
                Remove(o);
            }
            destroying.Clear();
            Input.EndFrame();
        }

        static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();

        static void Remove(GameObject o)
        {
            if (o.destroyed)
            {
                return;
            }
            foreach (var component in o.components.Where(c => c.awoken))
            {
                if (o.activeSelf)
                {
                    Send(component, "OnDisable");
                }
                Send(component, "OnDestroy");
            }
            o.destroyed = true;
            objects.Remove(o);
        }

        /// <summary>Calls a script's own method by name, private ones included, as the engine's messages do.</summary>
        internal static void Send(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = key.Item1.GetMethod(message,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            if (method != null)
            {
                Safely(() => method.Invoke(target, null));
            }
        }

        /// <summary>Runs to the routine's first yield; the loop resumes it when it is due.</summary>
        internal static void StartCoroutine(Object owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Step(Routine routine)
        {
            bool more = false;
            Safely(() => more = routine.owner && routine.body.MoveNext());
            routine.due = now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return more;
        }

        /// <summary>Moves a value over the frames that follow: apply gets the share of duration gone by.</summary>
        internal static void Tween(Object target, float duration, Action<float> apply) =>
            StartCoroutine(target, Tweening(duration, apply));

        static IEnumerator Tweening(float duration, Action<float> apply)
        {
            for (float time = 0f; time < duration;)
            {
                yield return null;
                time += FrameTime;
                apply(Math.Min(time / duration, 1f));
            }
        }

        /// <summary>An exception from a script is logged and the loop goes on, as in the engine.</summary>
        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException { InnerException: not null } wrapped)
                {
                    e = wrapped.InnerException;
                }
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
