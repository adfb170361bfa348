using Newtonsoft.Json.Linq;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using Xunit;

namespace Game.Tests
{
    public class ActivityTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string Center = Pop + "/ActivityCenter/Panel";
        private const string PlayBar = Center + "/RightBar_PlayingCards/Viewport/Scroll View/m_Content/ActivityPlayCardBar(Clone)";

        // A guest whose novice guide is done, with these rounds played in world.json's play activity "Daily Rounds"
        // (id 2: 3 rounds give 2000 coins, 10 rounds 8000), in the Lobby whose entry chain ends with the activity center.
        private static TestGame ActivityGame(int rounds)
        {
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["activityProgress"] = new JObject { ["2"] = rounds };
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null));
            game.Do("click " + Tourist);
            // Retried inside RunUntil because the award window comes up some time after the guest
            // login.
            Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/RegistAward/Panel/GetReward/Button_GetAward") == "", 15));
            // Waits both for the click and for the popup to be gone, so a later step cannot find
            // the old popup.
            Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/CommonRewardPop") == "" && Player.Shell.Find(Pop + "/CommonRewardPop") == null));
            Assert.True(game.RunUntil(() => Player.Shell.Find(Center + "/LeftBar") != null, 15));
            return game;
        }

        private static JObject Account(TestGame game)
        {
            // The server's own record for the client's token; the reward test edits it to change
            // the progress the server holds.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // get_activity_all_reward_of_game of the play activity (the center), or with a stage get_room_activity_reward_of_game
        // (the room's activity view), as the client's package asks it
        private static string TakeReward(TestGame game, int roomStage = 0)
        {
            // The center's take-all names the activity by a string id, while the room's take names
            // it by number together with one stage.
            ApiParameter param = roomStage == 0 ? (ApiParameter)new ActivityAwardParam { activityId = "2" } : new AKActivityReward { m_actId = 2, m_stageID = roomStage };
            return (string)game.Call(AccountManager.Instance().GetUserToken(), "activity.direct", "activity",
                roomStage == 0 ? "get_activity_all_reward_of_game" : "get_room_activity_reward_of_game", param)["r"];
        }

        [Fact]
        public void ActivityCenterShowsTheServersActivitiesTakesADueRewardAndOpensTheRankListAndIntegralHelp()
        {
            using (var game = ActivityGame(4))
            {
                // the left bar holds the server's activities; the one with a reward due is opened, its first stage ready
                Assert.True(game.RunUntil(() => game.Do("tree " + Center + "/LeftBar").Contains("Select/Text \"Daily Rounds\""), 5), game.Do("tree " + Center + "/LeftBar"));
                string bars = game.Do("tree " + Center + "/LeftBar");
                Assert.Contains("Text \"Weekend Knock Race\"", bars);
                Assert.Contains("Select/Text \"Daily Rounds\"", bars);
                // The red point is there because 4 rounds are past the 3 of the first stage and
                // its reward is not yet taken.
                Assert.Contains("Image_RedPoint", bars);
                Assert.True(game.RunUntil(() => game.Do("tree " + PlayBar + "/BG/Button").Contains("\"Claim all\"")));
                // With the first stage reached at 3 rounds, the bar counts toward the second
                // stage's 10.
                Assert.Contains("Text_Explain \"4 / 10\"", game.Do("tree " + PlayBar));

                // take it: the account gets the 2000 coins, the reward pops up, the button turns to play, the red point clears
                long coins = (long)Account(game)["coins"];
                game.Do("click " + PlayBar + "/BG/Button");
                // The 2000 coins appear shortened as 2K.
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/CommonRewardPop").Contains("Text_Count \"x2K\"")));
                Assert.Equal(coins + 2000, (long)Account(game)["coins"]);
                Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/CommonRewardPop") == "" && Player.Shell.Find(Pop + "/CommonRewardPop") == null));
                Assert.True(game.RunUntil(() => game.Do("tree " + PlayBar + "/BG/Button").Contains("\"Play\"")));
                // With the only due reward taken, no activity keeps a red point.
                Assert.DoesNotContain("Image_RedPoint", game.Do("tree " + Center + "/LeftBar"));

                // the rank activity: its detail, the integral help, the rank list of the players
                game.Do("click " + Center + "/LeftBar/Viewport/Content/Activity_LeftBar/Normal");
                Assert.True(game.RunUntil(() => game.Do("tree " + Center + "/RightBar_Rankings").Contains("Text_Day")));
                Assert.Contains("Text_Round \"100-500\"", game.Do("tree " + Center + "/RightBar_Rankings"));
                game.Do("click " + Center + "/RightBar_Rankings/Participatory/Button_Illustrate");
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/IntegrationCenter").Contains("Text_Blind \"Win by knocking\"")));
                Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/IntegrationCenter/Panel/Button_Close") == "" && Player.Shell.Find(Pop + "/IntegrationCenter") == null));
                Assert.True(game.RunUntil(() => game.Do("click " + Center + "/RightBar_Rankings/Button_Ranking") == ""));
                string name = (string)Account(game)["name"];
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/RankingCenter/Panel/Ranking").Contains("Text_Name \"" + name + "\"")));
                // Confirms that the rank list came from the server and not from data the client
                // already held.
                Assert.Contains("get_activities_rank_info", game.Server.Calls);
            }
        }

        [Fact]
        public void AnActivityRewardNotYetReachedOrAlreadyTakenIsRefusedAndGivesNothing()
        {
            using (var game = ActivityGame(2))
            {
                long coins = (long)Account(game)["coins"];
                // 2 rounds are short of the first stage's 3, so the take is refused with 1906 and
                // the coins stay the same.
                Assert.Equal("1906", TakeReward(game));
                Assert.Equal(coins, (long)Account(game)["coins"]);

                // 3 rounds reach the first stage: taken once, then refused as taken
                Account(game)["activityProgress"]["2"] = 3;
                Assert.Equal("0", TakeReward(game));
                Assert.Equal(coins + 2000, (long)Account(game)["coins"]);
                // A second take of the same stage is refused with 1905 and pays nothing more.
                Assert.Equal("1905", TakeReward(game));
                Assert.Equal(coins + 2000, (long)Account(game)["coins"]);

                // in the room, a stage is taken alone: the second not reached, the first taken already
                Assert.Equal("1906", TakeReward(game, 2));
                Assert.Equal("1905", TakeReward(game, 1));

                // 10 rounds: only the second stage is paid
                Account(game)["activityProgress"]["2"] = 10;
                // Only the second stage is still open, so this single-stage take succeeds.
                Assert.Equal("0", TakeReward(game, 2));
                // 2000 from the first stage plus 8000 from the second gives 10000 above the
                // starting coins.
                Assert.Equal(coins + 10000, (long)Account(game)["coins"]);
                // With both stages taken, the take-all has nothing left and is refused as taken.
                Assert.Equal("1905", TakeReward(game));
            }
        }

        // At the table of room r1 (small blind 100) with 2 rounds of "Daily Rounds": the menu's task button opens the room activity
        // view with the server's progress; a round played brings the activity tips with the first stage reached, its reward taken
        // there; the view shows that stage taken and the next one's progress.
        [Fact]
        public void RoomActivityViewAndTipsShowTheServersProgressAndTheTipsTakeTheReward()
        {
            const string Root = "Root/MainView/UIRoot";
            const string View = Root + "/CommonPopWindowPanel/Activity_Table";
            const string Items = View + "/Panel/Activity_Center/ViewPort/Content";
            const string Tip = Root + "/ActivityTipsPanel/Activity_Table_Pop";
            using (var game = new TestGame())
            {
                JToken player = game.Server.World["player"];
                player["noviceAward"] = 1;
                player["guideState"] = 16383;
                player["room"] = "r1";
                player["activityProgress"] = new JObject { ["2"] = 2 };
                game.Server.World["table"]["seed"] = 7;
                game.Server.World["table"]["botSeconds"] = 0.3;
                game.Server.World["table"]["startSeconds"] = 2;
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null, 15));
                game.Do("click " + Tourist);
                Assert.True(game.RunUntil(() => game.Do("click " + Root + "/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel/Button_Task") == "", 20));
                // The view's tree is the failure message; the wait covers the server's answer
                // reaching the view.
                Assert.True(game.RunUntil(() => game.Do("tree " + Items).Contains("Text_Progress \"2/10\"")), game.Do("tree " + Items));
                string items = game.Do("tree " + Items);
                Assert.Contains("Item/Normal/BG/Text_Title \"Daily Rounds\"", items);
                Assert.Contains("Item/Normal/Progress/Text_Progress \"2/3\"", items);
                Assert.Contains("Item/Reward/Text_Chip \"8000\"", items);
                Assert.Contains("get_r_act_detail_game_8", game.Server.Calls);
                game.Do("click " + View);
                // Waits until the view has closed, so the table's buttons below it can take the
                // next click.
                Assert.True(game.RunUntil(() => Player.Shell.Find(View) == null));

                // the round: compare when it is his turn; the tips show the first stage reached, its reward taken there
                Assert.True(game.RunUntil(() => game.Do("click " + Root + "/SelfHandcardPanel/OperationPanel/Pfb_SelfHandcardBtns(Clone)/Button_Compare") == "", 30));
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tip + "/Button_GetAward") != null, 10));
                string tip = game.Do("tree " + Tip);
                Assert.Contains("Text_Activity_Name \"Daily Rounds\"", tip);
                Assert.Contains("Reward/Text_Chip \"2000\"", tip);
                JObject account = Account(game);
                long coins = (long)account["coins"];
                game.Do("click " + Tip + "/Button_GetAward");
                // The coins rise only once the server has answered the award call, so this waits
                // instead of reading them at once.
                Assert.True(game.RunUntil(() => (long)account["coins"] == coins + 2000, 5));
                Assert.Equal("2:1", (string)account["activityTaken"][0]);

                // the view again: the first stage taken, the second at 3 of 10
                Assert.True(game.RunUntil(() => game.Do("click " + Root + "/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel/Button_Task") == "", 10));
                // The round played raised the progress from 2 to 3; with the first stage taken,
                // the count runs toward the second stage's 10.
                Assert.True(game.RunUntil(() => game.Do("tree " + Items).Contains("Text_Progress \"3/10\"")), game.Do("tree " + Items));
                Assert.Contains("Item/Normal/AlreadyGetAward", game.Do("tree " + Items));
            }
        }

        [Fact]
        public void ARoundPlayedAtTheTableCountsForTheActivitiesOfItsBlind()
        {
            using (var game = new TestGame())
            {
                // the player is in a game at room r1 (small blind 100, one of the blinds of activities 1 and 2)
                JToken player = game.Server.World["player"];
                player["noviceAward"] = 1;
                player["guideState"] = 4095;
                player["room"] = "r1";
                game.Server.World["table"]["seed"] = 7;
                game.Server.World["table"]["botSeconds"] = 0.3;
                game.Server.World["table"]["startSeconds"] = 2;
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tourist) != null, 15));
                game.Do("click " + Tourist);
                Assert.True(game.RunUntil(() => game.Do("click Root/MainView/UIRoot/SelfHandcardPanel/OperationPanel/Pfb_SelfHandcardBtns(Clone)/Button_Compare") == "", 30));
                JObject account = Account(game);
                // Waits for the table to end so that the server has counted the round before the
                // progress is read.
                Assert.True(game.RunUntil(() => game.Server.Apis.TableOf((string)account["id"]).Status == GameServer.AkTable.StatusOver, 10));
                // No progress was set before the round, so a single round leaves each activity of
                // this blind at 1.
                Assert.Equal(1, (int)account["activityProgress"]["1"]);
                Assert.Equal(1, (int)account["activityProgress"]["2"]);
            }
        }
    }
}
