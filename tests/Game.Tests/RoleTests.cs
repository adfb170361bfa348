using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Role system tests: through the client UI from the lobby, and the server's level, star and
    /// pack rules called directly with the client's parameter models.
    /// </summary>
    public class RoleTests
    {
        private const string Pop = "Root/MainView/PopWindows";
        private const string Roles = Pop + "/Role_System";
        private const string Level = Roles + "/Role_Info/LevelPanel";
        /// <summary>
        /// One button both levels up and stars up, depending on the role's state.
        /// </summary>
        private const string Operate = Level + "/Upgrade/Button_Operate";

        // The lobby with the entry chain closed, then the role system from the hall's down bar.
        private static TestGame RoleSystem()
        {
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 30;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Player.Shell.Find("Root/MainView/Canvas/Login/Button_Tourist") != null));
            game.Do("click Root/MainView/Canvas/Login/Button_Tourist");
            // RunUntil retries the click until it succeeds, so this waits for the activity center
            // and closes it in one step.
            Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close") == "", 20));
            Assert.True(game.RunUntil(() => game.Do("click Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_RoleSystem") == ""));
            // Reading Lv.1 first makes sure the level panel has loaded before the tests read it.
            Assert.True(game.RunUntil(() => Shows(game, Level + "/Level/Level_Info/LevelText", "Text_CurLevel \"Lv.1\"")));
            return game;
        }

        private static bool Shows(TestGame game, string path, string text)
        {
            return game.Do("tree " + path).Contains(text);
        }

        private static JObject Account(TestGame game)
        {
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // A bag API as the client's package sends it, with the client's own parameter model.
        private static JObject Post(TestGame game, JObject user, string api, ApiParameter parameter)
        {
            return game.Call((string)user["token"], "bag.direct", "bag", api, parameter);
        }

        /// <summary>
        /// Each (id, count) becomes its own entry in group 1's mat list, so a repeated id is sent
        /// twice rather than merged.
        /// </summary>
        private static JObject LevelUp(TestGame game, JObject user, params (string id, int count)[] mats)
        {
            var param = new UpgradeRoleLevelApiParam { group_id = "1" };
            param.mat_list = mats.Select(m => new MatInfoApi { mat_id = m.id, mat_num = m.count }).ToList();
            return Post(game, user, "upgrade_role_level", param);
        }

        // The player opens the roles, sees the groups of world.json, is told to add materials when levelling with none, picks
        // materials, levels up (level and exp bar change), stars up at the level cap, then unlocks the group's second role with
        // coins and uses it.
        [Fact]
        public void RolesFromTheLobby_LevelUpWithPickedMaterials_StarUp_UnlockAndUseARole()
        {
            using (var game = RoleSystem())
            {
                string list = game.Do("tree " + Roles + "/Role_List");
                Assert.Contains("Item/Text_Name \"Dealers\"", list);
                Assert.Contains("Item/Text_Name \"Players\"", list);
                // Lv.1 needs 100 exp.
                Assert.Contains("Level/Exp_Info/Exp/Text_TotalExp \"/100\"", game.Do("tree " + Level));

                game.Do("click " + Operate);
                Assert.True(game.RunUntil(() => Shows(game, "Root/MainView/TipWindows", "Text \"Add materials first.\"")));
                // A level up with nothing picked is refused in the client, with no server call.
                Assert.DoesNotContain("upgrade_role_level", game.Server.Calls);

                // two B chips (240 exp): Lv.1 -> Lv.2 with 140 of 150
                JObject user = Account(game);
                // Material 5002, the B chip, gives 120 exp each.
                user["roleMats"]["5002"] = 2;
                game.Do("click " + Level + "/AddMaterial/AddLevel/EnableAdd/Button_AddMat");
                const string Mats = Pop + "/Role_SelectMats/Panel";
                Assert.True(game.RunUntil(() => Shows(game, Mats + "/ScrollView", "Text_Name \"B Chip\"")));
                GameObject bChip = Player.Shell.Find(Mats + "/ScrollView/Viewport/Content").GetComponentsInChildren<VELLAVO.Views.RolePropertySelectMatItemView>()
                    .First(i => i.transform.Find("Text_Name").GetComponent<UnityEngine.UI.Text>().text == "B Chip").gameObject;
                // The item is clicked as a pointer click, through the same handlers a player's
                // click uses.
                Assert.True(UserInput.Click(bChip));
                Assert.Contains("Text_AddExp \"+240\"", game.Do("tree " + Mats + "/Exp_Info"));
                game.Do("click " + Mats + "/Button_Confirm");
                Assert.True(game.RunUntil(() => Shows(game, Level, "Text_AddExp \"+240\"")));
                long coins = (long)user["coins"];
                game.Do("click " + Operate);
                Assert.True(game.RunUntil(() => Shows(game, Level, "Text_CurLevel \"Lv.2\"")));
                string level = game.Do("tree " + Level + "/Level");
                // 240 exp: 100 reaches Lv.2 and leaves 140 of Lv.2's 150.
                Assert.Contains("Text_CurExp \"140\"", level);
                Assert.Contains("Text_TotalExp \"/150\"", level);
                // 140 / 150 = 0.9333, checked to 3 decimals.
                Assert.Equal(0.9333f, Player.Shell.Find(Level + "/Level/Exp_Info/Slider_CurExp").GetComponent<UnityEngine.UI.Slider>().value, 3);
                Assert.Equal(0, (int)user["roleMats"]["5002"]);
                // 2 coins per exp: 240 exp costs 480.
                Assert.Equal(coins - 480, (long)user["coins"]);

                // a quick pick takes it to the cap (Lv.3 at no star): the button stars up, raising the cap to 5
                game.Do("click " + Level + "/AddMaterial/AddLevel/EnableAdd/Button_QuickAddMat");
                // Any added exp will do; the amount a quick pick chooses depends on what is owned.
                Assert.True(game.RunUntil(() => Shows(game, Level, "Text_AddExp \"+")));
                game.Do("click " + Operate);
                // The level up stops at Lv.3, the cap with no star, and the button turns into Star
                // up.
                Assert.True(game.RunUntil(() => Shows(game, Operate, "Text_Operate \"Star up\"")));
                Assert.Contains("Text_CurLevel \"Lv.3\"", game.Do("tree " + Level + "/Level"));
                game.Do("click " + Operate);
                Assert.True(game.RunUntil(() => Shows(game, Level + "/Level", "Text_TotalLevel \"/5\"")));
                Assert.Equal(1, (int)user["roleGroups"]["1"]["star"]);
                // The first star spends two stones, as the star rule test also shows with 5 -> 3.
                Assert.Equal(3, (int)user["starStones"]);

                // Maya, the group's locked role, unlocked with the group's coins price, then used
                const string Back = Roles + "/Role_Modle_Info/Role_After/Role_Stae";
                Assert.Contains("Text_Name \"Maya\"", game.Do("tree " + Back));
                coins = (long)user["coins"];
                game.Do("click " + Back + "/Srate_Unclock");
                // The price shown, 20K, is the 20000 taken below.
                Assert.True(game.RunUntil(() => Shows(game, Pop + "/Role_Unlock/Panel/Button_Unclock", "Text_Num \"20K\"")));
                game.Do("click " + Pop + "/Role_Unlock/Panel/Button_Unclock");
                Assert.True(game.RunUntil(() => Player.Shell.Find(Back + "/Srate_Use") != null));
                Assert.Contains("1003", user["ownedRoles"].Select(r => (string)r));
                Assert.Equal(coins - 20000, (long)user["coins"]);
                game.Do("click " + Back + "/Srate_Use");
                Assert.True(game.RunUntil(() => Shows(game, Roles + "/Role_Modle_Info/Role_Front/Role_Stae", "Text_Name \"Maya\"")));
                Assert.NotNull(Player.Shell.Find(Roles + "/Role_Modle_Info/Role_Front/Role_Stae/Srate_InUse"));
                Assert.Equal("1003", (string)user["role"]);

                // back in the lobby only Maya's model shows
                game.Do("click " + Roles + "/G_A_Button/TFButton");
                const string Personage = "Root/MainView/ModelRoot/Personage";
                Assert.True(game.RunUntil(() => Player.Shell.Find(Personage) != null));
                // Only active Hall_Model children are counted, so a hidden model of the old role
                // does not fail the check.
                Assert.Equal(new[] { "Hall_Model1003" }, Player.Shell.Find(Personage).transform.Cast<Transform>()
                    .Where(t => t.gameObject.activeSelf && t.name.StartsWith("Hall_Model")).Select(t => t.name));
            }
        }

        // Switching the skill and changing the skin: the second skill is used from then on; a skin not owned is unlocked with
        // its coins and put on.
        [Fact]
        public void SkillSwitchesAndASkinIsUnlockedWithCoinsAndPutOn()
        {
            using (var game = RoleSystem())
            {
                JObject user = Account(game);
                game.Do("click " + Level + "/Skill_Info/Tab/Button_Skill2");
                Assert.True(game.RunUntil(() => Shows(game, "Root/MainView/TipWindows", "Text \"Skill switched.\"")));
                // The skill index is zero-based: Button_Skill2 stores 1.
                Assert.Equal(1, (int)user["roleGroups"]["1"]["skill"]);
                Assert.Contains("Text_Above/Text_1 \"Lost rounds cost \"", game.Do("tree " + Level + "/Skill_Info/NotMaxLevel/SkillDesc_CurLevel"));

                game.Do("click " + Roles + "/Role_Info/Tab/Button_Skin");
                const string Skins = Roles + "/Role_Info/SkinPanel";
                Assert.True(game.RunUntil(() => Shows(game, Skins, "Text_Name \"Gala Night\"")));
                game.Do("click " + Skins + "/Scroll_View/Viewport/Content/Item_RoleSkin(Clone)/Image_Lock");
                Assert.Contains("Button_Operate/Text \"Unlock\"", game.Do("tree " + Skins));
                long coins = (long)user["coins"];
                game.Do("click " + Skins + "/Button_Operate");
                Assert.True(game.RunUntil(() => Shows(game, Pop + "/Role_Unlock/Panel", "Text_SkinName \"Gala Night\"")));
                game.Do("click " + Pop + "/Role_Unlock/Panel/Button_Unclock");
                // The skin is recorded against role 1001 as skin 100102, for 8000 coins.
                Assert.True(game.RunUntil(() => (string)user["usingSkins"]["1001"] == "100102"));
                Assert.Equal(coins - 8000, (long)user["coins"]);
                Assert.Contains("100102", user["ownedSkins"].Select(s => (string)s));
            }
        }

        // A material owned once and picked is 1 of 1: it cannot be added to.
        [Fact]
        public void AMaterialOwnedOncePicked_CannotBeAddedTo()
        {
            using (var game = RoleSystem())
            {
                game.Do("click " + Level + "/AddMaterial/AddLevel/EnableAdd/Button_AddMat");
                const string Mats = Pop + "/Role_SelectMats/Panel";
                Assert.True(game.RunUntil(() => Shows(game, Mats + "/ScrollView", "Text_Name \"A Chip\"")));
                GameObject aChip = Player.Shell.Find(Mats + "/ScrollView/Viewport/Content").GetComponentsInChildren<VELLAVO.Views.RolePropertySelectMatItemView>()
                    .First(i => i.transform.Find("Text_Name").GetComponent<UnityEngine.UI.Text>().text == "A Chip").gameObject;
                Assert.True(UserInput.Click(aChip));
                // "1/1" means one picked of the one owned; the add button then hides and the
                // no-add image shows.
                Assert.Equal("1/1", aChip.transform.Find("Select/Text_SelectNum").GetComponent<UnityEngine.UI.Text>().text);
                Assert.False(aChip.transform.Find("Select/Button_Add").gameObject.activeSelf);
                Assert.True(aChip.transform.Find("Select/Image_NoAdd").gameObject.activeSelf);
            }
        }

        // The level rule: materials give their exp (2 coins an exp), the role levels by the level table and stops at its star's
        // cap, where exp left over is dropped; none chosen or more than owned are refused and spend nothing; at the cap, no more.
        [Fact]
        public void LevelRule_ExpLevelsByTheTableUpToTheCap_NoneOrTooManyMaterialsAreRefused()
        {
            using (var game = new TestGame())
            {
                // An account made on the server alone, with no client login, whose materials are
                // asserted below: 3 of 5002 and 6 of 5001.
                JObject user = game.Server.World.CreateAccount("0", "role-level", "");
                long coins = (long)user["coins"];
                Assert.Equal(global::GameServer.Apis.CodeRoleMatsShort, (string)LevelUp(game, user)["r"]);
                // The account owns one 5003, which the level up below uses up, so asking for 2 is
                // refused.
                Assert.Equal(global::GameServer.Apis.CodeRoleMatsShort, (string)LevelUp(game, user, ("5003", 2))["r"]);
                // Each entry alone is within the 3 owned, but together they ask for 4, so repeated
                // ids are summed before the check.
                Assert.Equal(global::GameServer.Apis.CodeRoleMatsShort, (string)LevelUp(game, user, ("5002", 2), ("5002", 2))["r"]);
                Assert.Equal(coins, (long)user["coins"]);
                Assert.Equal(3, (int)user["roleMats"]["5002"]);

                // 120 exp: Lv.1 needs 100 -> Lv.2 with 20 of 150
                JObject reply = (JObject)LevelUp(game, user, ("5002", 1))["p"];
                var level = new UpgradeRoleLevelApi();
                // The reply is read through the client's own model, so the server's keys must
                // match what the client parses.
                Assert.True(level.FromDictionary((System.Collections.IDictionary)MiniJSON.Json.Deserialize(reply.ToString())));
                Assert.Equal((2, 3, 20, 150, 1), (level.cur_level, level.max_level, level.cur_exp, level.max_exp, level.btn_state));
                Assert.Equal(coins - 240, (long)user["coins"]);

                // 300 more: 320 -> Lv.3, the cap at no star: the 170 over is dropped and the button stars up
                reply = (JObject)LevelUp(game, user, ("5003", 1))["p"];
                // 300 more on 20 makes 320 at Lv.2: 150 reaches Lv.3, the cap, and the 170 left is
                // dropped.
                Assert.Equal(("3", "3", "0", "2"), ((string)reply["a"], (string)reply["b"], (string)reply["c"], (string)reply["h"]));
                Assert.Equal("2", (string)reply["j"]["c"]);
                Assert.Equal(0, (int)user["roleMats"]["5003"]);
                Assert.Equal(global::GameServer.Apis.CodeRoleNotUpgradable, (string)LevelUp(game, user, ("5001", 1))["r"]);
                // The refused level up leaves the 6 of 5001 untouched.
                Assert.Equal(6, (int)user["roleMats"]["5001"]);
            }
        }

        // The star rule: only at the level cap, with the stones the star needs (1000 coins a stone); the star raises the cap and
        // the level table; at the top star there is no more.
        [Fact]
        public void StarRule_AtTheCapStonesRaiseTheStarAndTheCap_BelowTheCapOrTooFewStonesRefused()
        {
            using (var game = new TestGame())
            {
                JObject user = game.Server.World.CreateAccount("0", "role-star", "");
                var star = new UpgradeRoleStarApiParam { group_id = "1" };
                // A new account is at Lv.1, below the cap, so star up is refused before stones are
                // checked.
                Assert.Equal(global::GameServer.Apis.CodeRoleNotUpgradable, (string)Post(game, user, "upgrade_role_star", star)["r"]);

                user["roleGroups"]["1"] = new JObject { ["level"] = 3, ["exp"] = 0, ["star"] = 0, ["skill"] = 0 };
                user["starStones"] = 1;
                // One stone is fewer than the first star needs.
                Assert.Equal(global::GameServer.Apis.CodeRoleMatsShort, (string)Post(game, user, "upgrade_role_star", star)["r"]);
                user["starStones"] = 5;
                long coins = (long)user["coins"];
                JObject reply = (JObject)Post(game, user, "upgrade_role_star", star)["p"];
                Assert.Equal(("3", "5", "1", "1"), ((string)reply["a"], (string)reply["b"], (string)reply["e"], (string)reply["h"]));
                Assert.Equal(3, (int)user["starStones"]);
                // Two stones at 1000 coins each.
                Assert.Equal(coins - 2000, (long)user["coins"]);
                JArray levels = (JArray)Post(game, user, "get_level_list", new GetRoleLevelTableApiParam { group_id = "1" })["p"]["a"];
                // With star 1 the table has four steps, from Lv.1 up to the new cap of Lv.5.
                Assert.Equal(new[] { "100", "150", "200", "300" }, levels.Select(l => (string)l["a"]));

                // at the third star's cap of 10 the top is reached: no star up, the button shows the top
                user["roleGroups"]["1"]["star"] = 3;
                user["roleGroups"]["1"]["level"] = 10;
                Assert.Equal(global::GameServer.Apis.CodeRoleNotUpgradable, (string)Post(game, user, "upgrade_role_star", star)["r"]);
                Assert.Equal("0", (string)Post(game, user, "get_one_role_group", new GetSingleGroupRequest { v_GroupID = "1" })["p"]["h"]);
            }
        }

        // A role gift pack sold for real money stays unpaid and gives nothing; one sold for coins is paid and gives its roles.
        [Fact]
        public void GiftPackForRealMoneyStaysUnpaid_OneForCoinsGivesItsRoles()
        {
            using (var game = new TestGame())
            {
                JObject user = game.Server.World.CreateAccount("0", "role-pack", "");
                user["coins"] = 50000;
                // The real-money pack answers unpaid and adds no role; only the starting 1001
                // stays.
                Assert.Equal(global::GameServer.Apis.CodeRolePackUnpaid, (string)Post(game, user, "buy_goods_packet", new GiftPackageInfo { _packageId = "7002" })["r"]);
                Assert.Equal(new[] { "1001" }, user["ownedRoles"].Select(r => (string)r));

                Assert.Equal("0", (string)Post(game, user, "buy_goods_packet", new GiftPackageInfo { _packageId = "7001" })["r"]);
                // The coins pack costs 45000: 50000 -> 5000.
                Assert.Equal(5000, (long)user["coins"]);
                var detail = new GiftPackageDetailInfo();
                JObject info = Post(game, user, "get_goods_packet_info", new GiftPackageInfo { _packageId = "7001" });
                Assert.True(detail.FromDictionary((System.Collections.IDictionary)MiniJSON.Json.Deserialize(info["p"].ToString())));
                Assert.Equal(new[] { ("1002", true), ("1003", true) }, detail._roleList._baseRoleInfoList.Select(r => (r.RoleID, r.isOwned)));
                // Buying the same pack again is refused as a bad parameter.
                Assert.Equal(global::GameServer.Apis.CodeBadParameter, (string)Post(game, user, "buy_goods_packet", new GiftPackageInfo { _packageId = "7001" })["r"]);
            }
        }
    }
}
