// Base of the tests: each test starts the game through the example's host and scene code, with a
// fresh prefs folder, and plays it with the example's player commands.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Prefs;

    protected GameTest()
    {
        Prefs = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Prefs);
    }

    protected void Start(string serverUrl = null)
    {
        GameHost.Start(Prefs, serverUrl);
    }

    // A new run of the game on the same prefs folder, as when the player starts it again.
    protected void Restart(string serverUrl = null)
    {
        UnityEngine.EngineHost.Quit();
        GameHost.Start(Prefs, serverUrl);
    }

    protected string Do(string line)
    {
        return PlayerCommands.Do(line);
    }

    protected string Show()
    {
        return PlayerCommands.Show();
    }

    public void Dispose()
    {
        try { Directory.Delete(Prefs, true); } catch (IOException) { }
    }
}
