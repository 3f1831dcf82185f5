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
        // The Facebook players who signed in on this machine: the test's phones only.
        Prime31.Facebook.HostUsersFile = Path.Combine(Prefs, "FacebookUsers.txt");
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

    // A profile that an earlier run saved with these secure values, started again.
    protected void StartWith(params (string key, int value)[] saved)
    {
        Start();
        Main.SET_SecurePlayersPrefs("is_notifications", 1);
        foreach (var pair in saved) Main.SET_SecurePlayersPrefs(pair.key, pair.value);
        Restart();
    }

    // Frames run faster than the network here: they go on until the bridge's requests are answered.
    protected static void Settle()
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (BridgePHP.is_loading && DateTime.Now < end)
        {
            UnityEngine.EngineHost.Step();
            System.Threading.Thread.Sleep(5);
        }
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
