/*
 * Drives the client through its personal-info window and checks both the rendered UI tree and the
 * test server's world. Lobby edits the server world, runs an optional prepare hook, logs in as a
 * guest and closes the activity center. OwnInfo builds on Lobby: it opens the window from the top
 * bar and waits until the server's stats are drawn. Tests act through game.Do commands (click,
 * type, tree, wait) and poll with RunUntil. They read back the account that the client's current
 * token maps to through Account, or call server APIs directly through Post with that same token.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using VELLAVO.Manager;
using VELLAVO.Views;
using Xunit;

namespace Game.Tests
{
    // Personal info: PersonalCenter (PersonalInfoView -> PersonalInfoMediator) opened from the top bar's InformationBar.
    public class InfoTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string TopBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel";
        /// <summary>
        /// Myself and Other are sibling panels under the same Data node, so own info and another
        /// player's info are checked under different children of one window.
        /// </summary>
        private const string Myself = Pop + "/PersonalCenter/Panel/RightBar/Data/Myself";
        private const string Other = Pop + "/PersonalCenter/Panel/RightBar/Data/Other";
        private const string FriendButton = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Teman";
        /// <summary>
        /// The first request row of the friend system's Applicant list, which the second test fills
        /// with one entry.
        /// </summary>
        private const string Applicant = Pop + "/FriendSystem/Right_List/Applicant/Scroll_View/Viewport/Content/Item";

        // A guest whose novice guide is done, in the Lobby with the activity center closed.
        private static TestGame Lobby(Action<TestGame> prepare = null)
        {
            // Every change to the server world, including the prepare hook, is made before the
            // first RunUntil, so the guest login that follows reads these values.
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            // With regRewardDays set, the entry chain ends at the activity center instead of
            // opening the register award, so the two steps below only have one window to close.
            player["regRewardDays"] = 7;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            prepare?.Invoke(game);
            Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null));
            game.Do("click " + Tourist);
            // The longer 15-second limit covers the login, the required-info loading and the scene
            // change before the entry chain opens its window.
            Assert.True(game.RunUntil(() => Player.Shell.Find(Pop + "/ActivityCenter") != null, 15));
            game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
            Assert.True(game.RunUntil(() => Player.Shell.Find(TopBar) != null));
            return game;
        }

        // ... and its own info open from the top bar, the stats come from the server.
        private static TestGame OwnInfo()
        {
            TestGame game = Lobby();
            // Do returns an empty string when the command found and acted on its target, so this
            // assertion fails if the top bar has no InformationBar.
            Assert.Equal("", game.Do("click " + TopBar + "/InformationBar"));
            // Polling on one server-supplied stat shows that the record data has arrived, so
            // callers can read the rest of Record without waiting again.
            Assert.True(game.RunUntil(() => game.Do("tree " + Myself + "/Record").Contains("Text_MachineNumberNUM \"120\"")));
            return game;
        }

        /// <summary>
        /// Looks up the server-side account by the token the client holds now, so it reflects what
        /// the server stored and not what the UI shows.
        /// </summary>
        private static JObject Account(TestGame game)
        {
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        private static void EditName(TestGame game, string name)
        {
            // Button opens the edit box, type fills it, and the short wait lets the input field
            // take the text before Button_Yes commits it; EditName checks only that the typing and
            // the commit found their targets.
            game.Do("click " + Myself + "/Name/Button");
            Assert.Equal("", game.Do("type " + Myself + "/Name/NameTFInputField " + name));
            game.Do("wait 0.2");
            Assert.Equal("", game.Do("click " + Myself + "/Name/Button_Yes"));
        }

        // An API of user.direct / baseinfo as the client's package asks it.
        private static JObject Post(TestGame game, string api, JObject p = null)
        {
            // Sends with the client's own token, so the server answers as if this player asked; p
            // may be null for APIs without parameters.
            return game.Call(AccountManager.Instance().GetUserToken(), "user.direct", "baseinfo", api, p);
        }

        [Fact]
        public void OwnInfoFromTheTopBarShowsTheStatsAndANewNameSexAndHeadReachTheTopBarAndTheServer()
        {
            using (var game = OwnInfo())
            {
                string record = game.Do("tree " + Myself + "/Record");
                // Stats are compared in the formatted form the window shows, a percentage and a
                // K-suffixed amount.
                Assert.Contains("Text_WinningRateNUM \"52%\"", record);
                Assert.Contains("Text_BiggestWinNUM \"250K\"", record);

                EditName(game, "Budi");
                Assert.True(game.RunUntil(() => game.Do("tree " + Myself + "/Name").Contains("Text_Name \"Budi\"")));
                // The new name is on the server as soon as the UI shows it, unlike the sex, which
                // is checked again after the window closes.
                Assert.Equal("Budi", (string)Account(game)["name"]);

                // a system head is saved at once; the sex (man "1" -> woman "0") when the window closes
                game.Do("click " + Myself + "/Head/Image_MyAvatar");
                Assert.Equal("", game.Do("click " + Myself + "/Head/HeadSelect/Image_BG/SystemAvatar3"));
                Assert.True(game.RunUntil(() => (string)Account(game)["head"] == "defaultavatar/SystemAvatar3.png"));
                Assert.Equal("", game.Do("click " + Myself + "/Image_Sex_Bg"));
                Assert.Contains("Personal_Sex_Girl", game.Do("tree " + Myself + "/Image_Sex_Bg"));
                // The UI already shows the girl sprite while the server still holds the earlier
                // value.
                Assert.Equal("1", (string)Account(game)["sex"]);

                game.Do("click " + Pop + "/PersonalCenter/Panel/Button_Close");
                // Closing the window carries the new name up to the top bar's information panel.
                Assert.True(game.RunUntil(() => game.Do("tree " + TopBar + "/InformationBar/Panel").Contains("Text_Name \"Budi\"")));
                Assert.True(game.RunUntil(() => (string)Account(game)["sex"] == "0"));
            }
        }

        // Another player's info, opened from the friend requests in the friend system: the server's base info and stats of that
        // player; the add-friend request (the table's Button_AddFriend -> "TryToAddFriend", the button shows at the table only)
        // reaches that player's requests.
        [Fact]
        public void AnotherPlayersInfoShowsTheirStatsAndAFriendRequestReachesThem()
        {
            // The prepare lambda captures the created account here, so the test body can read that
            // account's friendRequests later.
            JObject other = null;
            using (var game = Lobby(g =>
            {
                other = g.Server.World.CreateAccount("0", "info-other", "Wati");
                // With 10 games and 4 wins, the window later shows a winning rate of 4 / 10 = 40%.
                other["games"] = 10;
                other["wins"] = 4;
                ((JArray)g.Server.World["friendRequests"]).Insert(0, new JObject
                {
                    ["id"] = (string)other["id"], ["name"] = "Wati", ["head"] = "head_1.png", ["sex"] = "0", ["level"] = 1, ["coins"] = 50000,
                    ["online"] = true, ["roomBet"] = 0, ["offlineHours"] = 0, ["facebook"] = false,
                });
            }))
            {
                // An empty result means the friend button was found and clicked.
                Assert.Equal("", game.Do("click " + FriendButton));
                Assert.True(game.RunUntil(() => Player.Shell.Find(Pop + "/FriendSystem/Left_Button/List_Button/Invitation") != null));
                game.Do("click " + Pop + "/FriendSystem/Left_Button/List_Button/Invitation");
                // The click is retried inside RunUntil because the Applicant list fills only after
                // the server's reply; once it returns an empty string the row existed and was
                // clicked.
                Assert.True(game.RunUntil(() => game.Do("click " + Applicant + "/Image_BG/Image_BG") == ""));
                // The 40% rate from the games and wins set above identifies the other player's
                // stats as coming from the server.
                Assert.True(game.RunUntil(() => game.Do("tree " + Other + "/Record").Contains("Text_WinningRateNUM \"40%\"")));
                Assert.Contains(Other + "/Text_Name \"Wati\"", game.Do("tree " + Other));

                // The event goes straight to the view's dispatcher, because this window shows no
                // add-friend button outside the table.
                UnityEngine.Object.FindObjectOfType<PersonalInfoView>().dispatcher.Dispatch("TryToAddFriend");
                JObject me = Account(game);
                // The type pattern also waits out the time before the other account has any
                // friendRequests array at all.
                Assert.True(game.RunUntil(() => other["friendRequests"] is JArray requests && requests.Any(r => (string)r["id"] == (string)me["id"])));
                // Confirms the request went through the server's add_friend API and not only into
                // the world.
                Assert.Contains("add_friend", game.Server.Calls);
            }
        }

        // At the table (the player's account is in a game at room r1): a tap on an opponent's role model (the model camera's
        // RayToRole raycast) opens that player's info; its add-friend button sends the request, which reaches that player (an
        // account seated as the table's first stand-in opponent) and closes the window.
        [Fact]
        public void AtTheTableATapOnAnOpponentsModelOpensTheirInfoAndAFriendRequestReachesThem()
        {
            using (var game = new TestGame())
            {
                JObject other = game.Server.World.CreateAccount("0", "info-table", "Wulan");
                // Putting the created account's id on the first bot makes the opponent model at
                // Root_1 belong to it.
                game.Server.World["table"]["bots"][0]["id"] = other["id"];
                JToken player = game.Server.World["player"];
                player["noviceAward"] = 1;
                player["guideState"] = 16383;
                // A room on the player record sends the client to the table after login instead of
                // to the Lobby.
                player["room"] = "r1";
                game.Server.World["table"]["startSeconds"] = 30;
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null, 15));
                game.Do("click " + Tourist);

                const string Model = "Root/MainView/ModelRoot/PlayerModel/Root_1/New Game Object";
                // At the table the info window lives under UIRoot's CommonPopWindowPanel, not
                // under PopWindows as in the Lobby.
                const string Seen = "Root/MainView/UIRoot/CommonPopWindowPanel/PersonalCenter/Panel/RightBar/Data/Other";
                // The tap is retried for up to 20 seconds because the table and its role models
                // load after login; "New Game Object" is the node name as it stands.
                Assert.True(game.RunUntil(() => game.Do("click " + Model) == "", 20));
                // The UID text proves the window shows the bot's account, not just any player.
                Assert.True(game.RunUntil(() => game.Do("tree " + Seen).Contains("Text_UID \"UID:" + other["id"] + "\"")));
                Assert.Contains(Seen + "/Text_Name \"Wulan\"", game.Do("tree " + Seen));

                Assert.Equal("", game.Do("click " + Seen + "/Button_AddFriend"));
                string me = (string)Account(game)["id"];
                Assert.True(game.RunUntil(() => other["friendRequests"] is JArray requests && requests.Any(r => (string)r["id"] == me)));
                // The window closing is checked last; the request may reach the other account
                // before it does.
                Assert.True(game.RunUntil(() => Player.Shell.Find(Seen) == null));
            }
        }

        [Fact]
        public void AnEmptyNameIsNotSentAndTheServerRefusesItAnOverLongNameIsCutAtFourteenCharacters()
        {
            using (var game = OwnInfo())
            {
                // The current name is kept so the test can show that the refused empty edit left
                // it untouched.
                string name = (string)Account(game)["name"];
                EditName(game, "");
                // the plugin keeps the edit open, says why and sends nothing
                Assert.True(game.RunUntil(() => game.Do("tree Root/MainView/TipWindows").Contains("\"The nickname cannot be empty.\"")));
                Assert.Contains("NameTFInputField", game.Do("tree " + Myself + "/Name"));
                // The empty name never reaches the server: no modify_base_info call is recorded.
                Assert.DoesNotContain("modify_base_info", game.Server.Calls);
                // Posting a b field of only a space straight to the server, past the client's
                // check, gets CodeBadParameter and leaves the name as it was.
                Assert.Equal(global::GameServer.Apis.CodeBadParameter, (string)Post(game, "modify_base_info", new JObject { ["b"] = " " })["r"]);
                Assert.Equal(name, (string)Account(game)["name"]);

                // the edit box takes 14 characters (TFInputField's CharacterSpacingMarkMax)
                Assert.Equal("", game.Do("type " + Myself + "/Name/NameTFInputField Abcdefghijklmnopqrst"));
                game.Do("wait 0.2");
                Assert.Equal("", game.Do("click " + Myself + "/Name/Button_Yes"));
                // The server ends up with exactly those 14 letters, "Abcdefghijklmn".
                Assert.True(game.RunUntil(() => (string)Account(game)["name"] == "Abcdefghijklmn"));
            }
        }

        [Fact]
        public void RefusingOthersTheRecordsIsKeptAndAnotherWhoRefusesShowsNone()
        {
            using (var game = OwnInfo())
            {
                // Toggle3 on the left bar switches the right bar to this records panel.
                const string Records = Pop + "/PersonalCenter/Panel/RightBar/MilitaryExploits";
                game.Do("click " + Pop + "/PersonalCenter/Panel/Left_Toggle/Toggle3");
                // The records are loaded once the "+42K" amount appears; only then is the refuse
                // toggle's state meaningful.
                Assert.True(game.RunUntil(() => game.Do("tree " + Records).Contains("Text_Numble \"+42K\"")));
                // The refuse toggle starts off for a new account; clicking it stores refuseOutcome
                // 1 on the server.
                Assert.Contains("Image_Tab/Toggle [off]", game.Do("tree " + Records));
                Assert.Equal("", game.Do("click " + Records + "/Image_Tab/Toggle"));
                Assert.True(game.RunUntil(() => (int)Account(game)["refuseOutcome"] == 1));

                // kept: the next opening reads it from the server
                game.Do("click " + Pop + "/PersonalCenter/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Player.Shell.Find(TopBar) != null));
                game.Do("click " + TopBar + "/InformationBar");
                game.Do("click " + Pop + "/PersonalCenter/Panel/Left_Toggle/Toggle3");
                // After reopening, the toggle is on, so the window read the saved setting back
                // from the server and not from its own state.
                Assert.True(game.RunUntil(() => game.Do("tree " + Records).Contains("Image_Tab/Toggle [on]")));
                // The server's own answer agrees: is_refuse_outcome returns "1" in p.a.
                Assert.Equal("1", (string)Post(game, "is_refuse_outcome")["p"]["a"]);

                // one's own records stay shown to oneself; another's who refuses are not (1535: RecordDetailsPlugin shows an empty list)
                Assert.Equal(2, ((JArray)Post(game, "get_user_base_outcome_info", new JObject { ["a"] = (string)Account(game)["id"] })["p"]["a"]).Count);
                // For the id "200003" the server answers CodeOutcomeRefused instead of a list.
                Assert.Equal(global::GameServer.Apis.CodeOutcomeRefused, (string)Post(game, "get_user_base_outcome_info", new JObject { ["a"] = "200003" })["r"]);
            }
        }
    }
}
