// Stand-in game server program: `dotnet run --project stubs/Server` serves the web endpoints on
// GAME_WEB_PORT (8080) and SmartFox on GAME_SFS_PORT (9933), 127.0.0.1, until ctrl-C, SIGTERM,
// "quit" or the end of standard input (standard input from /dev/null is not taken as an end).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int webPort = Port("GAME_WEB_PORT", 8080), sfsPort = Port("GAME_SFS_PORT", 9933);
            global::GameServer server;
            try { server = global::GameServer.Start(webPort, sfsPort); }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: cannot start: " + e.Message);
                return 1;
            }
            Console.WriteLine("GameServer: web " + server.WebUrl + ", SmartFox 127.0.0.1:" + server.SfsPort + " (room " + SfsServer.MmoRoomName + ")");

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, ctx => { ctx.Cancel = true; done.Set(); });
            if (!StdinIsDevNull())
            {
                new Thread(() =>
                {
                    try
                    {
                        string line;
                        while ((line = Console.ReadLine()) != null)
                            if (line.Trim() == "quit") break;
                    }
                    catch (Exception) { }
                    done.Set();
                }) { IsBackground = true }.Start();
            }
            done.Wait();
            server.Stop();
            Console.WriteLine("GameServer: stopped");
            return 0;
        }

        private static int Port(string setting, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(setting), out int p) ? p : fallback;
        }

        private static bool StdinIsDevNull()
        {
            try { return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null"; }
            catch (Exception) { return false; }
        }
    }
}
