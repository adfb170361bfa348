/*
 * Checks the sign-in rewards, the reward wheel and the coin exchange, first by playing through the
 * client's screens and then by calling the server's freecoins APIs directly. The UI tests edit the
 * server's world before the guest logs in, clear the client's sign-in model, and wait for scene
 * paths with RunUntil before each click. The API tests log a fresh guest in per device id through
 * Guest and call each API with that guest's token through Free. They then read balances and state
 * straight from the server's user record, which they also edit to set up days and coins.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Prefixes end in "/", so the child paths below are appended without a separator.
        /// </summary>
        private const string SignIn = "Root/MainView/PopWindows/SignInAward/Panel/";
        private const string Exchange = "Root/MainView/PopWindows/SignInExchange/Panel/";
        private const string RewardPop = "Root/MainView/PopWindows/CommonRewardPop";

        private static bool Shown(string path) { return Player.Shell.Find(path) != null; }

        private static string TextAt(string path)
        {
            var go = Player.Shell.Find(path);
            // Returns null while the object is missing, so predicates can wait on text that is not
            // drawn yet.
            return go == null ? null : go.GetComponent<UnityEngine.UI.Text>().text;
        }

        [Fact]
        public void SignInFromTheLobbyTakesTodaysRewardSpinsAndExchanges()
        {
            using (var game = new TestGame())
            {
                // an account past the novice guide, its register rewards taken; the wheel gives 800 coins
                game.Server.World["player"]["noviceAward"] = 1;
                game.Server.World["player"]["guideState"] = 16383;
                game.Server.World["player"]["regRewardDays"] = 3;
                // Giving award "7" weight 1 and all others weight 0 makes every spin land on it,
                // so the free spin's result can be asserted exactly.
                foreach (var award in game.Server.World["signin"]["spinAwards"]) award["weight"] = (string)award["id"] == "7" ? 1 : 0;
                // The model is a static instance, so it is cleared here before the game starts.
                VELLAVO.ApiModel.SignInAwardModel.Instance.Clear();

                Assert.True(game.RunUntil(() => Shown("Root/MainView/Canvas/Login/Button_Tourist"), 15));
                game.Do("click Root/MainView/Canvas/Login/Button_Tourist");

                // the lobby's pop-ups in turn open the sign-in view
                Assert.True(game.RunUntil(() => Shown("Root/MainView/PopWindows/SignInAward"), 30));
                // A tourist login on a fresh world makes the world's first user, which is why
                // firstUserId finds this account.
                var user = game.Server.World.FindById(game.Server.World["server"]["firstUserId"].ToString());
                // today's reward, the first day's 1000 coins, is taken as the view opens
                Assert.True(game.RunUntil(() => TextAt(SignIn + "Bean_Assets/Text") == "51K", 10));
                Assert.Equal("1Kเม็ด", TextAt(SignIn + "Left_View/Today/Item_Chip/Details/Text_Chip"));
                Assert.Equal(51000L, (long)user["coins"]);
                // the lobby hears of it too (coins_change): its room list shows the chips
                Assert.True(game.RunUntil(() => TextAt("Root/MainView/PopWindows/Room_List_Panel/TopContent/Chips/Text_ChipsNUB") == "51K", 10));

                // the free spin, once the wheel shows its ten awards: it turns to 800 coins and shows them
                Assert.True(game.RunUntil(() => TextAt(SignIn + "Right_View/Reward_10/Reward_Item(Clone)/Text_Prize") == "3000 Coins", 10));
                game.Do("click " + SignIn + "Right_View/Roll_Button/Free/Button_Free");
                // The reward pop-up is clicked only once its Button is interactable; a click
                // before that may not close it.
                Assert.True(game.RunUntil(() => Shown(RewardPop) && Player.Shell.Find(RewardPop).GetComponent<UnityEngine.UI.Button>().interactable, 20));
                // The "tree" command dumps the pop-up's objects with their texts, so the count is
                // matched as a substring.
                Assert.Contains("Text_Count \"x800\"", game.Do("tree " + RewardPop));
                Assert.Equal(51800L, (long)user["coins"]);
                // The free spin adds 800 to 51000 and uses the one free spin the account had.
                Assert.Equal(0, (int)user["freeSpins"]);

                // back in the sign-in view: today marked taken, the spin in the winners' record (the fourth, on the second line,
                // once the ticker's pass asks for the record again), the paid spins offered
                game.Do("click " + RewardPop);
                Assert.True(game.RunUntil(() => Shown(SignIn + "Left_View/Today/Item_Chip/State/Check")
                    && (TextAt(SignIn + "Image_BG/Content/Text_Content2") ?? "").EndsWith("won 800 Coins"), 40));
                Assert.Equal("51.8K", TextAt(SignIn + "Bean_Assets/Text"));
                // Today's check mark replaces the image shown before the reward was taken.
                Assert.False(Shown(SignIn + "Left_View/Today/Item_Chip/State/Image"));
                Assert.True(Shown(SignIn + "Right_View/Roll_Button/Purchase"));

                // the exchange shop: 10 diamonds for 20000 coins, confirmed
                game.Do("click " + SignIn + "Button_Exchange");
                string item = Exchange + "Scroll_View/Viewport/Content/SignIn_Item_Chip/Item_Chip_1/";
                Assert.True(game.RunUntil(() => TextAt(item + "Chip/Text_Prize") == "10 Diamonds", 10));
                game.Do("click " + item + "Button_R");
                Assert.True(game.RunUntil(() => Shown("Root/MainView/TipWindows/Common_Pop/Panel/Buttons/Button_OK"), 5));
                game.Do("click Root/MainView/TipWindows/Common_Pop/Panel/Buttons/Button_OK");
                // Both conditions are polled together: 51800 − 20000 = 31800 coins, and the reward
                // pop-up must be open for the checks that follow.
                Assert.True(game.RunUntil(() => (long)user["coins"] == 31800L && Shown(RewardPop), 10));
                // The account had 20 diamonds, and 20 + 10 = 30.
                Assert.Equal(30L, (long)user["diamonds"]);
                Assert.Contains("Text_Desc \"10 Diamonds\"", game.Do("tree " + RewardPop));
                Assert.True(game.RunUntil(() => Player.Shell.Find(RewardPop).GetComponent<UnityEngine.UI.Button>().interactable, 5));
                game.Do("click " + RewardPop);
                Assert.True(game.RunUntil(() => TextAt(Exchange + "Bean_Assets/Text") == "31.8K", 5));

                var calls = game.Server.Calls;
                // Assert.Single fails on zero or on two calls, so opening the sign-in view took
                // today's reward exactly once.
                Assert.Single(calls, c => c == "get_signin_reward");
                Assert.Contains("signin_free_spin", calls);
                Assert.Contains("buy_signin_goods", calls);
            }
        }

        [Fact]
        public void APermanentRoleExchangedIsNoLongerOfferedWhenTheExchangeReopens()
        {
            using (var game = new TestGame())
            {
                game.Server.World["player"]["noviceAward"] = 1;
                game.Server.World["player"]["guideState"] = 16383;
                game.Server.World["player"]["regRewardDays"] = 3;
                VELLAVO.ApiModel.SignInAwardModel.Instance.Clear();
                Assert.True(game.RunUntil(() => Shown("Root/MainView/Canvas/Login/Button_Tourist"), 15));
                game.Do("click Root/MainView/Canvas/Login/Button_Tourist");
                // Waiting for the sign-in view's 51K (50000 + the first day's 1000) is enough
                // here; the wheel is not touched.
                Assert.True(game.RunUntil(() => TextAt(SignIn + "Bean_Assets/Text") == "51K", 30));

                // Bima exchanged for 30000 coins: the role is shown
                game.Do("click " + SignIn + "Button_Exchange");
                string bima = Exchange + "Scroll_View/Viewport/Content/SignIn_Item_Chip/Item_Chip_3/";
                Assert.True(game.RunUntil(() => TextAt(bima + "Chip/Text_Prize") == "Bima", 10));
                game.Do("click " + bima + "Button_R");
                Assert.True(game.RunUntil(() => Shown("Root/MainView/TipWindows/Common_Pop/Panel/Buttons/Button_OK"), 5));
                game.Do("click Root/MainView/TipWindows/Common_Pop/Panel/Buttons/Button_OK");
                // Exchanging a role opens the role show window instead of the reward pop-up, and
                // its button has to be clicked before the exchange can be closed.
                Assert.True(game.RunUntil(() => Shown("Root/MainView/PopWindows/RoleShow/Panel/Button/Button1"), 10));
                game.Do("click Root/MainView/PopWindows/RoleShow/Panel/Button/Button1");

                // the exchange closed and opened again: Bima is listed without its exchange button
                game.Do("click " + Exchange + "Button_Close");
                // The close button vanishing is the sign that the window is really gone, so the
                // next click opens it afresh.
                Assert.True(game.RunUntil(() => !Shown(Exchange + "Button_Close"), 5));
                game.Do("click " + SignIn + "Button_Exchange");
                Assert.True(game.RunUntil(() => Shown(Exchange + "Button_Close") && TextAt(bima + "Chip/Text_Prize") == "Bima", 10));
                // The item's text appears before its buttons are set. Without the wait, the
                // missing button could be checked before the list has finished drawing, and the
                // assert would pass for the wrong reason.
                game.Do("wait 1");
                Assert.False(Shown(bima + "Button_R"));
            }
        }

        // The server's sign-in rules, asked as the client's packages ask them.
        private static JObject Call(TestGame game, string token, string module, string api, JObject p = null)
        {
            // Every call goes through the "freecoins" package, with the module and API chosen by
            // the caller.
            return game.Call(token, module, "freecoins", api, p);
        }

        private static JObject Guest(TestGame game, string device)
        {
            // Logging in needs no token. The device id fills both the "a" and "d" fields, so each
            // test's device name gives it its own account.
            var login = Call(game, "", "login.direct", "login", new JObject { ["a"] = device, ["d"] = device, ["t"] = "0" });
            // The "k" field of the login reply is the new user's token, and it is used to find the
            // server's record.
            return game.Server.World.FindByToken((string)login["p"]["k"]);
        }

        private static JObject Free(TestGame game, JObject user, string api, JObject p = null)
        {
            return Call(game, (string)user["token"], "freecoins.direct", api, p);
        }

        [Fact]
        public void TodaysRewardIsTakenOnceADay()
        {
            using (var game = new TestGame())
            {
                var user = Guest(game, "signin-once");
                // The info reply lists three days, with today at index 1. Field "f" is the day's
                // number in the run, and today's "b" reads "3" before it is taken.
                var days = Free(game, user, "get_signin_reward_info")["p"]["b"];
                Assert.Equal(new[] { "1", "3", "1" }, days.Select(d => (string)d["b"]));
                Assert.Equal("1", (string)days[1]["f"]);

                var first = Free(game, user, "get_signin_reward");
                Assert.Equal("0", (string)first["r"]);
                Assert.Equal("1000", (string)first["p"]["a"]);
                // "a" is the reward and "b" the new balance: 50000 + 1000 = 51000.
                Assert.Equal("51000", (string)first["p"]["b"]);

                var second = Free(game, user, "get_signin_reward");
                // A second take on the same day gets the taken code, and the balance stays at
                // 51000.
                Assert.Equal(GameServer.Apis.CodeSigninTaken, (string)second["r"]);
                Assert.Equal(51000L, (long)user["coins"]);
                // Once taken, today's "b" turns from "3" to "2", the value yesterday's entry shows
                // in the run test.
                Assert.Equal("2", (string)Free(game, user, "get_signin_reward_info")["p"]["b"][1]["b"]);
            }
        }

        [Fact]
        public void RewardFollowsTheDaysSignedInARow()
        {
            using (var game = new TestGame())
            {
                var user = Guest(game, "signin-row");
                string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

                // signed in yesterday as the 2nd day: today is the 3rd (2000 + 400), yesterday shows taken
                user["signinDays"] = 2;
                user["signinLast"] = yesterday;
                var days = Free(game, user, "get_signin_reward_info")["p"]["b"];
                Assert.Equal(new[] { "2", "3", "1" }, days.Select(d => (string)d["b"]));
                Assert.Equal(new[] { "2", "3", "4" }, days.Select(d => (string)d["f"]));
                Assert.Equal("2400", (string)Free(game, user, "get_signin_reward")["p"]["a"]);
                // Taking the reward moves the stored run length on to today's day number.
                Assert.Equal(3, (int)user["signinDays"]);

                // a missed day starts again from the first day
                user["signinDays"] = 5;
                // Two days ago leaves a gap, so the run starts again and pays day one's 1000 even
                // though signinDays was 5.
                user["signinLast"] = DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd");
                Assert.Equal("1000", (string)Free(game, user, "get_signin_reward")["p"]["a"]);

                // after the table's last day (the 7th, marked "0") it goes round to the first
                user["signinDays"] = 6;
                user["signinLast"] = yesterday;
                days = Free(game, user, "get_signin_reward_info")["p"]["b"];
                Assert.Equal(new[] { "7", "1" }, days.Skip(1).Select(d => (string)d["f"]));
                // The "g" field of day 7 is "0", which marks it as the table's last day.
                Assert.Equal("0", (string)days[1]["g"]);
                // Day 7 pays 7500, and the next listed day, seen as "1" above, is where the run
                // goes after it.
                Assert.Equal("7500", (string)Free(game, user, "get_signin_reward")["p"]["a"]);
                // Setting signinLast back to yesterday makes the next call count as the following
                // day, which wraps round to day one's 1000.
                user["signinLast"] = yesterday;
                Assert.Equal("1000", (string)Free(game, user, "get_signin_reward")["p"]["a"]);
            }
        }

        [Fact]
        public void SpinsAreFreeOnceADayThenCostCoinsAndTooFewCoinsAreRefused()
        {
            using (var game = new TestGame())
            {
                var user = Guest(game, "signin-spin");
                // Field "c" is the free spin count: 1 for a new guest, and 0 after the free spin.
                Assert.Equal("1", (string)Free(game, user, "get_signin_spin_info")["p"]["c"]);
                var free = Free(game, user, "signin_free_spin");
                Assert.Equal("0", (string)free["r"]);
                Assert.Equal("0", (string)free["p"]["c"]);
                var records = Free(game, user, "get_signin_reward_record")["p"]["a"];
                // The newest record is last in the list and carries the spinner's name.
                Assert.Equal((string)user["name"], (string)records.Last["a"]);
                // Once the free spin is used, a second free spin gets its own code rather than
                // being charged.
                Assert.Equal(GameServer.Apis.CodeNoFreeSpin, (string)Free(game, user, "signin_free_spin")["r"]);

                // ten spins cost 18000 and bring ten awards of the wheel
                long before = (long)user["coins"];
                var ten = Free(game, user, "signin_spin", new JObject { ["a"] = "10" });
                Assert.Equal("0", (string)ten["r"]);
                Assert.Equal(10, ten["p"]["a"].Count());
                Assert.Equal(10, ten["p"]["e"].Count());
                // 18000 is only a floor: the ten awards can add coins back, so the balance is
                // checked with >= and not for equality.
                Assert.True((long)user["coins"] >= before - 18000);

                // one spin costs 2000: with 1999 coins it is refused and costs nothing
                user["coins"] = 1999L;
                // The record count is taken before the refused spin, so the check below proves
                // that nothing was written for it.
                int recordCount = Free(game, user, "get_signin_reward_record")["p"]["a"].Count();
                Assert.Equal(GameServer.Apis.CodeNotEnoughCoins, (string)Free(game, user, "signin_spin", new JObject { ["a"] = "1" })["r"]);
                Assert.Equal(1999L, (long)user["coins"]);
                Assert.Equal(recordCount, Free(game, user, "get_signin_reward_record")["p"]["a"].Count());
                // Spins come in counts of 1 or 10; 3 fails the parameter check, while 1 failed
                // only for lack of coins.
                Assert.Equal(GameServer.Apis.CodeBadParameter, (string)Free(game, user, "signin_spin", new JObject { ["a"] = "3" })["r"]);
            }
        }

        [Fact]
        public void ExchangeSpendsCoinsAndAPermanentRoleIsExchangedOnce()
        {
            using (var game = new TestGame())
            {
                var user = Guest(game, "signin-shop");
                var buy = Free(game, user, "buy_signin_goods", new JObject { ["i"] = "101" });
                Assert.Equal("0", (string)buy["r"]);
                // "a" is the coin balance after the purchase: a new guest's 50000 − 20000 = 30000.
                // The 10 diamonds bring the 20 up to 30.
                Assert.Equal("30000", (string)buy["p"]["a"]);
                Assert.Equal(30L, (long)user["diamonds"]);

                // the role Bima: given, then no longer exchangeable
                buy = Free(game, user, "buy_signin_goods", new JObject { ["i"] = "103" });
                Assert.Equal("0", (string)buy["r"]);
                // The role costs the remaining 30000, leaving the balance at 0.
                Assert.Equal("0", (string)buy["p"]["a"]);
                Assert.Equal("3", (string)buy["p"]["b"]["a"]);
                Assert.Equal("0", (string)buy["p"]["b"]["b"]);
                var goods = Free(game, user, "get_signin_goods")["p"]["a"];
                // The goods list marks item 103 with "k" = "0" once the role is owned.
                Assert.Equal("0", (string)goods.First(g => (string)g["i"] == "103")["k"]);
                // The coins are restored, so the next refusal can only come from the role being
                // owned and not from a lack of coins.
                user["coins"] = 50000L;
                Assert.Equal(GameServer.Apis.CodeGoodsNotExchangeable, (string)Free(game, user, "buy_signin_goods", new JObject { ["i"] = "103" })["r"]);

                // too few coins: refused, nothing spent or given
                Assert.Equal(GameServer.Apis.CodeNotEnoughCoins, (string)Free(game, user, "buy_signin_goods", new JObject { ["i"] = "102" })["r"]);
                Assert.Equal(50000L, (long)user["coins"]);
                Assert.Equal(30L, (long)user["diamonds"]);
            }
        }
    }
}
