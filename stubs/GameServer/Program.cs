// Stand-in for the game's server: `dotnet GameServer.dll PORT` serves http://127.0.0.1:PORT/ until killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5123;
            ServidorJuego servidor = new ServidorJuego();
            servidor.Start(port);
            Console.Error.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
