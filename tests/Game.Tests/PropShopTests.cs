/*
 * Drives the prop shop through the client's screens and calls the bag APIs directly against the
 * in-process test server, checking both the text on screen and the account JSON the server keeps.
 * The UI test sets player flags so the tourist login reaches the lobby, seeds egg 1's reward
 * table, then spins, unlocks Beach and uses it, checking chips after each step. The API tests
 * create their own accounts and post to bag.direct / bag, reading the result code from "r" and the
 * payload from "p". Shown, TextAt and Click poll the shell's object tree inside RunUntil, so each
 * step waits for the UI to catch up.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using Xunit;
using Apis = global::GameServer.Apis;

namespace Game.Tests
{
    public class PropShopTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string PropShop = Pop + "/PropShop";
        private const string Egg1 = PropShop + "/PropShop_Recharge/Right_View/TwistedEggMachine/Image_Bg1";
        private const string Reward = Pop + "/EggRewardView/PropShop_Reward/Panel";
        /// <summary>
        /// Scene rows sit under an instantiated list, hence Unity's "(Clone)" suffix; Scene1 to
        /// Scene3 are its children.
        /// </summary>
        private const string Scenes = PropShop + "/PropShop_Recharge/Right_View/Scene/Scroll_View/Viewport/Content/SceneList(Clone)";
        private const string Exhibition = PropShop + "/Image_ViewScenario";
        private const string Unlock = Pop + "/UnlockScene_Pop/Panel";

        /// <summary>
        /// True once the shell's tree holds an object at the path; used inside RunUntil to wait for
        /// windows and rows to appear.
        /// </summary>
        private static bool Shown(string path)
        {
            return Player.Shell.Find(path) != null;
        }

        /// <summary>
        /// Returns null while the object is absent, so a RunUntil comparison stays false until the
        /// object appears; the object found must carry a Text component.
        /// </summary>
        private static string TextAt(string path)
        {
            GameObject go = Player.Shell.Find(path);
            return go == null ? null : go.GetComponent<Text>().text;
        }

        /// <summary>
        /// Waits for the object, then requires an empty answer from "click", which these tests
        /// treat as a click that was taken.
        /// </summary>
        private static void Click(TestGame game, string path)
        {
            Assert.True(game.RunUntil(() => Shown(path)), "not shown: " + path);
            Assert.Equal("", game.Do("click " + path));
        }

        // An API of bag.direct / bag as the client's package asks it, for the account with that token.
        private static JObject Post(TestGame game, string token, string api, JObject p)
        {
            // Returns the whole answer: callers read the result code from "r" and the data from
            // "p".
            return game.Call(token, "bag.direct", "bag", api, p);
        }

        [Fact]
        public void PropShopSpinsAFreeEggAndUnlocksAndUsesAScene()
        {
            using (var game = new TestGame())
            {
                // These fields and the disabled sign-in award match the message tests' lobby
                // setup, so the login is not stopped by the guide or award windows.
                JToken player = game.Server.World["player"];
                player["noviceAward"] = 1;
                player["guideState"] = 16383;
                player["regRewardDays"] = 3;
                game.Server.World["modules"]["signinAwardDisabled"] = true;
                // Egg 1's table has one entry of type "1", 20,000 with weight 1, so every spin
                // draws it: the box shows x20K and chips go from 50K to 70K.
                game.Server.World["gashaponRewards"]["1"] = JArray.Parse("[{\"type\":\"1\",\"count\":20000,\"img\":\"egg.png\",\"weight\":1}]");
                Click(game, Tourist);
                Click(game, Pop + "/ActivityCenter/Panel/Button_Close");
                Click(game, "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_PropShop");

                // the eggs: the first spins free, shows its reward, the chips grow and the next free spin counts down
                Assert.True(game.RunUntil(() => TextAt(Egg1 + "/Button1/Chip/Text") == "ฟรี"));
                Click(game, Egg1 + "/Button1");
                Assert.True(game.RunUntil(() => TextAt(Reward + "/ScrollView/Viewport/Content/EggRewardBox(Clone)/Panel/Text_Count") == "x20K"));
                Assert.True(game.RunUntil(() => TextAt(PropShop + "/TopBar/Chips/Image_ChipsBG/Text_ChipsNUB") == "70K"));
                // The next free spin is 4 hours away, so once a second has passed the countdown
                // reads 3 hour 59 min.
                Assert.True(game.RunUntil(() => TextAt(Egg1 + "/Image_Bg2/Text") == "3 hour 59 min "));
                // While the free spin waits on its countdown, the button shows egg 1's price
                // instead of the free label.
                Assert.Equal("20K", TextAt(Egg1 + "/Button1/Chip/Text"));
                // The reward window's close button only becomes interactable once the window has
                // opened; a click before that would be lost.
                Assert.True(game.RunUntil(() => Player.Shell.Find(Reward + "/Click").GetComponent<Button>().interactable));
                Click(game, Reward + "/Click");

                // the scenes: Classic in use, Beach and Palace locked with their prices
                Click(game, PropShop + "/PropShop_Recharge/Left_Button/Content/PropShop_Button2");
                // Waiting on Scene2's price makes sure the list has loaded before the other rows
                // are checked.
                Assert.True(game.RunUntil(() => TextAt(Scenes + "/Scene2/Image_Bg2/Diamonds/Text_Number") == "20K"));
                // Image_Bg3 marks the scene in use and Image_Lock a locked one.
                Assert.True(Shown(Scenes + "/Scene1/Image_Bg3"));
                Assert.Equal("Forever", TextAt(Scenes + "/Scene1/Image_Bg2/Time/Text_Number"));
                Assert.True(Shown(Scenes + "/Scene2/Image_Lock") && !Shown(Scenes + "/Scene2/Image_Bg3"));
                Assert.Equal("10", TextAt(Scenes + "/Scene3/Image_Bg2/Diamonds/Text_Number"));

                // Beach unlocked for 7 days (20,000 chips), then used
                Click(game, Scenes + "/Scene2");
                // The unlock window opens with the 7-day sell selected, the one the test confirms.
                Click(game, Exhibition + "/Button/Button1");
                Assert.Equal("Unlock the scene Beach for:", TextAt(Unlock + "/Tip_Text"));
                Click(game, Unlock + "/Button_Confirm");
                // the list comes again and the view goes back to the scene in use
                Assert.True(game.RunUntil(() => !Shown(Pop + "/UnlockScene_Pop") && Shown(Exhibition + "/Button/Button4")));
                // 70K after the egg, minus the 20,000-chip unlock, leaves 50K.
                Assert.True(game.RunUntil(() => TextAt(PropShop + "/TopBar/Chips/Image_ChipsBG/Text_ChipsNUB") == "50K"));
                // After the unlock the view is back on the scene in use, so one step right reaches
                // Beach again; Button3 uses it, and Button4 then shows as it does for the scene in
                // use.
                Click(game, Exhibition + "/Button_Right");
                Click(game, Exhibition + "/Button/Button3");
                Assert.True(game.RunUntil(() => Shown(Exhibition + "/Button/Button4")));
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                Assert.Equal("2", (string)account["scene"]);
                // 50,000 start + 20,000 from the egg − 20,000 for the unlock = 50,000.
                Assert.Equal(50000L, (long)account["coins"]);

                // Palace for ever costs 100 diamonds, 20 had: refused without asking the server
                Click(game, Exhibition + "/Button_Right");
                // One more step right reaches Palace; Toggle3 picks its for-ever sell.
                Click(game, Exhibition + "/Button/Button1");
                Click(game, Unlock + "/Toggle_Group/Toggle3");
                Click(game, Unlock + "/Button_Confirm");
                Assert.True(game.RunUntil(() => TextAt("Root/MainView/TipWindows/Common_Pop/Panel/Text_Interface/Tip_Text") == "You don't have enough diamonds."));
                // && binds tighter than ||, so the filter keeps gashapon_spin and every call
                // ending in _scene except get_using_scene; only three calls means Palace's unlock
                // never reached the server.
                Assert.Equal(new[] { "gashapon_spin", "unlock_scene", "use_scene" }, game.Server.Calls.Where(c => c == "gashapon_spin" || c.EndsWith("_scene") && c != "get_using_scene").ToArray());
                Assert.Equal(20L, (long)account["diamonds"]);

                // back in the shop the list shows Beach in use for its 7 days
                Click(game, PropShop + "/TopBar/Button_Return");
                // Returning to the shop reloads the list, which must now mark Beach in use and no
                // longer Classic.
                Assert.True(game.RunUntil(() => Shown(Scenes + "/Scene2/Image_Bg3") && !Shown(Scenes + "/Scene1/Image_Bg3")));
                // Either text is accepted because seconds pass between the unlock and this read,
                // so the time left can show just under 7 days.
                Assert.Contains(TextAt(Scenes + "/Scene2/Image_Bg2/Time/Text_Number"), new[] { "7 day 0 hour ", "6 day 23 hour " });
            }
        }

        [Fact]
        public void ExchangeTabWithNoExchangeGoods_TheLoadingGoesAway()
        {
            using (var game = new TestGame())
            {
                JToken player = game.Server.World["player"];
                player["noviceAward"] = 1;
                player["guideState"] = 16383;
                player["regRewardDays"] = 3;
                game.Server.World["modules"]["signinAwardDisabled"] = true;
                // The server offers no exchange goods, so the answer to the exchange tab's request
                // is an empty list.
                game.Server.World["goods"]["exchange"] = new JArray();
                // a new process has an empty exchange list
                VELLAVO.ApiModel.PaymentModel.Instance._exchangeList.Clear();
                Click(game, Tourist);
                Click(game, Pop + "/ActivityCenter/Panel/Button_Close");
                Click(game, "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_PropShop");

                Click(game, PropShop + "/PropShop_Recharge/Left_Button/Content/PropShop_Button1");
                // Waits until the client has asked for the list, then gives the empty answer 1.5
                // seconds to be handled before checking the loading view.
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("diamonds_exchange_list")));
                game.Do("wait 1.5");
                Assert.False(Shown(PropShop + "/DataLoadingView"), "the loading still shows");
            }
        }

        [Fact]
        public void SpinDrawsByWeightSpendsThePriceOrTheDaysFreeSpinAndRefusesWhatCannotBePaid()
        {
            using (var game = new TestGame())
            {
                // The returned account object is changed directly below to set balances; it starts
                // with 50,000 coins and 20 diamonds, as the first asserts show.
                JObject account = game.Server.World.CreateAccount("0", "egg-device", "");
                string token = (string)account["token"];
                // Only the middle entry of egg 2 has weight 1; weight-0 entries are never drawn,
                // so every draw gives 7 of type "2".
                game.Server.World["gashaponRewards"]["2"] = JArray.Parse("[{\"type\":\"1\",\"count\":1,\"img\":\"\",\"weight\":0},"
                    + "{\"type\":\"2\",\"count\":7,\"img\":\"\",\"weight\":1},{\"type\":\"1\",\"count\":3,\"img\":\"\",\"weight\":0}]");
                // Asks the server again on each call, so every read sees the state after the
                // latest spin.
                Func<JToken> egg1 = () => Post(game, token, "gashapon_info", new JObject())["p"]["a"][0];

                // free spin of egg 1: nothing spent, one of the day's 3 free spins gone, the next after its 4 hours
                JObject free = Post(game, token, "gashapon_spin", new JObject { ["a"] = "1", ["b"] = "1", ["c"] = "0" });
                Assert.Equal("0", (string)free["r"]);
                long reward = (long)free["p"]["a"][0][0]["b"];
                // Egg 1's table is the server's own here, so the reward is not fixed: a type "1"
                // reward adds to coins, any other to diamonds, and both balances are checked
                // accordingly.
                bool coins = (string)free["p"]["a"][0][0]["a"] == "1";
                Assert.Equal(50000L + (coins ? reward : 0), (long)account["coins"]);
                Assert.Equal(20L + (coins ? 0 : reward), (long)account["diamonds"]);
                Assert.Equal("0", (string)egg1()["e"]);
                Assert.Equal("2", (string)egg1()["f"]);
                // 4 hours are 14,400 seconds; 2 seconds of slack cover the time between the spin
                // and this read.
                Assert.InRange((int)egg1()["g"], 14398, 14400);
                // Two free spins are left, but the 4-hour countdown runs, so a second free spin is
                // refused.
                Assert.Equal(Apis.CodeNoFreeEgg, (string)Post(game, token, "gashapon_spin", new JObject { ["a"] = "1", ["b"] = "1", ["c"] = "0" })["r"]);

                // ten spins of egg 2 for 90 diamonds: ten draws, only the weighted reward (7 diamonds each)
                account["diamonds"] = 100;
                // Ten paid spins need diamonds, and egg 1's 20,000-chip once spin needs more than
                // these 1,000 coins.
                account["coins"] = 1000;
                JObject ten = Post(game, token, "gashapon_spin", new JObject { ["a"] = "2", ["b"] = "0", ["c"] = "1" });
                Assert.Equal(10, ((JArray)ten["p"]["a"]).Count);
                Assert.All(ten["p"]["a"], spin => Assert.Equal("7", (string)spin[0]["b"]));
                // 100 − 90 for the ten spins + 10 × 7 drawn = 80.
                Assert.Equal(100L - 90 + 70, (long)account["diamonds"]);

                // a once spin of egg 1 costs 20,000 chips: 1,000 had, refused, nothing spent; an unknown egg is a bad parameter
                Assert.Equal(Apis.CodeNotEnoughMoney, (string)Post(game, token, "gashapon_spin", new JObject { ["a"] = "1", ["b"] = "0", ["c"] = "0" })["r"]);
                // The refused spin spent nothing.
                Assert.Equal(1000L, (long)account["coins"]);
                Assert.Equal(Apis.CodeBadParameter, (string)Post(game, token, "gashapon_spin", new JObject { ["a"] = "9", ["b"] = "0", ["c"] = "0" })["r"]);
            }
        }

        [Fact]
        public void SceneUnlockSpendsTheSellsDiscountedPriceAddsItsTimeAndUseTakesOnlyOwnedScenes()
        {
            using (var game = new TestGame())
            {
                JObject account = game.Server.World.CreateAccount("0", "scene-device", "");
                string token = (string)account["token"];
                // Newtonsoft's parser accepts the unquoted names and single quotes used in the
                // short forms below; "a" is the scene and "b" the sell.
                Func<string, JObject> unlock = p => Post(game, token, "unlock_scene", JObject.Parse(p));
                // Beach is the second entry of theme_scene_info's list; "f" tells whether it is
                // unlocked.
                Func<JToken> beach = () => Post(game, token, "theme_scene_info", new JObject())["p"]["a"][1];

                // locked: not usable; the activity's scene and a sell that is not there are bad parameters; too dear: 908
                Assert.Equal(Apis.CodeSceneLocked, (string)Post(game, token, "use_scene", new JObject { ["a"] = "2" })["r"]);
                Assert.Equal(Apis.CodeBadParameter, (string)unlock("{a:'4',b:'1'}")["r"]);
                Assert.Equal(Apis.CodeBadParameter, (string)unlock("{a:'2',b:'4'}")["r"]);
                // Sell 3 of Beach costs more than the 50,000 coins the new account holds.
                Assert.Equal(Apis.CodeNotEnoughMoney, (string)unlock("{a:'2',b:'3'}")["r"]);
                Assert.Equal("0", (string)beach()["f"]);

                // 30 days at 80% of 60,000; then 7 more days for 20,000: the times add up
                Assert.Equal("0", (string)unlock("{a:'2',b:'2'}")["r"]);
                // 80% of 60,000 is 48,000, leaving 2,000.
                Assert.Equal(50000L - 48000, (long)account["coins"]);
                // Exactly the price of the 7-day sell, so the account ends on 0.
                account["coins"] = 20000;
                Assert.Equal("0", (string)unlock("{a:'2',b:'1'}")["r"]);
                Assert.Equal(0L, (long)account["coins"]);
                Assert.Equal("1", (string)beach()["f"]);
                Assert.Equal("1", (string)beach()["d"]);
                // 30 days are 2,592,000 seconds and 7 days 604,800; their sum, 3,196,800, shows
                // the times add up, with 2 seconds of slack.
                Assert.InRange((long)beach()["c"], 2592000 + 604800 - 2, 2592000 + 604800);

                // used; when its time runs out it is locked again and the account is back on its first scene
                Assert.Equal("0", (string)Post(game, token, "use_scene", new JObject { ["a"] = "2" })["r"]);
                Assert.Equal("2", (string)Post(game, token, "get_using_scene", new JObject())["p"]["a"]["a"]);
                // Owned scenes hold their expiry in Unix seconds; setting it one second in the
                // past expires Beach without waiting.
                account["ownedScenes"]["2"] = DateTimeOffset.Now.ToUnixTimeSeconds() - 1;
                Assert.Equal("0", (string)beach()["f"]);
                // With Beach expired, the scene in use falls back to "1".
                Assert.Equal("1", (string)Post(game, token, "get_using_scene", new JObject())["p"]["a"]["a"]);

                // the first scene is owned for ever: it is not sold again
                Assert.Equal(Apis.CodeBadParameter, (string)unlock("{a:'1',b:'1'}")["r"]);
            }
        }
    }
}
