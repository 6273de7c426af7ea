// Stand-in for the game's server: the program. Starts the server on the port from the first argument
// or env GAME_SERVER_PORT (default 5080), and the Photon stand-in on env GAME_PHOTON_PORT (default
// 5056), then waits until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = Port(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), 5080);
            Console.WriteLine("Game server stand-in listening on " + Server.Start(port));
            int photonPort = PhotonStandIn.PhotonRoomServer.Start(Port(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT"), 5056));
            Console.WriteLine("Photon stand-in listening on 127.0.0.1:" + photonPort);
            Thread.Sleep(Timeout.Infinite);
        }

        static int Port(string text, int fallback)
        {
            int port;
            return int.TryParse(text, out port) ? port : fallback;
        }
    }
}
