// What every test starts from: the start's own scenes, a fresh data folder, the version server
// pointed at a closed port on this machine, and the log kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", "game-studio.example=127.0.0.1:9");
        Debug.output = log.Add;
    }

    /// <summary>A job that runs into an exception or an engine error fails its test.</summary>
    public void Dispose()
    {
        Engine.Reset();
        Debug.output = Console.WriteLine;
        Directory.Delete(dataDir, true);
        string error = log.FirstOrDefault(l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
        Assert.True(error == null, error);
    }

    protected static GameObject Player
    {
        get { return GameObject.FindWithTag("Player"); }
    }

    protected static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    protected static RoomPrefab Start
    {
        get { return All<RoomPrefab>().First(r => r.type == Room.RoomType.Start); }
    }

    protected static GameManager Manager
    {
        get { return All<GameManager>().Single(); }
    }

    // Puts a copy of the prefab at a point of the first room, as a reward or the level would.
    protected static GameObject Place(GameObject prefab, Vector3 offset)
    {
        return (GameObject)UnityEngine.Object.Instantiate(prefab, Start.transform.position + offset, Quaternion.identity);
    }

    // The prefab of one of the floor's enemies.
    protected static GameObject EnemyPrefab(string name)
    {
        LevelGeneration level = All<LevelGeneration>().Single();
        return level.enemies.Concat(level.enemiesChampions).First(e => e.name == name);
    }

    // One of the floor's enemies, standing on the first room's floor at the offset.
    protected static GameObject Enemy(string name, Vector3 offset)
    {
        GameObject prefab = EnemyPrefab(name);
        return Place(prefab, offset - prefab.GetComponent<EnemyHealth>().ground);
    }

    /// <summary>Starts the run from the main menu and waits until the player stands in the first room.</summary>
    protected void StartRun(string run = "Normal")
    {
        Host.Start();
        Host.Click(run);
        StepUntil(() => log.Contains("Generation finished") && Player.GetComponent<CharacterController>().isGrounded);
    }

    protected static void StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Host.Step(1);
        }
        Assert.True(done());
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Engine.SceneObjects().SelectMany(g => g.GetComponents<T>()).First(c => c.name == name);
    }

    protected static UILabel Label(string text)
    {
        return Engine.SceneObjects().SelectMany(g => g.GetComponents<UILabel>()).FirstOrDefault(l => l.text.StartsWith(text));
    }
}
