using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.ApiModel;

namespace Game.Tests
{
    /// <summary>The game as the start program joins it: the server stand-in on free ports, fresh saved data, the Login scene.</summary>
    public sealed class TestGame : IDisposable
    {
        public GameServer.GameServer Server { get; }
        public string DataPath { get; }

        public TestGame(string dataPath = null)
        {
            // The engine is reset before the static flags and before the scene starts, so no
            // object from an earlier game remains.
            EngineLoop.Reset();
            NewProcess();
            // Each game gets its own temporary folder, so saved data never carries over between
            // tests.
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataPath;
            // Prefs are reloaded only after the data path is set, so they are read from the new
            // folder.
            PlayerPrefs.Reload();
            // The ports are chosen before the scenes start, because the client reads HttpPort and
            // TcpPort when it starts.
            Server = new GameServer.GameServer(Path.Combine(AppContext.BaseDirectory, "world.json"), FreePort(), FreePort());
            Server.Start();
            Player.Scenes.HttpPort = Server.HttpPort;
            Player.Scenes.TcpPort = Server.TcpPort;
            Player.Scenes.Start();
        }

        /// <summary>The game's static flags as a new process has them (the engine's state is reset by EngineLoop.Reset):
        /// without this, a start after another in the same process skips the asset and config loading it waits for.</summary>
        public static void NewProcess()
        {
            VELLAVO.Views.LoginMainView._isResourceComplete = false;
            AssetBundleInitHelper._ParseXmlCompleted = false;
            foreach (string list in new[] { "m_ListPreCommonAssetBundleName", "m_ListLastCommonAssetBundleName", "m_DictSceneToAssetBundleName", "m_DictSceneToLastAssetBundleName" })
            {
                // its parse adds to these: a new process has them empty
                typeof(AssetBundleInitHelper).GetField(list, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            }
            RoleModelInitHelper._ParseXmlCompleted = false;
            RoleSkinInitHelper._ParseXmlCompleted = false;
            typeof(VELLAVO.Manager.LocalImageDeleter).GetField("m_IsInitDeletorFinish", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            // the first lobby opens the socket channel as a reconnection (HallMediator): a new process starts "retrying"
            VELLAVO.Views.NetReconnectState.IsRetryConnecting = true;
            VELLAVO.Views.NetReconnectState.IsShowFailedWindow = false;
            // the local database (messages, feedback) is opened once a process, in the data path of that start
            typeof(VELLAVO.Manager.UserInfoManager).Assembly.GetType("VELLAVO.Manager.DBManager").GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // tweens live for the process
            DG.Tweening.DOTween.Clear(true);
            // the lobby's pop-up chain keeps its windows for the process
            typeof(VELLAVO.Manager.ContinuPopViewManager).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped so the server can
            // bind that port itself.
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
                // RunFor(0) advances a single frame before each check of the condition.
                Player.Shell.RunFor(0);
                if (condition()) return true;
            }
            // One last check after the deadline means a condition met on the final frame still
            // counts, even when seconds is zero or less.
            return condition();
        }

        public string Do(string line) { return Player.Shell.Execute(line); }

        /// <summary>Closes the lobby pop-up that shows a close button, as a player does; false when none shows.</summary>
        public bool CloseTopPopUp()
        {
            const string popWindows = "Root/MainView/PopWindows";
            var pops = Player.Shell.Find(popWindows);
            if (pops == null) return false;
            // Only the first pop-up found with a close button is closed, one per call.
            foreach (Transform pop in pops.transform)
            {
                string close = popWindows + "/" + pop.name + "/Panel/Button_Close";
                if (Player.Shell.Find(close) != null)
                {
                    Do("click " + close);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A package posted to the server as it reaches it over HTTP; the answer.</summary>
        public JObject Post(JObject package)
        {
            using (var http = new HttpClient())
            {
                var reply = http.PostAsync("http://127.0.0.1:" + Server.HttpPort + "/api", new StringContent(package.ToString())).Result;
                return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>An API asked as the client's package asks it, with the token given and the parameter as a JObject or the
        /// client's own model; the answer.</summary>
        public JObject Call(string token, string module, string route, string api, object parameter = null)
        {
            var builder = ApiPackage.Builder().Url("http://127.0.0.1:" + Server.HttpPort + "/api").ApiModule(module).ApiRoute(route)
                .ApiName(api).ApiToken(token);
            if (parameter is ApiParameter model)
            {
                builder.ApiParameter(model);
            }
            JObject package = JObject.Parse(builder.Build().Serialize());
            // A JObject parameter replaces "d.p" after serialisation, so raw JSON reaches the
            // server without going through a client model.
            if (parameter is JObject json)
            {
                package["d"]["p"] = json;
            }
            return Post(package);
        }

        public void Dispose()
        {
            // The engine is reset before the server stops.
            EngineLoop.Reset();
            Server.Stop();
        }
    }
}
