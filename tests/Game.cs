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

    public void Dispose()
    {
        Engine.Reset();
        Debug.output = Console.WriteLine;
        Directory.Delete(dataDir, true);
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
