using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, with the console, where Debug writes, captured.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    // The test host holds the pool's few threads, and the scripts' Task.Delay continuations need one free.
    static SceneTest() => ThreadPool.SetMinThreads(8, 8);

    protected SceneTest()
    {
        Engine.Clear();
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Engine.Clear();
        Console.SetOut(console);
    }
}
