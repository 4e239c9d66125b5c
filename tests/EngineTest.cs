using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test with an empty scene, time at zero, saved data in a fresh folder and no sound
/// just played (the sound kept from an earlier test would be taken for a repeat).</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        GamePlay.time = 0f;
        typeof(AudioManager).GetField("lastPlayedSound", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }
}
