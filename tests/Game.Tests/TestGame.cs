using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The game as the start program joins it: the server stand-in on free ports, fresh saved data, the Login scene.</summary>
    public sealed class TestGame : IDisposable
    {
        public GameServer.GameServer Server { get; }
        public string DataPath { get; }

        public TestGame(string dataPath = null)
        {
            EngineLoop.Reset();
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataPath;
            PlayerPrefs.Reload();
            Server = new GameServer.GameServer(Path.Combine(AppContext.BaseDirectory, "world.json"), FreePort(), FreePort());
            Server.Start();
            Player.Scenes.HttpPort = Server.HttpPort;
            Player.Scenes.TcpPort = Server.TcpPort;
            Player.Scenes.Start();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs frames until the condition holds or the time is up; true if it held.</summary>
        public bool RunUntil(Func<bool> condition, double seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                Player.Shell.RunFor(0);
                if (condition()) return true;
            }
            return condition();
        }

        public string Do(string line) { return Player.Shell.Execute(line); }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Stop();
        }
    }
}
