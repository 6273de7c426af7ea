// Stand-in for the game's server: the program. Starts the server on the port from the first argument
// or env GAME_SERVER_PORT (default 5080) and waits until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port;
            if (!int.TryParse(portText, out port)) port = 5080;
            Console.WriteLine("Game server stand-in listening on " + Server.Start(port));
            // TODO: also start PhotonStandIn.PhotonRoomServer.Start(GAME_PHOTON_PORT, default 5056) once stubs/Photon lands.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
