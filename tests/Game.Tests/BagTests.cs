using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class BagTests
    {
        /// <summary>
        /// The tourist button logs in as a guest, so every test here starts from a new guest
        /// account.
        /// </summary>
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string PopWindows = "Root/MainView/PopWindows";
        private const string Entry = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Tasku";
        private const string Bag = PopWindows + "/BackpackCenter/Panel";
        private const string List = Bag + "/DownBar/Prop/LeftBar/ScrollView/Viewport/Content";
        private const string Detail = Bag + "/DownBar/Prop/RightBar/Image_Bg/Content";

        // A guest whose novice guide is done comes to the Lobby; the entry pop-ups are closed as a player closes them.
        private static JObject Lobby(TestGame game)
        {
            // These fields must be set before the login, since the client reads them when it comes
            // in.
            var player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
            // A second pass after a one-second wait catches a pop-up that opens late; with one
            // pass it could be left covering the Entry button.
            for (int settled = 0; settled < 2; settled++)
            {
                Assert.True(game.RunUntil(() => !game.CloseTopPopUp() && Shell.Find(Entry) != null, 30));
                game.Do("wait 1");
            }
            // This is the server's record for the logged-in guest; the tests read its fields again
            // after each action to see what the server changed.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // The backpack opened from the lobby's down bar, its props listed once the server's answer is in.
        private static JObject OpenBackpack(TestGame game)
        {
            var user = Lobby(game);
            game.Do("click " + Entry);
            // The list is filled only after the server answers, so the Chips Box name shows that
            // answer has arrived.
            Assert.True(game.RunUntil(() => game.Do("tree " + List).Contains("Text_Name \"Chips Box\"")));
            return user;
        }

        // The Use button answers clicks (the code disables it while a bag call is out).
        private static bool UseEnabled()
        {
            var use = Shell.Find(Detail + "/Button_Use");
            // A missing button counts as not enabled, so a wait on this also covers the detail
            // view still loading.
            return use != null && use.GetComponent<UnityEngine.UI.Button>().interactable;
        }

        private static JToken Prop(JObject user, string id)
        {
            // This throws if the id is not in the bag; the tests only ask for ids the seeded bag
            // holds.
            return user["bag"].First(p => (string)p["id"] == id);
        }

        [Fact]
        public void BackpackFromTheLobby_ShowsThePropsByTab_ChipsBoxesGiveCoins_RoleCardGivesItsRole()
        {
            using (var game = new TestGame())
            {
                var user = OpenBackpack(game);
                long coins = (long)user["coins"];
                // the account's props on the normal tab with their counts; the first one's detail
                string list = game.Do("tree " + List);
                Assert.Contains("Prop_Goods/Text_Number_Goods \"3\"", list);
                Assert.Contains("Prop_Goods/Text_Name \"Role Card\"", list);
                Assert.Contains("Prop_Goods/Text_Number_Goods \"1\"", list);
                Assert.Contains("Content/Text_Introduce \"Open it for 10000 chips.\"", game.Do("tree " + Detail));

                // use one chips box: its chips come, one box goes
                game.Do("click " + Detail + "/Button_Use");
                // GetFormatSize gives the same text as the top bar's chips, so the new balance can
                // be matched as shown.
                Assert.True(game.RunUntil(() => game.Do("tree " + Bag + "/TopBar/Chips").Contains("Text_ChipsNUB \"" + (coins + 10000).GetFormatSize() + "\"")));
                Assert.True(game.RunUntil(() => game.Do("tree " + List).Contains("Text_Number_Goods \"2\"")));
                Assert.Equal(coins + 10000, (long)user["coins"]);
                Assert.Equal(2, (int)Prop(user, "2001")["count"]);

                // the two boxes left at once: the box leaves the list; the role card then gives its role
                Assert.True(game.RunUntil(() => game.Do("click " + PopWindows + "/CommonRewardPop") == "" && Shell.Find(PopWindows + "/CommonRewardPop") == null));
                // Max and Use are ignored while the first use call is out, so wait for the button
                // to enable again.
                Assert.True(game.RunUntil(() => UseEnabled()));
                // Max sets the amount to the two boxes left, so the coins go from +10000 to +30000
                // (10000 + 2 × 10000).
                game.Do("click " + Detail + "/Image_NubBg/Button_Max");
                game.Do("click " + Detail + "/Button_Use");
                Assert.True(game.RunUntil(() => !game.Do("tree " + List).Contains("Chips Box")));
                Assert.Equal(coins + 30000, (long)user["coins"]);
                Assert.True(game.RunUntil(() => UseEnabled()));
                // With the box gone, the only row left is the role card, which is not selected on
                // its own.
                game.Do("click " + List + "/PropRow/Prop_Goods");
                Assert.True(game.RunUntil(() => game.Do("tree " + Detail).Contains("Text_Name \"Role Card\"")));
                game.Do("click " + Detail + "/Button_Use");
                Assert.True(game.RunUntil(() => game.Do("tree " + PopWindows + "/RoleShow/Panel/Content").Contains("Name/Text \"Bima\"")));
                Assert.Equal("1002", (string)user["role"]);
                Assert.Contains("1002", user["ownedRoles"].Select(r => (string)r));
                Assert.True(game.RunUntil(() => game.Do("tree " + Bag + "/DownBar/Prop/LeftBar").Contains("NoContent/Text \"You have no props yet.\"")));
                game.Do("click " + PopWindows + "/RoleShow/Panel/Button/Button1");

                // the upgrade tab is empty: the code's empty-state text; Return puts the backpack away
                game.Do("click " + Bag + "/TopBar/Tab/Button_Prop");
                Assert.True(game.RunUntil(() => game.Do("tree " + Bag + "/DownBar/Prop/LeftBar").Contains("NoContent/Text \"You have no upgrade stuff yet.\"")));
                Assert.Equal("", game.Do("click " + Bag + "/TopBar/Button_Return"));
                // Return moves the backpack off-screen rather than removing it, so Find still
                // returns it and its x position is checked.
                Assert.True(game.RunUntil(() => Shell.Find(PopWindows + "/BackpackCenter").transform.localPosition.x < -1000));
            }
        }

        // A prop of the upgrade tab listed before the normal ones: using a chips box takes one box, the upgrade prop stays.
        [Fact]
        public void UsingAChipsBoxLeavesTheUpgradeTabsPropAlone()
        {
            using (var game = new TestGame())
            {
                ((JArray)game.Server.World["bag"]["props"]).Insert(0, new JObject { ["id"] = "2002", ["type"] = "2", ["name"] = "Star Stone", ["desc"] = "Raises a role's level.", ["img"] = "prop_star", ["tab"] = "2", ["count"] = 1 });
                var user = OpenBackpack(game);
                game.Do("click " + Detail + "/Button_Use");
                Assert.True(game.RunUntil(() => game.Do("tree " + List).Contains("Text_Number_Goods \"2\"")));
                Assert.Equal(2, (int)Prop(user, "2001")["count"]);
                Assert.True(game.RunUntil(() => game.Do("click " + PopWindows + "/CommonRewardPop") == "" && Shell.Find(PopWindows + "/CommonRewardPop") == null));
                game.Do("click " + Bag + "/TopBar/Tab/Button_Prop");
                Assert.True(game.RunUntil(() => game.Do("tree " + List).Contains("Text_Name \"Star Stone\"")));
            }
        }

        // A box the account no longer has (used on another device) is refused: no coins, the server's count stays, the list is not changed.
        [Fact]
        public void UsingAChipsBoxTheAccountHasNotIsRefused()
        {
            using (var game = new TestGame())
            {
                var user = OpenBackpack(game);
                long coins = (long)user["coins"];
                // This is changed after the list has loaded, so the client still shows 3 boxes
                // while the server holds none.
                Prop(user, "2001")["count"] = 0;
                string answer = null;
                game.Server.Log = line => { if (line.Contains("use_chips_box")) answer = line; };
                game.Do("click " + Detail + "/Button_Use");
                Assert.True(game.RunUntil(() => answer != null));
                // This gives the client a moment to act on the refusal, so the list and pop-up
                // checks below would catch a wrong update.
                game.Do("wait 1");
                Assert.Contains("-> {\"r\":\"" + GameServer.Apis.CodePropNotOwned + "\"}", answer);
                Assert.Equal(coins, (long)user["coins"]);
                Assert.Equal(0, (int)Prop(user, "2001")["count"]);
                Assert.Contains("Text_Number_Goods \"3\"", game.Do("tree " + List));
                Assert.Null(Shell.Find(PopWindows + "/CommonRewardPop"));
            }
        }

        // A role card for a role the account owns already gives the card's chips instead (the code's "Own_Role" path); the role in use stays.
        [Fact]
        public void RoleCardForAnOwnedRoleGivesItsChips()
        {
            using (var game = new TestGame())
            {
                // Only the role card (type "5") is kept, set to role "1001", the role the account
                // is using (checked below), so the card is for an owned role.
                game.Server.World["bag"]["props"] = new JArray(game.Server.World["bag"]["props"].Where(p => (string)p["type"] == "5").Select(p => { var c = p.DeepClone(); c["role"] = "1001"; return c; }));
                // Lobby is used instead of OpenBackpack, because OpenBackpack waits for a Chips
                // Box this bag does not have.
                var user = Lobby(game);
                long coins = (long)user["coins"];
                game.Do("click " + Entry);
                Assert.True(game.RunUntil(() => game.Do("tree " + Detail).Contains("Text_Name \"Role Card\"")));
                game.Do("click " + Detail + "/Button_Use");
                Assert.True(game.RunUntil(() => Shell.Find(PopWindows + "/CommonRewardPop") != null));
                Assert.Equal(coins + 5000, (long)user["coins"]);
                Assert.Equal("1001", (string)user["role"]);
                Assert.Equal(0, (int)Prop(user, "5001")["count"]);
                Assert.Null(Shell.Find(PopWindows + "/RoleShow"));
            }
        }
    }
}
