// Stand-in for the game's servers: starts the stand-in server and prints where it listens, then
// runs until "quit" on standard input, Ctrl+C or the end of the process.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerOptions options;
            try
            {
                if (Array.IndexOf(args, "--help") >= 0) { Console.WriteLine(ServerOptions.Usage); return 0; }
                options = ServerOptions.Parse(args);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ServerOptions.Usage);
                return 2;
            }

            Server server = new Server();
            try { server.Start(options); }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is JsonException)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ServerOptions.Usage);
                return 2;
            }
            Console.WriteLine("web   " + server.web.Address);
            Console.WriteLine("comm  " + server.CommAddress + " key " + server.CommKey);
            Console.WriteLine("lobby " + server.LobbyAddress + " key " + server.LobbyKey);
            Console.WriteLine("game  " + server.GameAddress + " key " + server.GameKey);

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    if (line.Trim() == "quit") break;
                if (line != null) done.Set();
            }) { IsBackground = true }.Start();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
