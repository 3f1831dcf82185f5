// The start of the game on this machine: `dotnet run --project example -- --prefs DIR [--server URL]
// [--script FILE] [--verbose] [--language PHONE_LANGUAGE]`. Commands come from the script file or
// standard input, one a line; the game's own log goes to game.log in the prefs folder unless --verbose.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        string script = null;
        bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
            else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
            else if (args[i] == "--verbose") verbose = true;
            else if (args[i] == "--language" && i + 1 < args.Length) GameHost.DeviceLanguage = Enum.Parse<UnityEngine.SystemLanguage>(args[++i], true);
            else
            {
                Console.Error.WriteLine("unknown argument: " + args[i]);
                return 2;
            }
        }
        if (string.IsNullOrEmpty(prefs)) prefs = Path.Combine(Directory.GetCurrentDirectory(), "..", "game-prefs");
        prefs = Path.GetFullPath(prefs);
        Directory.CreateDirectory(prefs);

        TextWriter screen = Console.Out;
        StreamWriter log = null;
        if (!verbose)
        {
            log = new StreamWriter(Path.Combine(prefs, "game.log"), false) { AutoFlush = true };
            Console.SetOut(log);
        }
        GameHost.Start(prefs, string.IsNullOrEmpty(server) ? null : server);
        screen.WriteLine("prefs: " + prefs);
        screen.WriteLine(PlayerCommands.Show());

        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while (!PlayerCommands.QuitAsked && !UnityEngine.EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            string answer = PlayerCommands.Do(line);
            if (answer.Length == 0) continue;
            screen.WriteLine("> " + line.Trim());
            screen.WriteLine(answer);
        }
        if (!PlayerCommands.QuitAsked) UnityEngine.EngineHost.Quit();
        if (log != null) log.Dispose();
        return 0;
    }
}
