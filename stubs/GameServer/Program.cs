// A game server's plain stand-in: the login server and the game server on 127.0.0.1:8991.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = new Server();
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + server.Port + " (end of input or Ctrl-C stops)");
            while (Console.ReadLine() != null) { }
            server.Stop();
            return 0;
        }
    }
}
