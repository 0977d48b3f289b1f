// Stands in for the game's server, which is not rebuilt. Starts the stand-in on 127.0.0.1 at the
// port of the network config that ships with the game, or at the port given as the first argument,
// and runs until stopped (Ctrl+C or a terminate signal).
using System;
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

            using (var server = new ZGameServer(port))
            {
                server.Start();
                Console.WriteLine("game server stand-in listening on ws://127.0.0.1:{0}/", port);
                stopped.Wait();
            }
            return 0;
        }
    }
}
