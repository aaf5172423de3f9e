// Stand-in game server program: `dotnet run --project stubs/Server` serves the web endpoints on
// GAME_WEB_PORT (8080) and SmartFox on GAME_SFS_PORT (9933), 127.0.0.1, until it is stopped (ctrl-C).
using System;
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
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static int Port(string setting, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(setting), out int p) ? p : fallback;
        }
    }
}
