/*
 * Tests the Lobby's entry chain of award windows and its top bar against the test server.
 * LobbyGame marks the guide done and switches off the sign-in award. Each test then edits the
 * player record before GuestLogin, follows the windows the chain opens and closes them, and checks
 * the UI tree, the server's account fields and Server.Calls. StartAgain restarts the client on the
 * same saved prefs and the same server, so a test can check what the next launch's chain shows.
 * Post calls freecoins APIs directly with the client's token to check the server's refusals.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string TopBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel";

        // An account whose novice guide is done comes to the Lobby (LoginMainMediator.OnLoadRequiredFinish); the sign-in
        // award is switched off (module_disable) so that the entry chain holds only what a test is about.
        private static TestGame LobbyGame()
        {
            // No regRewardDays is set here, so the register award is due unless a test sets a
            // value before GuestLogin.
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            return game;
        }

        private static void GuestLogin(TestGame game)
        {
            Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null));
            // An empty result means the guest button was found and clicked.
            Assert.Equal("", game.Do("click " + Tourist));
        }

        private static bool Shown(string path)
        {
            return Player.Shell.Find(path) != null;
        }

        private static JObject Account(TestGame game)
        {
            // Resolves the account by the token the client holds, so the fields read are the
            // server's and change as the server updates them.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // The player quits and starts the game again on the same device: its saved data stay, the server runs on.
        private static void StartAgain()
        {
            // The order matters: the client loop and process are reset first, PlayerPrefs is then
            // reread from what was saved, and the scenes start last, so the new start finds the
            // stored token.
            EngineLoop.Reset();
            TestGame.NewProcess();
            PlayerPrefs.Reload();
            Player.Scenes.Start();
        }

        // An API of freecoins.direct as the client's package asks it.
        private static JObject Post(TestGame game, string api)
        {
            // Sends no parameters; each freecoins API used here needs only the token.
            return game.Call(AccountManager.Instance().GetUserToken(), "freecoins.direct", "freecoins", api);
        }

        [Fact]
        public void GuestLoginLandsInTheLobbyWhoseTopBarShowsTheServersCoinsAndName()
        {
            using (var game = LobbyGame())
            {
                JToken player = game.Server.World["player"];
                // A regRewardDays of 3 keeps the register award out of the chain, so the activity
                // center is the only window to close.
                player["regRewardDays"] = 3;
                player["name"] = "Ayu";
                player["coins"] = 1234567;
                player["diamonds"] = 89;
                GuestLogin(game);

                // from the Login scene the entry chain ends with the activity center; the hall shows when it closes
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
                // The top bar stays hidden while the activity center is open; the hall appears
                // only after it closes.
                Assert.False(Shown(TopBar));
                game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Shown(TopBar)));

                JObject account = Account(game);
                string bar = game.Do("tree " + TopBar + "/InformationBar/Panel");
                // The top bar shows the stored name with the account id appended.
                Assert.Contains("Text_Name \"Ayu" + account["id"] + "\"", bar);
                // The expected chip text is built with the same GetFormatSize helper, so the test
                // does not depend on how large numbers are abbreviated.
                Assert.Contains("Text_ChipsNUB \"" + 1234567L.GetFormatSize() + "\"", bar);
                Assert.Contains("Image_BG/Text_NUB \"89\"", bar);
                // An empty Except means each of the four hall APIs was called at least once; order
                // and repeats are not checked.
                Assert.Empty(new[] { "get_box_status", "get_activities_red_count", "get_login_reward_time", "goods_hall_offer" }.Except(game.Server.Calls));
            }
        }

        [Fact]
        public void RegisterAwardComesFirstOnceAndIsNotDueAgainAfterItIsTaken()
        {
            using (var game = LobbyGame())
            {
                GuestLogin(game);
                Assert.True(game.RunUntil(() => Shown(Pop + "/RegistAward"), 15));
                // The register award comes before the activity center in the chain.
                Assert.False(Shown(Pop + "/ActivityCenter"));
                Assert.Contains("Day1/Text_Desc \"5000 coins\"", game.Do("tree " + Pop + "/RegistAward/Panel/AwardList"));

                JObject account = Account(game);
                long coins = (long)account["coins"];
                game.Do("click " + Pop + "/RegistAward/Panel/GetReward/Button_GetAward");
                Assert.True(game.RunUntil(() => Shown(Pop + "/CommonRewardPop")));
                // Taking the day-1 award stores regRewardDays 1 and adds its 5000 coins on the
                // server at once.
                Assert.Equal(1, (int)account["regRewardDays"]);
                Assert.Equal(coins + 5000, (long)account["coins"]);

                // the reward window covers the register award: the chain waits for the award to close, not for it to hide
                Assert.False(Shown(Pop + "/ActivityCenter"));
                // The popup is clicked on every poll until it is gone, because it may not accept
                // the click on the first frame it is found.
                Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/CommonRewardPop") == "" && !Shown(Pop + "/CommonRewardPop")));
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter")));
                Assert.False(Shown(Pop + "/RegistAward"));

                // taken today: not again, neither by the server nor on the next start's chain
                Assert.Equal(global::GameServer.Apis.CodeRegAwardNotDue, (string)Post(game, "get_reg_reward")["r"]);
                Assert.Equal(1, (int)account["regRewardDays"]);
                Assert.Equal(coins + 5000, (long)account["coins"]);
                // Calls made from here on belong only to the restarted client.
                int before = game.Server.Calls.Count;
                StartAgain();
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
                // The restarted chain still asks get_reg_reward_info, but the answer keeps the
                // award window closed.
                Assert.Contains("get_reg_reward_info", game.Server.Calls.Skip(before));
                Assert.False(Shown(Pop + "/RegistAward"));
            }
        }

        [Fact]
        public void PlayerBackAfterAWeekGetsTheRecallAwardInTheChainBeforeTheActivityCenter()
        {
            using (var game = LobbyGame())
            {
                game.Server.World["player"]["regRewardDays"] = 3;
                GuestLogin(game);
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
                JObject account = Account(game);
                long coins = (long)account["coins"];

                // Moving lastLogin 10 days back before the restart is what makes this login count
                // as a return after a week.
                account["lastLogin"] = DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd");
                StartAgain();
                // The recall award opens ahead of the activity center.
                Assert.True(game.RunUntil(() => Shown(Pop + "/Recall"), 15));
                Assert.False(Shown(Pop + "/ActivityCenter"));
                Assert.Contains("Text_Number \"" + 20000L.GetFormatSize() + "\"", game.Do("tree " + Pop + "/Recall/Panel"));
                // The 20000 coins are already on the server while the window is still showing.
                Assert.Equal(coins + 20000, (long)account["coins"]);

                game.Do("click " + Pop + "/Recall/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter")));

                // given with that login only: the next start is not a week later
                StartAgain();
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
                Assert.False(Shown(Pop + "/Recall"));
                // Coins stay at the first total, so the recall award was not given twice.
                Assert.Equal(coins + 20000, (long)account["coins"]);
            }
        }

        [Fact]
        public void LoginAwardTakenFromTheTopBarStartsItsCountdownAndIsRefusedUntilItEnds()
        {
            using (var game = LobbyGame())
            {
                game.Server.World["player"]["regRewardDays"] = 3;
                GuestLogin(game);
                Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
                game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Shown(TopBar)));
                JObject account = Account(game);
                long coins = (long)account["coins"];

                game.Do("click " + TopBar + "/Icon/Activity/Button_LoginAward");
                Assert.True(game.RunUntil(() => Shown(Pop + "/Login_Award")));
                // The window offers 5 claims; taking one leaves 4 and adds 2000 coins.
                Assert.Contains("Text_LeftCount \"5\"", game.Do("tree " + Pop + "/Login_Award/Panel"));
                game.Do("click " + Pop + "/Login_Award/Panel/Button_Get");
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/Login_Award/Panel").Contains("Text_LeftCount \"4\"")));
                Assert.Equal(coins + 2000, (long)account["coins"]);
                // The countdown starts at 10:00, and the regex also accepts 09:xx in case a second
                // has passed before the tree is read.
                Assert.Matches("Text_Time \"00:(10:00|09:[0-5][0-9])\"", game.Do("tree " + Pop + "/Login_Award/Panel"));

                // the top bar counts down too, and shows the coins the server pushed
                game.Do("click " + Pop + "/Login_Award/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Shown(TopBar)));
                // The top bar's countdown uses the same time in minutes and seconds, without the
                // leading hour part.
                Assert.True(game.RunUntil(() => Regex.IsMatch(game.Do("tree " + TopBar + "/Icon/Activity/Button_LoginAward"), "Text_Reward \"(10:00|09:[0-5][0-9])\"")));
                // The top bar's chip count rises by the 2000 without a new login, showing the
                // client received the server's pushed coins.
                Assert.True(game.RunUntil(() => game.Do("tree " + TopBar + "/InformationBar/Panel").Contains("Text_ChipsNUB \"" + (coins + 2000).GetFormatSize() + "\"")));

                // before the countdown ends the server refuses, and after the day's last one it is all done
                Assert.Equal(global::GameServer.Apis.CodeLoginAwardTimeNotReach, (string)Post(game, "get_login_reward")["r"]);
                // Setting loginRewardTaken to 5, the count the window started from, makes the
                // server answer AllCompleted even though the countdown has not ended.
                account["loginRewardTaken"] = 5;
                Assert.Equal(global::GameServer.Apis.CodeLoginAwardAllCompleted, (string)Post(game, "get_login_reward")["r"]);
                Assert.Equal(coins + 2000, (long)account["coins"]);
            }
        }
    }
}
