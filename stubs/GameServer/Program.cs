// Stand-in for the game's online server: starts the server on 127.0.0.1.
// Usage: GameServer [port (8085)] [store file (game_server_store.json beside the program)]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string store_path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "game_server_store.json");

            Server server = new Server(port, store_path);
            server.Start();
            Console.WriteLine("Game server on http://127.0.0.1:" + port + "/ store " + Path.GetFullPath(store_path));

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
