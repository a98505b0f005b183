/*
 * Base class of these test classes. The constructor gives each test a fresh temporary folder
 * through GAME_DATA_PATH, resets the engine, sends its output into Screen, clears Steam stats, and
 * fixes the slot, error count, random seed and build list. Dispose resets and deletes the folder.
 * Parallel runs are off because this state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test: its own persistentDataPath, empty PlayerPrefs, a fresh engine with the host's build list
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test and each takes a new GUID, so no two tests share files.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Screen = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Engine.Reset();
        Engine.Output = Screen.Add;
        SteamUserStats.ResetAllStats(true);
        Game.currentSlot = 0;
        Debug.Errors = 0;
        UnityEngine.Random.InitState(1);
        BuildSettings.Register();
    }

    // the slot saved at that checkpoint, the scene loaded
    protected static void Play(int scene, int checkpoint)
    {
        Game.SaveCheckpoint(checkpoint);
        SceneManager.Load(scene);
    }

    protected static bool SteamHas(string name)
    {
        SteamUserStats.GetAchievement(name, out bool achieved);
        return achieved;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }
}
