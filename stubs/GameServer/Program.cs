// The game server stand-in: the console program that runs it on 127.0.0.1 (stands in for the game's servers).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // GameServer [httpPort] [tcpPort]; else GAMESERVER_HTTP_PORT / GAMESERVER_TCP_PORT; else 8301 / 8302.
        // The world file is GAMESERVER_WORLD, else world.json beside the program.
        public static int Main(string[] args)
        {
            int httpPort = Port(args, 0, "GAMESERVER_HTTP_PORT", 8301);
            int tcpPort = Port(args, 1, "GAMESERVER_TCP_PORT", 8302);
            string world = Environment.GetEnvironmentVariable("GAMESERVER_WORLD");
            if (string.IsNullOrEmpty(world))
            {
                world = Path.Combine(AppContext.BaseDirectory, "world.json");
            }

            GameServer server = new GameServer(world, httpPort, tcpPort);
            server.Log = line => Console.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, line);
            server.Start();

            // Runs until killed; standard input is not read, so it keeps running in the background.
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            // kill -USR1 stops the listeners (the server is down), kill -USR2 starts them again; the state is kept
            PosixSignalRegistration down = PosixSignalRegistration.Create((PosixSignal)10, e => { e.Cancel = true; server.Stop(); server.Log("GameServer stopped"); });
            PosixSignalRegistration up = PosixSignalRegistration.Create((PosixSignal)12, e => { e.Cancel = true; server.Start(); });
            stop.WaitOne();
            GC.KeepAlive(down);
            GC.KeepAlive(up);
            server.Stop();
            return 0;
        }

        private static int Port(string[] args, int index, string variable, int fallback)
        {
            string text = args.Length > index ? args[index] : Environment.GetEnvironmentVariable(variable);
            int port;
            return int.TryParse(text, out port) ? port : fallback;
        }
    }
}
