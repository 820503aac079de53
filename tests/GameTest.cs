using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty world with its own persistent data folder and no Steam client.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        SteamManager.Initialized = false;
        UnityEngine.Random.InitState(1);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        // The Steam cloud and the user's stats outlive a test: the save files and stats go with it.
        SteamManager.Initialized = true;
        SaveSystem.DeleteSaveData();
        Steamworks.SteamUserStats.ResetAllStats(true);
        SteamManager.Initialized = false;
        Directory.Delete(dataPath, true);
    }

    protected string SaveFile(string name) => Path.Combine(dataPath, name);
}
