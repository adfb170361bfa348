/*
 * Tests the game's network services and its image cache end to end. Each test builds a TestGame
 * whose Server holds a JSON world and records each call name. Each test then steps frames with
 * RunUntil until a UI path shows or a condition holds. LobbyGame and EnterLobby prepare the player
 * and log in as a guest, so tests that need the hall start from its top bar. The retry tests reach
 * the network mediator's protected calls through the nested Caller, either on a bare GameObject
 * with its own dispatcher or inside the hall context, where the shared retry window and
 * failed-call list are used. The image tests fill a temporary data directory with files of chosen
 * access times before the game starts, then check which files the cache keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Main;
using VELLAVO.Manager;
using VELLAVO.Views;
using Xunit;

namespace Game.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Full hierarchy paths, handed to Player.Shell.Find and to the "click" and "tree" commands
        /// of game.Do; Retry is built under Tips, so it names the OK button of the common pop-up.
        /// </summary>
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string Tips = "Root/MainView/TipWindows";
        private const string Retry = Tips + "/Common_Pop/Panel/Buttons/Button_OK";
        private const string TopBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel";
        private const string Kabar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Kabar";

        // A mediator of the game's own kind, calling as its mediators call.
        private class Caller : NetworkMediator
        {
            /// <summary>
            /// Exposes the protected WWWApiCall; the timeout test shows it calling back once, after
            /// all retries, and raising HttpCallTimeOut on the dispatcher for each attempt that
            /// timed out.
            /// </summary>
            public void Call(IWWWPackage request, Action<IWWWPackage> callback) { WWWApiCall(request, callback); }

            /// <summary>
            /// Exposes NetFailedHandle, which the retry tests show queuing the request with its
            /// retry action under the common retry window; clicking that window's OK sends each
            /// queued request once.
            /// </summary>
            public void Failed(IWWWPackage request, Action retry) { NetFailedHandle(request, retry); }
        }

        /// <summary>
        /// Sets the player and module values in the server's world before the game starts, so that
        /// the guest's entry chain ends at the activity center; dataPath goes to TestGame
        /// unchanged.
        /// </summary>
        private static TestGame LobbyGame(string dataPath = null)
        {
            var game = new TestGame(dataPath);
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            return game;
        }

        // Guest login; the entry chain ends with the activity center, the hall shows when it is closed.
        private static void EnterLobby(TestGame game)
        {
            Assert.True(game.RunUntil(() => Shown(Tourist)));
            game.Do("click " + Tourist);
            // RunUntil returns whether the predicate held before its time limit, so Assert.True
            // turns a timeout into a failure; the login round trip gets 15 seconds here.
            Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
            game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
            Assert.True(game.RunUntil(() => Shown(TopBar)));
        }

        private static bool Shown(string path)
        {
            // A missing object gives null, so this reads as "the path currently resolves".
            return Player.Shell.Find(path) != null;
        }

        private static IWWWPackage Request(string url, string api, float timeout = 5f, int retries = 0)
        {
            // Timeout is in seconds per attempt, and retries counts extra attempts, so the default
            // of 0 sends once; for example, 0.4 with 2 retries makes three attempts and takes at
            // least 1.2 s.
            return ApiPackage.Builder().Url(url).ApiModule("freecoins.direct").ApiRoute("freecoins").ApiName(api)
                .ApiToken(AccountManager.Instance().GetUserToken()).CallTimeout(timeout).RetryTimes(retries).Build();
        }

        [Fact]
        public void ACallFailedWhileTheServerIsDownIsRetriedWhenItIsBackAndTheSocketReconnects()
        {
            using (var game = LobbyGame())
            {
                EnterLobby(game);
                // the background services: the push token (Firebase) and the advertising id (Adjust) reach the server
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("refresh_push_key") && game.Server.Calls.Contains("upload_aid")));
                // The account is found by the guest's token, so the push key checked is the one
                // this client uploaded, which is the fcm- prefix joined to the device id.
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                Assert.Equal("fcm-" + SystemInfo.deviceUniqueIdentifier, (string)account["pushKey"]);

                // With the server stopped, both the socket and the HTTP calls fail, so the list
                // call made by the window that the Kabar button opens cannot be answered.
                game.Server.Stop();
                game.Do("click " + Kabar);
                // the socket's reconnect view counts its tries; once they are used up and the message list's call has
                // timed out on each retry, the window offers to retry
                Assert.True(game.RunUntil(() => game.Do("tree " + Tips).Contains("Reconnecting (1/5)")));
                // 40 seconds covers the socket's reconnect tries plus the list call's timed-out
                // retries; the loading view must also be gone, meaning the list call has given up.
                Assert.True(game.RunUntil(() => Shown(Retry) && !Shown(Pop + "/MessageCenter/DataLoadingView"), 40));
                Assert.Contains("Could not reach the server", game.Do("tree " + Tips + "/Common_Pop"));
                Assert.DoesNotContain("Welcome", game.Do("tree " + Pop + "/MessageCenter"));

                // Calls are counted from here, so the checks below look only at what the restart
                // and the retry send.
                int before = game.Server.Calls.Count;
                game.Server.Start();
                game.Do("click " + Retry);
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/MessageCenter").Contains("Welcome")));
                List<string> after = game.Server.Calls.Skip(before).ToList();
                // IndexOf gives -1 for a missing name, so this needs tcp:auth to be present and to
                // come before the message-list call, which means the list is fetched only after
                // the socket has authenticated again.
                Assert.True(after.IndexOf("tcp:auth") >= 0 && after.IndexOf("tcp:auth") < after.IndexOf("get_sys_message_new"));
                Assert.False(Shown(Tips + "/Common_Pop"));
                Assert.False(NetReconnectState.IsRetryConnecting);
            }
        }

        [Fact]
        public void ACallThatTimesOutIsSentOncePlusItsRetriesAndOnlyTheLastFailureIsAnswered()
        {
            // Port 0 lets the OS pick a free port, read back from LocalEndpoint when the URL is
            // built.
            var host = new TcpListener(IPAddress.Loopback, 0);
            host.Start();
            // Accepted clients are kept open and never read, so each attempt hangs until its own
            // timeout, and the count of clients is the number of attempts that reached the host.
            var held = new List<TcpClient>();
            // a host that takes each request and never answers
            new Thread(() =>
            {
                // The loop ends when host.Stop makes AcceptTcpClient throw SocketException, which
                // is swallowed; the lock guards held against the test thread's reads, and the
                // background flag keeps the thread from holding the process open.
                try { while (true) { TcpClient c = host.AcceptTcpClient(); lock (held) held.Add(c); } }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            try
            {
                using (var game = new TestGame())
                {
                    // A bare GameObject with its own EventDispatcher lies outside any context, so
                    // only this test's listener sees the Caller's events.
                    var caller = new GameObject("Caller").AddComponent<Caller>();
                    var events = new EventDispatcher();
                    caller.dispatcher = events;
                    int timeouts = 0;
                    events.AddListener("HttpCallTimeOut", () => timeouts++);
                    var answers = new List<IWWWPackage>();
                    DateTime start = DateTime.UtcNow;
                    // 0.4 s per attempt with 2 retries means three attempts, so no answer can come
                    // sooner than 1.2 s after start.
                    caller.Call(Request("http://127.0.0.1:" + ((IPEndPoint)host.LocalEndpoint).Port + "/api", "get_box_status", 0.4f, 2), answers.Add);

                    Assert.True(game.RunUntil(() => answers.Count > 0, 5));
                    Assert.True(DateTime.UtcNow - start >= TimeSpan.FromSeconds(1.2));
                    // The predicate never holds, so this simply runs 0.6 s more to catch a late
                    // second answer.
                    game.RunUntil(() => false, 0.6);
                    Assert.Single(answers);
                    Assert.False(answers[0].ApiCallSuccess());
                    // The single answer is a failure with result code -1, and each of the 3
                    // attempts both raised a timeout event and opened its own connection.
                    Assert.Equal("-1", answers[0].ApiResultCode());
                    Assert.Equal(3, timeouts);
                    lock (held) Assert.Equal(3, held.Count);
                }
            }
            finally
            {
                // Stopping the listener ends the accept thread; the held clients are closed
                // whether or not the asserts passed.
                host.Stop();
                lock (held) held.ForEach(c => c.Close());
            }
        }

        [Fact]
        public void FailedCallsWaitUnderOneWindowAndItsRetrySendsEachOnce()
        {
            using (var game = LobbyGame())
            {
                EnterLobby(game);
                // Waits out any reconnect left from the login, so the failures below happen with
                // the socket up.
                Assert.True(game.RunUntil(() => !NetReconnectState.IsRetryConnecting));
                // Attached under MainView and given the hall context's dispatcher, the Caller
                // shares the failed-call list and retry window that the game's own mediators use.
                var caller = Player.Shell.Find("Root/MainView").AddComponent<Caller>();
                caller.dispatcher = ((MVCSContext)Player.Shell.Find("Root").GetComponent<HallRoot>().context).dispatcher;
                // The running server's HTTP port, so the retried requests succeed.
                string api = "http://127.0.0.1:" + game.Server.HttpPort + "/api";
                int retried = 0;

                // the socket is up: a failed call shows the window; a second one waits under the same window
                caller.Failed(Request(api, "get_box_status"), () => retried++);
                caller.Failed(Request(api, "get_login_reward_time"), () => retried++);
                Assert.True(game.RunUntil(() => Shown(Retry)));
                // Exactly one active Common_Pop among the tip windows, so the second failure did
                // not open a window of its own.
                Assert.Single(Player.Shell.Find(Tips).transform.Cast<Transform>(), t => t.name == "Common_Pop" && t.gameObject.activeSelf);

                int before = game.Server.Calls.Count;
                game.Do("click " + Retry);
                // Both queued requests reach the server after the single click, and each retry
                // action runs once.
                Assert.True(game.RunUntil(() => game.Server.Calls.Skip(before).Count(c => c == "get_box_status" || c == "get_login_reward_time") == 2));
                Assert.Equal(2, retried);
                Assert.False(Shown(Tips + "/Common_Pop"));

                // the list is emptied by its retry: another retry sends nothing again
                caller.dispatcher.Dispatch("HandleHttpFailedList");
                game.RunUntil(() => false, 1);
                Assert.Equal(2, game.Server.Calls.Skip(before).Count(c => c == "get_box_status" || c == "get_login_reward_time"));
                Assert.Equal(2, retried);
            }
        }

        // A view whose mediator is a Caller: its window is closed by destroying it.
        private class CallerView : strange.extensions.mediation.impl.View { }

        [Fact]
        public void ACallFailedInAClosedWindowDoesNotStopTheRetryOfTheOthers()
        {
            using (var game = LobbyGame())
            {
                EnterLobby(game);
                // Waits out any reconnect left from the login, so the failures below raise the
                // retry window straight away.
                Assert.True(game.RunUntil(() => !NetReconnectState.IsRetryConnecting));
                var context = (MVCSContext)Player.Shell.Find("Root").GetComponent<HallRoot>().context;
                // With this binding, adding a CallerView under the hall makes the context attach a
                // Caller as its mediator, so each window below has its own.
                context.mediationBinder.Bind<CallerView>().To<Caller>();
                string api = "http://127.0.0.1:" + game.Server.HttpPort + "/api";

                // a window's call fails, then the window is closed; another's call fails under the same retry window
                var closed = new GameObject("Closed");
                closed.transform.SetParent(Player.Shell.Find("Root/MainView").transform);
                // The request fails with no retry action, and the window is destroyed while its
                // request still waits in the list.
                closed.AddComponent<CallerView>().GetComponent<Caller>().Failed(Request(api, "get_box_status"), null);
                UnityEngine.Object.Destroy(closed);
                var open = new GameObject("Open");
                open.transform.SetParent(Player.Shell.Find("Root/MainView").transform);
                open.AddComponent<CallerView>().GetComponent<Caller>().Failed(Request(api, "get_login_reward_time"), null);
                Assert.True(game.RunUntil(() => Shown(Retry)));

                int before = game.Server.Calls.Count;
                game.Do("click " + Retry);
                // The open window's request is sent, the destroyed window's request is not, and
                // the pop-up still closes.
                Assert.True(game.RunUntil(() => game.Server.Calls.Skip(before).Contains("get_login_reward_time")));
                Assert.DoesNotContain("get_box_status", game.Server.Calls.Skip(before));
                Assert.False(Shown(Tips + "/Common_Pop"));
            }
        }

        [Fact]
        public void TheFrameRateReportCarriesWhatWasMeasuredAndTheNextStartsAfresh()
        {
            using (var game = LobbyGame())
            {
                EnterLobby(game);
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                // Runs 2.5 s in the lobby, so a few one-second frame-rate samples exist before the
                // report.
                game.RunUntil(() => false, 2.5);

                // a scene change reports the frame rates measured each second since the last report
                AppDataReportManager.Instance().ReportFpsData();
                // The server stores the last report on the account; the report's b, c and d are
                // read as average, minimum and maximum, which must satisfy 0 < min ≤ avg ≤ max.
                Assert.True(game.RunUntil(() => account["fpsReport"] != null));
                JToken report = account["fpsReport"];
                Assert.Equal("Lobby", (string)report["a"]);
                int avg = (int)report["b"], min = (int)report["c"], max = (int)report["d"];
                Assert.True(min > 0 && min <= avg && avg <= max, report.ToString());

                // nothing measured since: nothing is sent
                int before = game.Server.Calls.Count;
                // No samples were taken since the first report, so no upload_fps_data call may
                // follow within 0.5 s.
                AppDataReportManager.Instance().ReportFpsData();
                game.RunUntil(() => false, 0.5);
                Assert.DoesNotContain("upload_fps_data", game.Server.Calls.Skip(before));
            }
        }

        [Fact]
        public void AHeadImageIsFetchedOnceThenReadFromTheDiskWhereTheLeastUsedGoOverTheLimit()
        {
            // A fresh temporary data directory per test keeps each test's cache separate.
            string data = Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
            string heads = Path.Combine(data, "ImageCache", "HeadImg");
            Directory.CreateDirectory(heads);
            // the cache holds 300 head images: the oldest used goes when a new one comes
            for (int i = 0; i < 300; i++)
            {
                string file = Path.Combine(heads, "old_" + i + ".png");
                File.WriteAllBytes(file, new byte[1]);
                // Every file was last used an hour ago, except every fiftieth, which is older by
                // 30 + i/50 minutes: old_0 by 30 and old_250 by 35, so old_250 is the least
                // recently used.
                File.SetLastAccessTime(file, DateTime.Now.AddHours(-1).AddMinutes(i % 50 == 0 ? -30 - i / 50 : 0));
            }
            using (var game = new TestGame(data))
            {
                var log = new List<string>();
                // Collects the server's request lines, so the downloads of one image can be
                // counted.
                game.Server.Log = line => { lock (log) log.Add(line); };
                // Waits for the start-up deletion pass, so the checks below see the cache after
                // it.
                Assert.True(game.RunUntil(() => Shown(Tourist) && LocalImageDeleter.IsInitDeletorFinish()));
                var image = new GameObject("Head").AddComponent<Image>();
                bool? loaded = null;
                LoadImgCallback done = (img, ok) => loaded = ok;

                // head_7.png is not on disk, so it is fetched from the server and written to the
                // cache.
                LocalImageLoader.GetInstance().LoadImageTexture(image, "head_7.png", EM_LocalLoaderType.HeadImg, done);
                Assert.True(game.RunUntil(() => loaded != null));
                Assert.True(loaded.Value && image.sprite != null);
                string cached = Path.Combine(heads, "head_7.png");
                Assert.True(File.Exists(cached));
                // The new file makes 301, so one is removed: old_250, the oldest, goes, while
                // old_0, only 30 minutes older, stays.
                Assert.True(game.RunUntil(() => Directory.GetFiles(heads).Length == 300));
                Assert.False(File.Exists(Path.Combine(heads, "old_250.png")));
                Assert.True(File.Exists(Path.Combine(heads, "old_0.png")));

                // a new start has no images in memory (log-out clears them): the file is read and its use renewed
                File.SetLastAccessTime(cached, DateTime.Now.AddDays(-2));
                LocalImageLoader.GetInstance().ClearCache();
                image.sprite = null;
                loaded = null;
                LocalImageLoader.GetInstance().LoadImageTexture(image, "head_7.png", EM_LocalLoaderType.HeadImg, done);
                Assert.True(game.RunUntil(() => loaded != null));
                Assert.True(loaded.Value && image.sprite != null);
                // A single download across both loads proves the second load came from the disk.
                lock (log) Assert.Single(log, line => line.Contains("/img/head_7.png"));
                Assert.True(File.GetLastAccessTime(cached) > DateTime.Now.AddHours(-1));
            }
        }

        [Fact]
        public void CachedImagesUnusedForLongerThanTheirKindKeepsAreDeletedAtStart()
        {
            string data = Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
            // Days since last use; each kind's _old file sits at that kind's limit and its _new
            // file a day under it.
            var ages = new Dictionary<string, int>
            {
                { "HeadImg/h_old.png", 3 }, { "HeadImg/h_new.png", 2 },             // head images: 3 days
                { "ActivityImg/a_old.png", 7 }, { "ActivityImg/a_new.png", 6 },     // activity: 7
                { "ItemImg/i_old.png", 30 }, { "ItemImg/i_new.png", 29 },           // items: 30
                { "FeedBackImg/f_new.png", 59 },                                    // feedback: 60
            };
            foreach (var age in ages)
            {
                string file = Path.Combine(data, "ImageCache", age.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, new byte[1]);
                // The extra minute puts each file just past its whole number of days; for example,
                // h_old is 3 days and 1 minute old, beyond the 3-day keep.
                File.SetLastAccessTime(file, DateTime.Now.AddDays(-age.Value).AddMinutes(-1));
            }
            using (var game = new TestGame(data))
            {
                Assert.True(game.RunUntil(() => Shown(Tourist) && LocalImageDeleter.IsInitDeletorFinish()));
                foreach (var age in ages)
                {
                    // Only files named _new survive the start-up deletion.
                    Assert.Equal(age.Key.Contains("_new"), File.Exists(Path.Combine(data, "ImageCache", age.Key)));
                }
            }
        }
    }
}
