using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test gets an empty world, a fresh saved-data folder and time at zero.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        PlayerPrefs.Reload();
        ReloadSavedData();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }

    /// <summary>
    /// Drops the saved data the game holds in memory, so the next read loads the file, as a new start does.
    /// </summary>
    protected static void ReloadSavedData()
    {
        typeof(PlayerBinaryDataManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// Runs the given number of frames of a thirtieth of a second.
    /// </summary>
    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(1f / 30f);
    }
}
