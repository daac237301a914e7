using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player on a fresh data folder, as a user starts the game.</summary>
public abstract class PlayerTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected PlayerTest()
    {
        Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "1");
        Player.Start(data);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Assert.Equal("", Player.Execute(command));
    }

    protected string Screen() { return Player.Execute("show"); }

    protected T Find<T>(string path) where T : Component { return Engine.FindPath(path).GetComponent<T>(); }

    public void Dispose()
    {
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
