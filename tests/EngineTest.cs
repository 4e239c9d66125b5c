using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test with an empty scene, time at zero and saved data in a fresh folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        GamePlay.time = 0f;
        GameData.instance.SetTestPlay(false);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }
}
