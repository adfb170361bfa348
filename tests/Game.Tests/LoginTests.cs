/*
 * Covers the login flow from the Login scene: guest login, automatic relogin from saved prefs,
 * refusal of a token the server never gave, a refused Facebook login, forced updates and the
 * encrypted API package. Tests drive the client through game.Do and RunUntil. They then compare
 * Server.Calls, the account found by device login in the server world, and the values the client
 * wrote to PlayerPrefs. StartAgain restarts on the same prefs and server. Post sends
 * self_base_info with an explicit token so the server's token check can be tried directly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Main;
using VELLAVO.Manager;
using VELLAVO.Utils;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";

        // What LoginMainMediator loads after the login before it changes the scene (IsRequiredFinished).
        private static readonly string[] RequiredInfo =
        {
            "get_loading_tips", "self_base_info", "query_using_role", "is_have_new_msg", "get_host_config", "module_disable",
            "get_reg_reward_info", "get_signin_reward_info", "get_signin_spin_info", "goods_hall_offer", "is_open_self_pay",
            "goods_notice_page", "ak_apply_game_status", "get_url_config", "role_growth_config", "gashapon_info",
        };

        private static void GuestLogin(TestGame game)
        {
            Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null));
            Assert.Equal("", game.Do("click " + Tourist));
        }

        private static JObject Account(TestGame game)
        {
            // Finds the account by login type "0" and the device id instead of by token, so it
            // works before any token is saved and returns null when no account was made.
            return game.Server.World.FindByLogin("0", SystemInfo.deviceUniqueIdentifier);
        }

        // The player quits and starts the game again on the same device: its saved data stay, the server runs on.
        private static void StartAgain()
        {
            // The client loop and process are reset before PlayerPrefs is reread, and the scenes
            // start last, so the new start reads the saved token.
            EngineLoop.Reset();
            TestGame.NewProcess();
            PlayerPrefs.Reload();
            Player.Scenes.Start();
        }

        [Fact]
        public void GuestLoginFromTheLoginSceneLoadsTheNextSceneWithTheServersAccount()
        {
            using (var game = new TestGame())
            {
                GuestLogin(game);
                // A new account has not taken its novice award, so the next scene is the Guide,
                // whose root object appears here.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuideRoot>() != null, 15));

                var calls = game.Server.Calls;
                // Login is the first call; every required-info call comes after it.
                Assert.Equal("login", calls[0]);
                Assert.Empty(RequiredInfo.Except(calls));
                Assert.Contains("finish_op_guide", calls);

                // a new account: its token kept for the next start, its info loaded, the Guide first (novice award not taken)
                JObject account = Account(game);
                Assert.NotNull(account);
                Assert.Equal((string)account["token"], PlayerPrefs.GetString("##UserToken"));
                Assert.Equal("0", PlayerPrefs.GetString("##UserType"));
                Assert.Equal((string)account["id"], UserInfoManager.Instance()._selfBaseInfo._userID);
                Assert.Equal("Guide", PlayerPrefs.GetString("##CurrentSceneName"));
                Assert.Null(UnityEngine.Object.FindObjectOfType<LoginRoot>());

                // the report's ping measures ten round trips and stops: the server hands the times back
                Assert.True(game.RunUntil(() => game.Server.Calls.Count(c => c == "ping") >= 10));
                game.Do("wait 0.5");
                Assert.Equal(10, game.Server.Calls.Count(c => c == "ping"));
            }
        }

        [Fact]
        public void NextStartLogsTheSavedGuestInByItself()
        {
            using (var game = new TestGame())
            {
                GuestLogin(game);
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuideRoot>() != null, 15));
                string id = (string)Account(game)["id"];
                // Calls made after this count belong only to the restarted client.
                int before = game.Server.Calls.Count;

                StartAgain();
                // No click is needed: reaching HallRoot means the saved guest logged in by itself.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<HallRoot>() != null, 15));

                // no click: the saved guest logs in as the same account, which has been in once, so the Lobby comes next
                var again = game.Server.Calls.Skip(before).ToList();
                Assert.Equal("login", again[0]);
                Assert.Contains("self_base_info", again);
                Assert.Equal(id, (string)Account(game)["id"]);
                Assert.Equal(id, UserInfoManager.Instance()._selfBaseInfo._userID);
                Assert.Equal("Lobby", PlayerPrefs.GetString("##CurrentSceneName"));
            }
        }

        [Fact]
        public void StaleTokenIsRefusedAndTheGuestsNextLoginGetsTheServersToken()
        {
            // saved data from an earlier server: a guest token this server never gave
            string data = Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // persistentDataPath is set before Reload so that PlayerPrefs reads and writes in the
            // new directory.
            Application.persistentDataPath = data;
            PlayerPrefs.Reload();
            PlayerPrefs.SetString("##UserAccount", SystemInfo.deviceUniqueIdentifier);
            PlayerPrefs.SetString("##UserToken", "stale-token");
            PlayerPrefs.SetString("##UserType", "0");

            // The game is given the same directory, so its client starts with the stale prefs
            // written above.
            using (var game = new TestGame(data))
            {
                // The saved guest logs in by itself and reaches the Guide, so the stale token did
                // not stop the login.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuideRoot>() != null, 15));
                Assert.Equal("login", game.Server.Calls[0]);
                string token = (string)Account(game)["token"];
                // After login the saved token is the one the server holds for the account.
                Assert.Equal(token, PlayerPrefs.GetString("##UserToken"));

                // Both the stale token and an empty one get "401" from the server.
                Assert.Equal("401", (string)Post(game, "stale-token")["r"]);
                Assert.Equal("401", (string)Post(game, "")["r"]);
                JObject ok = Post(game, token);
                Assert.Equal("0", (string)ok["r"]);
                // With the server's token the call succeeds and p.a carries the account id.
                Assert.Equal((string)Account(game)["id"], (string)ok["p"]["a"]);
            }
        }

        // self_base_info as the client's package asks it.
        private static JObject Post(TestGame game, string token)
        {
            return game.Call(token, "user.direct", "baseinfo", "self_base_info");
        }

        [Fact]
        public void RefusedFacebookLoginShowsTheFailedTipAndKeepsTheLoginButtons()
        {
            using (var game = new TestGame())
            {
                Assert.True(game.RunUntil(() => Player.Shell.Find("Root/MainView/Canvas/Login/Button_FB") != null));
                game.Do("click Root/MainView/Canvas/Login/Button_FB");

                // The tip is matched by its start, so any text following "Facebook login failed"
                // still passes.
                Assert.True(game.RunUntil(() => game.Do("tree Root/MainView/Canvas/TipWindows").Contains("Common_Tips/Image_BG/Text \"Facebook login failed")));
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("is_fb_trouble")));
                // A refused Facebook login never sends the login API, and the guest button stays.
                Assert.DoesNotContain("login", game.Server.Calls);
                Assert.NotNull(Player.Shell.Find(Tourist));
                // The user type stays at "-1", since no login took place.
                Assert.Equal("-1", AccountManager.Instance().GetUserType());
            }
        }

        [Fact]
        public void TooOldAClientGetsTheForcedUpdateAndNoAccount()
        {
            using (var game = new TestGame())
            {
                // A minimum version equal to the latest makes the update forced for this client.
                game.Server.World["server"]["latestVersion"] = "1.1.0";
                game.Server.World["server"]["minVersion"] = "1.1.0";
                GuestLogin(game);

                const string announce = "Root/MainView/Canvas/PopWindows/Common_VersionAnnouncement";
                Assert.True(game.RunUntil(() => Player.Shell.Find(announce) != null));
                string tree = game.Do("tree " + announce);
                Assert.Contains("Text_Title \"New version 1.1.0\"", tree);
                Assert.Contains("this update is required", tree);
                // The login buttons are hidden while the forced-update announcement is open.
                Assert.Null(Player.Shell.Find(Tourist));
                // No account is created and no token saved.
                Assert.Null(Account(game));
                Assert.Equal("", PlayerPrefs.GetString("##UserToken"));

                // closing the forced update only brings the login buttons back
                game.Do("click " + announce + "/Panel/Buttons/Button_Cancel");
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null));
                // Login is the only call: the update answer stops the chain before any required
                // info is loaded.
                Assert.Equal(new[] { "login" }, game.Server.Calls.ToArray());
            }
        }

        [Fact]
        public void ForcedUpdateToAVersionWithATwoDigitPartShowsTheAnnouncement()
        {
            using (var game = new TestGame())
            {
                // "1.0.10" is newer than the client's "1.0.0", though longer
                game.Server.World["server"]["latestVersion"] = "1.0.10";
                game.Server.World["server"]["minVersion"] = "1.0.10";
                GuestLogin(game);

                const string announce = "Root/MainView/Canvas/PopWindows/Common_VersionAnnouncement";
                Assert.True(game.RunUntil(() => Player.Shell.Find(announce) != null));
                // The title shows the version exactly as the server sent it.
                Assert.Contains("Text_Title \"New version 1.0.10\"", game.Do("tree " + announce));
            }
        }

        [Fact]
        public void EncryptedPackageIsSignedAsSentAndReadsAnEncryptedReply()
        {
            using (var game = new TestGame())
            {
                // The config manager exists only once the client has started, so the flag is set
                // after this wait.
                Assert.True(game.RunUntil(() => ConfigManager.Instance() != null));
                // Turning on _apiEncrypt affects packages built after it, such as the one below.
                ConfigManager.Instance()._apiEncrypt = true;

                var parameter = new LoginRequestParameter { _userAccount = "device-1", _userType = "0", _platform = "0" };
                var package = ApiPackage.Builder().Url("http://127.0.0.1/api").ApiModule("login.direct").ApiRoute("login")
                    .ApiName("login").ApiToken("token-1").ApiSyncParameter(parameter).ApiResponse(new LoginResponseParameter()).Build();
                string body = package.Serialize();

                // The module and API name "login" are not readable in the body, so it was
                // encrypted.
                Assert.DoesNotContain("login", body);
                // The signature is taken over the encrypted body, not over the decrypted JSON.
                Assert.Equal(StringUtil.Sign(body), package.Sign());
                Assert.NotEqual(StringUtil.Sign(StringUtil.AESDecrypt(body)), package.Sign());
                // The decrypted JSON carries the module in e, the token in k, and under d the API
                // name in a and the parameters in p.
                var sent = (IDictionary)MiniJSON.Json.Deserialize(StringUtil.AESDecrypt(body));
                Assert.Equal("login.direct", sent["e"]);
                Assert.Equal("token-1", sent["k"]);
                var d = (IDictionary)sent["d"];
                Assert.Equal("login", d["a"]);
                Assert.Equal("device-1", ((IDictionary)d["p"])["a"]);

                package._apiCallStatus = "0";
                package.Deserialize(StringUtil.AESEncrypt("{\"r\":\"0\",\"p\":{\"k\":\"t2\",\"n\":\"1\",\"u\":\"7\"}}"));
                Assert.True(package.ApiResultSuccess());
                // FromObject fills the LoginResponseParameter from the reply's p fields, giving
                // token t2 and a new-register flag that is true.
                Assert.True(package._apiResponse.FromObject(package.ApiResultParameter()));
                var reply = (LoginResponseParameter)package._apiResponse;
                Assert.Equal("t2", reply._userToken);
                Assert.True(reply._isNewRegister);
            }
        }
    }
}
