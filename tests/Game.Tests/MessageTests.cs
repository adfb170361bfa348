using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using VELLAVO.Manager;
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string DownBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG";
        private const string Center = Pop + "/MessageCenter/Panel";
        private const string List = Center + "/HasMessage/MsgList/Viewport/Content";
        private const string Item = List + "/MessageListItem";
        private const string TakeReward = Item + "/Image_BG/IgnoreLayout/GetReward/Button_Reward";

        // A player past the novice guide and the register award, on the lobby with the message center's button in reach.
        private static TestGame LobbyGame()
        {
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Shown(Tourist)));
            game.Do("click " + Tourist);
            // The activity center opens by itself after login and covers the lobby, so it must be
            // closed first.
            Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
            game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
            Assert.True(game.RunUntil(() => Shown(DownBar + "/Button_Kabar")));
            return game;
        }

        // The message center opens on the system messages. A tab's list is asked for again when the unread counts'
        // push comes before its answer (MessageCenterMediator.OnCheckData): the second answer replaces the list.
        private static void OpenMessages(TestGame game)
        {
            game.Do("click " + DownBar + "/Button_Kabar");
            Assert.True(game.RunUntil(() => Text(List).Contains("\"Welcome\"")));
            // The pause lets a repeated answer replace the list before the test reads it.
            game.Do("wait 1");
        }

        private static void RewardTab(TestGame game)
        {
            game.Do("click " + Center + "/Image_BG/Tab/Button_reward");
            Assert.True(game.RunUntil(() => Text(List).Contains("\"Welcome gift\"")));
            game.Do("wait 1");
        }

        // The reward window takes clicks once it has opened.
        private static void CloseRewardPop(TestGame game)
        {
            // The click is retried: Do answers "" once the window takes it, and the loop ends when
            // the window is gone.
            Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/CommonRewardPop") == "" && !Shown(Pop + "/CommonRewardPop")));
        }

        private static void DeleteAll(TestGame game)
        {
            const string ok = "Root/MainView/TipWindows/Common_Pop/Panel/Buttons/Button_OK";
            // Delete all asks for a confirmation in a tip window.
            Click(game, Center + "/HasMessage/Button_DeleteAll");
            Assert.True(game.RunUntil(() => Shown(ok)));
            game.Do("click " + ok);
        }

        // A click once the button takes it: the list's buttons are off while a request of the message center is out.
        private static void Click(TestGame game, string path)
        {
            Assert.True(game.RunUntil(() => Shown(path) && Player.Shell.Find(path).GetComponent<Button>().interactable));
            game.Do("click " + path);
        }

        private static bool Shown(string path)
        {
            return Player.Shell.Find(path) != null;
        }

        private static string Text(string path)
        {
            return Player.Shell.Tree(path);
        }

        private static JObject Me(TestGame game)
        {
            // The account is found by the client's current token, so it is always the logged-in
            // one.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        private static string[] MessageIds(TestGame game)
        {
            return Me(game)["messages"].Select(m => (string)m["id"]).ToArray();
        }

        // A notice API as another client of the same account sends it; returns the answer's code.
        private static string Post(TestGame game, string api, JObject p)
        {
            // The client's own token is used, so changes on the server apply to the account on
            // screen.
            return (string)game.Call(AccountManager.Instance().GetUserToken(), "notice.direct", "notice.loader", api, p)["r"];
        }

        [Fact]
        public void OpenMessagesFromTheLobbyTakeARewardAndDeleteOne()
        {
            using (var game = LobbyGame())
            {
                // the socket's unread counts light the lobby's red point
                Assert.True(game.RunUntil(() => Shown(DownBar + "/Button_Kabar/Image_RedDot")));
                // The coins are read before the reward, so the sum holds for any start amount.
                long coins = (long)Me(game)["coins"];

                OpenMessages(game);
                Assert.Contains("\"Maintenance\"", Text(List));
                Assert.Contains("Text_Desc \"The servers rest on Tuesday from 02:00 to 04:00.\"", Text(List));
                Assert.DoesNotContain("\"Welcome gift\"", Text(List));

                RewardTab(game);
                Assert.Contains("\"Weekend bonus\"", Text(List));
                Click(game, TakeReward);
                // The reward is 2,000 coins, shown as x2K.
                Assert.True(game.RunUntil(() => Text(Pop + "/CommonRewardPop").Contains("Text_Count \"x2K\"")));
                Assert.Equal(coins + 2000, (long)Me(game)["coins"]);
                // The taken message stays on the server with status "3".
                Assert.Equal("3", (string)Me(game)["messages"].First(m => (string)m["id"] == "3")["status"]);
                CloseRewardPop(game);

                // the taken gift is the first item: delete it
                Click(game, Item + "/Button_Delete");
                Assert.True(game.RunUntil(() => !Text(List).Contains("\"Welcome gift\"")));
                Assert.Contains("\"Weekend bonus\"", Text(List));
                // Deleting message 3 leaves 1, 2 and 4 in order.
                Assert.Equal(new[] { "1", "2", "4" }, MessageIds(game));

                // all read: back in the lobby the red point is gone and the top bar shows the coins
                game.Do("click " + Center + "/Image_BG/Button_Close");
                Assert.True(game.RunUntil(() => Shown(DownBar + "/Button_Kabar")));
                Assert.False(Shown(DownBar + "/Button_Kabar/Image_RedDot"));
                // 50,000 at the start plus the 2,000 taken gives 52,000, shown as 52K.
                Assert.Contains("Text_ChipsNUB \"52K\"", Text("Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel/InformationBar/Panel"));
            }
        }

        [Fact]
        public void AnAttachedRewardIsTakenOnlyOnce()
        {
            using (var game = LobbyGame())
            {
                OpenMessages(game);
                RewardTab(game);
                long coins = (long)Me(game)["coins"];

                // taken meanwhile by another client of the account: the stale button gets the code's answer and gives nothing
                Assert.Equal("0", Post(game, "get_msg_reward", new JObject { ["a"] = new JArray("3") }));
                Assert.Equal(coins + 2000, (long)Me(game)["coins"]);
                Click(game, TakeReward);
                // There are two calls: the other client's take and the stale button's take.
                Assert.True(game.RunUntil(() => game.Server.Calls.Count(c => c == "get_msg_reward") == 2));
                game.Do("wait 1");
                Assert.False(Shown(Pop + "/CommonRewardPop"));
                Assert.Equal(coins + 2000, (long)Me(game)["coins"]);

                Assert.Equal(global::GameServer.Apis.CodeMsgRewardTaken, Post(game, "get_msg_reward", new JObject { ["a"] = new JArray("3") }));
                // a list with a taken one gives none of them; a system message has nothing to take; an unknown id is no message
                Assert.Equal(global::GameServer.Apis.CodeMsgRewardTaken, Post(game, "get_msg_reward", new JObject { ["a"] = new JArray("4", "3") }));
                Assert.Equal(global::GameServer.Apis.CodeMsgRewardTaken, Post(game, "get_msg_reward", new JObject { ["a"] = new JArray("1") }));
                Assert.Equal(global::GameServer.Apis.CodeMsgNotFound, Post(game, "get_msg_reward", new JObject { ["a"] = new JArray("99") }));
                Assert.Equal(coins + 2000, (long)Me(game)["coins"]);
                // The diamonds stay at 20: no refused take added any.
                Assert.Equal(20, (long)Me(game)["diamonds"]);
            }
        }

        [Fact]
        public void DeleteAllTakesEverySystemMessageButOnlyTheRewardsAlreadyTaken()
        {
            using (var game = LobbyGame())
            {
                OpenMessages(game);
                DeleteAll(game);
                // Messages 1 and 2 go; 3 and 4 hold rewards not yet taken, so they stay.
                Assert.True(game.RunUntil(() => Shown(Center + "/NoMessage")));
                Assert.Equal(new[] { "3", "4" }, MessageIds(game));

                // rewards not taken stay
                Assert.Equal("0", Post(game, "del_all_msg", new JObject { ["a"] = "1" }));
                Assert.Equal(new[] { "3", "4" }, MessageIds(game));

                // the reward tab offers to delete all once every reward is taken
                RewardTab(game);
                Click(game, TakeReward);
                CloseRewardPop(game);
                // While one reward is still untaken, there is no delete-all button.
                Assert.False(Shown(Center + "/HasMessage/Button_DeleteAll"));
                Click(game, Center + "/HasMessage/Button_GetAllReward");
                // The remaining reward is 5 diamonds: 20 + 5 = 25.
                Assert.True(game.RunUntil(() => Text(Pop + "/CommonRewardPop").Contains("Text_Count \"x5\"")));
                Assert.Equal(25, (long)Me(game)["diamonds"]);
                CloseRewardPop(game);
                DeleteAll(game);
                Assert.True(game.RunUntil(() => Shown(Center + "/NoMessage")));
                Assert.Empty(MessageIds(game));
            }
        }
    }
}
