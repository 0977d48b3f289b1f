// Stands in for the game's server, which is not rebuilt. Starts the stand-in on 127.0.0.1 at the
// port of the network config that ships with the game, or at the port given as the first argument,
// and runs until stopped (Ctrl+C or a terminate signal). It keeps its data in the folder that
// FENRINO_SERVER_DATA names, or in ~/.fenrino-server.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length > 0)
            {
                if (!int.TryParse(args[0], out port))
                {
                    Console.Error.WriteLine("usage: GameServer [port]");
                    return 2;
                }
            }
            else
            {
                port = ZGameServer.ReadConfiguredPort();
            }

            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();

            var dataFolder = Environment.GetEnvironmentVariable("FENRINO_SERVER_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fenrino-server");
            }

            using (var server = new ZGameServer(port, dataFolder))
            {
                server.Start();
                Console.WriteLine("game server stand-in listening on ws://127.0.0.1:{0}/, its data in {1}", port, dataFolder);
                stopped.Wait();
            }
            return 0;
        }
    }
}
