using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player on a fresh data folder, as a user starts the game.</summary>
public abstract class PlayerTest : IDisposable
{
    /// <summary>The stand-in server, in-process on a free loopback port, with both settings pointing at it.</summary>
    protected static readonly StandInServer server = StartServer();

    protected static StandInServer StartServer()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var started = new StandInServer(port) { Print = line => { } };
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", started.Url);
        Environment.SetEnvironmentVariable("SOCIAL_API_URL", started.Url);
        return started;
    }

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

    /// <summary>Runs frames until the screen shows the text, for at most the given seconds.</summary>
    protected string WaitFor(string text, float seconds = 8)
    {
        for (float waited = 0; waited < seconds && !Screen().Contains(text); waited += 0.2f) Player.Execute("wait 0.2");
        return Screen();
    }

    protected T Find<T>(string path) where T : Component { return Engine.FindPath(path).GetComponent<T>(); }

    public void Dispose()
    {
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
