using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program as the example does: PlayerPrefs in a temporary file, Random seeded, the menu loaded.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.filePath = Path.GetTempFileName();
        Random.InitState(7);
        Scenes.Start();
    }

    public void Dispose() => File.Delete(PlayerPrefs.filePath);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static PlayerController Player => Find<PlayerController>();
    protected static GameManager Manager => Find<GameManager>();

    /// <summary>Plays the game with only the minigame of type T on drones.</summary>
    protected static void PlayWith<T>() where T : DroneGame
    {
        Host.Run("click play");
        Manager.droneGamePrefabs = Manager.droneGamePrefabs.OfType<T>().ToArray();
    }

    /// <summary>Runs frames until the first drone is spawned, and returns it.</summary>
    protected static DroneController WaitForDrone()
    {
        while (Find<DroneController>() == null) Host.Run("frames 1");
        return Find<DroneController>();
    }

    /// <summary>Turns on every fuse that is off, from the top down.</summary>
    protected static void SolveFuses()
    {
        var game = Find<FuseGame>();
        foreach (Transform fuse in game.fuses)
        {
            if (!Host.FuseOn(fuse)) Host.Run("key space");
            if (Find<FuseGame>() == null) return;
            Host.Run("down");
        }
    }
}
