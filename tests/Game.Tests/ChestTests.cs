/*
 * Checks the surprise-chest feature through the game client and a fake server held by TestGame.
 * Each test builds its own TestGame, shapes the server's player template or an account's JSON,
 * then clicks scene paths and waits on what the client shows. Asserts read the account JObject the
 * server holds, so they see every balance and chest change the server made, and a test can edit
 * that object to move a chest's end time. The last test skips the UI and sends the client's
 * package fields straight to the freecoins API.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.Manager;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class ChestTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string PopWindows = "Root/MainView/PopWindows";
        private const string Entry = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel/Icon/SurpriseTreasureChest/Button_TreasureBox";
        /// <summary>
        /// Chests ends in "Chest_", so a slot index from 0 to 3 is appended to reach one chest's
        /// widgets.
        /// </summary>
        private const string Chests = PopWindows + "/SurpriseTreasureChest/Panel/Chests/Chest_";
        private const string Detail = PopWindows + "/SurpriseTreasureChestDetails";
        private const string Reward = PopWindows + "/SurpriseTreasureChest_Receive/Panel";
        private const string NewChest = PopWindows + "/TreasureChestRewardPop/Panel";
        private const string TopBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel/InformationBar/Panel";

        // A guest whose novice guide is done (all but the chest tips) comes to the Lobby; the entry pop-ups are closed as a player closes them.
        private static JObject Lobby(TestGame game)
        {
            // The player entry is changed before the tourist click that makes the guest, so the
            // new account starts with these values.
            var player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 4095;
            player["regRewardDays"] = 3;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
            // Two rounds, each waiting up to 30 s for nothing left to close and the chest entry
            // shown, then one second more, so a pop-up that shows during that second is closed by
            // the next round.
            for (int settled = 0; settled < 2; settled++)
            {
                // The && short-circuits: while CloseTopPopUp returns true the condition fails
                // without looking for the entry, so each poll closes at most one pop-up.
                Assert.True(game.RunUntil(() => !game.CloseTopPopUp() && Shell.Find(Entry) != null, 30));
                game.Do("wait 1");
            }
            // The token the client holds finds the guest just logged in, and the JObject returned
            // is the one the server keeps changing.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // An active object at the path, its text starting with the given one.
        private static bool Shows(string path, string text = null)
        {
            var go = Shell.Find(path);
            // A missing Text component counts as an empty string, which matches no non-empty text;
            // a null text checks presence alone.
            return go != null && (text == null || (go.GetComponent<UnityEngine.UI.Text>()?.text ?? "").StartsWith(text));
        }

        [Fact]
        public void ChestsFromTheLobby_UnlockOne_OpenTheReadyOne_PayDiamondsForAnother()
        {
            using (var game = new TestGame())
            {
                var user = Lobby(game);
                // Balances are read once, and every later check is an offset from them, e.g. coins
                // + 10000 after two 5000-coin copper chests.
                long coins = (long)user["coins"], diamonds = (long)user["diamonds"];
                // The chips label is kept as a tree dump so the end of the test can see that it
                // changed.
                string chipsText = game.Do("tree " + TopBar + "/Chips/Image_ChipsBG/Text_ChipsNUB");
                game.Do("click " + Entry);
                // the account's chests: copper and silver locked, a copper ready, the last slot empty
                Assert.True(game.RunUntil(() => Shows(Chests + "0/LockStatus/Time_Label", "3 hour")));
                Assert.True(Shows(Chests + "0/LockStatus/Unlock"));
                Assert.True(Shows(Chests + "1/LockStatus/Time_Label", "8 hour"));
                Assert.True(Shows(Chests + "2/OpenBG"));
                Assert.True(Shows(Chests + "3/NoChest/Play"));

                // unlock the silver one: its countdown runs, the others wait
                game.Do("click " + Chests + "1/ClickReceiver");
                Assert.True(game.RunUntil(() => Shows(Detail + "/Panel/Text", "Silver chest")));
                game.Do("click " + Detail + "/Panel/Operation/UnlockBar/Button");
                Assert.True(game.RunUntil(() => Shows(Chests + "1/UnlockStatus/Clock/Time_Label", "7 hour 59 min")));
                // At the rate in the countdown test, an 8-hour chest costs 28800 * 100 / 100000 =
                // 28.8, shown as 29 just after its unlock starts.
                Assert.True(Shows(Chests + "1/UnlockStatus/Diamond/Text", "29"));
                Assert.True(Shows(Chests + "0/LockStatus/Wait"));
                // Status 2 is what the server stores for slot 1 once the unlock is accepted.
                Assert.Equal(2, (int)user["chests"].First(c => (int)c["slot"] == 1)["status"]);

                // open the ready one: the reward view, the reward in the account
                game.Do("click " + Detail + "/Mask");
                // With the detail closed by its mask, the ready chest opens straight into the
                // reward view without a detail window.
                game.Do("click " + Chests + "2/ClickReceiver");
                Assert.True(game.RunUntil(() => Shows(Reward + "/Rewards/Reward_0", "x5000")));
                Assert.True(Shows(Reward + "/Rewards/Reward_1", "x2"));
                // The server has already credited the reward by the time the reward view shows.
                Assert.Equal(coins + 5000, (long)user["coins"]);
                Assert.Equal(diamonds + 2, (long)user["diamonds"]);
                game.Do("click " + Reward + "/Button_Confirm");
                Assert.True(game.RunUntil(() => Shows(Chests + "2/NoChest")));

                // a second chest can't unlock meanwhile: its detail offers diamonds, with the code's tip
                game.Do("click " + Chests + "0/ClickReceiver");
                // The locked copper chest's price is 11, and no unlock bar is offered while slot 1
                // unlocks.
                Assert.True(game.RunUntil(() => Shows(Detail + "/Panel/Operation/LockOpenBar/Button/Text_Number", "11")));
                Assert.False(Shows(Detail + "/Panel/Operation/UnlockBar"));
                Assert.True(Shows(Detail + "/Dialogue_R/Text", "Another chest is unlocking."));

                // pay 11 diamonds: reward, and a new copper chest for opening it early
                game.Do("click " + Detail + "/Panel/Operation/LockOpenBar/Button");
                Assert.True(game.RunUntil(() => Shows(Reward + "/Rewards/Reward_0", "x5000")));
                Assert.Equal(coins + 10000, (long)user["coins"]);
                // Net diamonds: +2 from the first copper, -11 paid, +2 from this chest's reward,
                // so diamonds - 7.
                Assert.Equal(diamonds + 2 - 11 + 2, (long)user["diamonds"]);
                game.Do("click " + Reward + "/Button_Confirm");
                // The new copper chest gets its own pop-up; once it is confirmed, slot 0 again
                // holds a locked copper chest with 3 hours.
                Assert.True(game.RunUntil(() => Shows(NewChest + "/Button_Confirm")));
                game.Do("click " + NewChest + "/Button_Confirm");
                Assert.True(game.RunUntil(() => Shows(Chests + "0/LockStatus/Time_Label", "3 hour")));

                // too few diamonds for the unlocking silver one: the tip, nothing spent
                game.Do("click " + Chests + "1/ClickReceiver");
                // The silver chest's open price still shows 29; its click below is refused and the
                // balance stays at diamonds - 7.
                Assert.True(game.RunUntil(() => Shows(Detail + "/Panel/Operation/UnlockOpenBar/Button/Text_Number", "29")));
                game.Do("click " + Detail + "/Panel/Operation/UnlockOpenBar/Button");
                Assert.True(game.RunUntil(() => Shows("Root/MainView/TipWindows/Common_Tips/Image_BG/Text", "Not enough diamonds.")));
                Assert.Equal(diamonds - 7, (long)user["diamonds"]);

                // back in the lobby: the balances the server pushed, the entry counting down
                game.Do("click " + Detail + "/Mask");
                game.Do("click " + PopWindows + "/SurpriseTreasureChest/Panel/Button_Close");
                Assert.True(game.RunUntil(() => Shows(Entry + "/UnlockStatus/Time_Label", "7 hour")));
                // The top bar's diamond label must match the server's balance as a plain number.
                Assert.Equal((diamonds - 7).ToString(), Shell.Find(TopBar + "/Diamonds/Image_BG/Text_NUB").GetComponent<UnityEngine.UI.Text>().text);
                Assert.NotEqual(chipsText, game.Do("tree " + TopBar + "/Chips/Image_ChipsBG/Text_ChipsNUB"));
                // Server.Calls records the API names the client sent, in order; the test expects
                // exactly three open_box calls from the open clicks above.
                var calls = game.Server.Calls;
                Assert.Contains("unknock_box", calls);
                Assert.Equal(3, calls.Count(c => c == "open_box"));
            }
        }

        // The countdown: the client counts down the server's time left, the price falls with it, and at the end the chest opens for free.
        [Fact]
        public void CountdownEndsWithTheChestReadyToOpenForFree()
        {
            using (var game = new TestGame())
            {
                // Before login, the template's chest list is replaced by one chest in slot 0,
                // already unlocking (status 2, as the first test sees after an unlock) with two
                // hours left.
                game.Server.World["player"]["chests"] = new JArray(new JObject { ["slot"] = 0, ["type"] = "11010002", ["status"] = 2, ["unlockEnd"] = DateTimeOffset.Now.ToUnixTimeSeconds() + 7200 });
                var user = Lobby(game);
                long coins = (long)user["coins"], diamonds = (long)user["diamonds"];
                // The hall entry itself shows the unlocking chest's countdown.
                Assert.True(game.RunUntil(() => Shows(Entry + "/UnlockStatus/Time_Label", "1 hour 59 min")));

                // 7200 s * 100 / 100000 = 7.2 -> 7 diamonds; with 3 s left, 0.003 -> 1
                game.Do("click " + Entry);
                Assert.True(game.RunUntil(() => Shows(Chests + "0/UnlockStatus/Diamond/Text", "7")));
                game.Do("click " + PopWindows + "/SurpriseTreasureChest/Panel/Button_Close");
                // Editing the account moves the end to three seconds from now; closing and
                // reopening the chest window lets the client read it.
                user["chests"][0]["unlockEnd"] = DateTimeOffset.Now.ToUnixTimeSeconds() + 3;
                Assert.True(game.RunUntil(() => Shell.Find(Entry) != null));
                game.Do("click " + Entry);
                // A clock label ending in "sec " shows the new end time was read.
                Assert.True(game.RunUntil(() => Shell.Find(Chests + "0/UnlockStatus/Clock/Time_Label")?.GetComponent<UnityEngine.UI.Text>().text.EndsWith("sec ") == true));
                Assert.True(Shows(Chests + "0/UnlockStatus/Diamond/Text", "1"));

                // Up to 6 s for the three seconds to run out and the chest to show as ready.
                Assert.True(game.RunUntil(() => Shows(Chests + "0/OpenBG"), 6));
                game.Do("click " + Chests + "0/ClickReceiver");
                // Opened without paying, the chest gives 20000 coins and 5 diamonds, and its entry
                // leaves the account's chest list.
                Assert.True(game.RunUntil(() => Shows(Reward + "/Rewards/Reward_0", "x20000")));
                Assert.Equal(coins + 20000, (long)user["coins"]);
                Assert.Equal(diamonds + 5, (long)user["diamonds"]);
                Assert.Empty((JArray)user["chests"]);
            }
        }

        // The server's chest rules, asked as the client's packages ask them.
        [Fact]
        public void LockedChestsDontOpenForFree_OneUnlocksAtATime_AndAnOpenedSlotIsFree()
        {
            using (var game = new TestGame())
            {
                // The account comes from a direct login call with its own device string, not from
                // the tourist button.
                var user = Guest(game, "chest-rules");
                // Each Box call returns the server's answer: r is the result code, compared as a
                // string, and p the payload; every open here sends "0" as its first argument.
                Assert.Equal("913", (string)Box(game, user, "open_box", Open("0", 0))["r"]);
                // Unlocking slot 1 answers with its time left, 28800 s, as a string in p.a.
                Assert.Equal("28800", (string)Box(game, user, "unknock_box", new JObject { ["a"] = "1" })["p"]["a"]);
                // While slot 1 unlocks, starting slot 0, unlocking slot 1 again and opening it
                // unpaid are each refused with the code asserted.
                Assert.Equal("912", (string)Box(game, user, "unknock_box", new JObject { ["a"] = "0" })["r"]);
                Assert.Equal("910", (string)Box(game, user, "unknock_box", new JObject { ["a"] = "1" })["r"]);
                Assert.Equal("913", (string)Box(game, user, "open_box", Open("0", 1))["r"]);
                // None of the refused calls paid anything: coins stay at 50000 and all three
                // chests remain.
                Assert.Equal(50000L, (long)user["coins"]);
                Assert.Equal(3, ((JArray)user["chests"]).Count);

                var status = Box(game, user, "get_box_status")["p"];
                Assert.Equal("3", (string)status["a"]);   // the ready copper one is the highest state
                // b is the unlocking chest's seconds left, allowing up to ten seconds for the
                // calls since the unlock.
                Assert.InRange((int)status["b"], 28790, 28800);

                // its time up, the silver one opens for free; its slot is then empty
                user["chests"].First(c => (int)c["slot"] == 1)["unlockEnd"] = DateTimeOffset.Now.ToUnixTimeSeconds() - 1;
                // get_all_box lists chests with f as the slot and b as the state; slot 1 now
                // reports the same "3" as the ready copper.
                Assert.Equal("3", (string)Box(game, user, "get_all_box")["p"]["a"].First(c => (string)c["f"] == "1")["b"]);
                Assert.Equal("0", (string)Box(game, user, "open_box", Open("0", 1))["r"]);
                // The silver chest pays 20000 coins, so 50000 becomes 70000.
                Assert.Equal(70000L, (long)user["coins"]);
                // A second open of the emptied slot and an info request on it both answer "3", and
                // slot 0 can now start unlocking because no chest is unlocking.
                Assert.Equal("3", (string)Box(game, user, "open_box", Open("0", 1))["r"]);
                Assert.Equal("3", (string)Box(game, user, "get_box_info", new JObject { ["a"] = "1" })["r"]);
                Assert.Equal("0", (string)Box(game, user, "unknock_box", new JObject { ["a"] = "0" })["r"]);
            }
        }

        /// <summary>
        /// Builds open_box's fields: a is the first argument, b and c are fixed "0", d is the slot
        /// as text.
        /// </summary>
        private static JObject Open(string paid, int slot)
        {
            return new JObject { ["a"] = paid, ["b"] = "0", ["c"] = "0", ["d"] = slot.ToString() };
        }

        /// <summary>
        /// One API call as the given token through the harness; module, route and api select the
        /// server handler.
        /// </summary>
        private static JObject Call(TestGame game, string token, string module, string route, string api, JObject p = null)
        {
            return game.Call(token, module, route, api, p);
        }

        private static JObject Guest(TestGame game, string device)
        {
            // Logs in with an empty token, the device string as both a and d; the answer's p.k is
            // the new session token used to find the account.
            var login = Call(game, "", "login.direct", "login", "login", new JObject { ["a"] = device, ["d"] = device, ["t"] = "0" });
            return game.Server.World.FindByToken((string)login["p"]["k"]);
        }

        private static JObject Box(TestGame game, JObject user, string api, JObject p = null)
        {
            // Every chest call goes to the freecoins module with the account's stored token.
            return Call(game, (string)user["token"], "freecoins.direct", "freecoins", api, p);
        }
    }
}
