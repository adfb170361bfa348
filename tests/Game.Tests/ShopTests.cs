/*
 * Drives the game client through the lobby shop, the diamonds exchange, paid purchases and the
 * bankrupt offer, and checks both the screens and the test server's world. Each test starts from
 * LobbyGame, which edits the server's player record before the client logs in as a guest. The test
 * then moves through the UI with Click, which waits for a scene path to exist before it clicks.
 * TextAt and Shown read the live scene by path, Account reads the server's record of the logged-in
 * account, and PayNotify posts the provider's paid notice straight to the server. Each test
 * compares the server's balances with the short figures the client shows.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Paths are looked up under the live scene. Later constants are built by appending to Pop,
        /// Shop and PropShop, so a moved parent window needs only one change.
        /// </summary>
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string TopBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallTopBar/Panel";
        private const string DownBar = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG";
        private const string Shop = Pop + "/Story";
        private const string ShopGoods = Shop + "/Story_Recharge/Right_View/Recharge_1/Scroll_View/Viewport/Content/Recharge_Common_Row";
        private const string PropShop = Pop + "/PropShop";
        private const string ExchangeGoods = PropShop + "/PropShop_Recharge/Right_View/Right_View/Recharge_1/Scroll_View/Viewport/Content/Recharge_Common_Row";
        private const string ExchangeConfirm = Pop + "/Common_Buy_Diamonds/Panel/Button_OK";
        private const string Tip = "Root/MainView/TipWindows/Common_Tips/Image_BG/Text";

        // A guest whose novice guide is done lands in the Lobby; the entry pop-ups that are not the shop's are off.
        private static TestGame LobbyGame(long coins = 50000, long diamonds = 20)
        {
            // The server world is edited before any RunUntil, so the client's first login already
            // reads these values.
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            player["coins"] = coins;
            player["diamonds"] = diamonds;
            // Switching off the sign-in award keeps its pop-up out of the entry chain, so closing
            // the activity center is enough to reach the hall.
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Shown(Tourist)));
            // An empty reply from Do is how a clicked path is accepted. Any other text fails the
            // assert and shows the reply.
            Assert.Equal("", game.Do("click " + Tourist));
            // from the Login scene the entry chain ends with the activity center; the hall shows when it closes
            Click(game, Pop + "/ActivityCenter/Panel/Button_Close", 20);
            // The shop button in the down bar is what marks the hall as usable. It is also the
            // first control the shop tests click.
            Assert.True(game.RunUntil(() => Shown(DownBar + "/Button_Shop")));
            return game;
        }

        private static bool Shown(string path)
        {
            // A path counts as shown only while Find returns an object, so a closed window reads
            // as not shown.
            return Player.Shell.Find(path) != null;
        }

        private static string TextAt(string path)
        {
            GameObject go = Player.Shell.Find(path);
            // Returns null when the object is missing, so RunUntil predicates can compare against
            // the expected text while the window is still loading. It assumes the object carries a
            // UI Text.
            return go == null ? null : go.GetComponent<Text>().text;
        }

        private static void Click(TestGame game, string path, double seconds = 10)
        {
            // The path goes into the failure message, so a timeout names the window that never
            // appeared. Other timeouts are set with seconds, as in LobbyGame's 20.
            Assert.True(game.RunUntil(() => Shown(path), seconds), "not shown: " + path);
            Assert.Equal("", game.Do("click " + path));
        }

        private static JObject Account(TestGame game)
        {
            // Matches the server's record to the token the client holds. The tests read and change
            // the very balances the server uses.
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // The payment provider's notice that an order is paid, as it reaches the game server (never sent by the game).
        private static string PayNotify(TestGame game, string order)
        {
            // Builds the request as {d:{a:"pay_notify",p:{o:order}}} and returns only the reply's
            // "r" code as a string.
            return (string)game.Post(new JObject { ["d"] = new JObject { ["a"] = "pay_notify", ["p"] = new JObject { ["o"] = order } } })["r"];
        }

        private static void OpenExchange(TestGame game)
        {
            Click(game, DownBar + "/Button_PropShop");
            Click(game, PropShop + "/PropShop_Recharge/Left_Button/Content/PropShop_Button1");
            // The first commodity's text is the sign that the exchange list has arrived from the
            // server and been drawn.
            Assert.True(game.RunUntil(() => TextAt(ExchangeGoods + "/Commodity_1/Text_Save2") == "50,000Chips"));
        }

        [Fact]
        public void ShopOpensFromTheLobbyAndDiamondsExchangeForCoinsShownInTheTopBars()
        {
            using (var game = LobbyGame())
            {
                // the coin shop: its pay channels and the diamonds goods of the first, then the coins goods
                Click(game, DownBar + "/Button_Shop");
                // The shop opens on its first tab, which lists diamonds goods. The Chip tab then
                // switches the same rows to coins goods.
                Assert.True(game.RunUntil(() => TextAt(ShopGoods + "/Commodity_2/Text_Save2") == "330Diamonds"));
                Click(game, Shop + "/TopBar/Tab/Button_Chip");
                Assert.True(game.RunUntil(() => TextAt(ShopGoods + "/Commodity_2/Text_Save2") == "550,000Chips"));
                Assert.Equal("75000", TextAt(ShopGoods + "/Commodity_2/Price/Text/Text_Number"));
                Click(game, Shop + "/TopBar/Button_Return");

                // the lobby's exchange: 10 diamonds for 50,000 coins
                OpenExchange(game);
                Click(game, ExchangeGoods + "/Commodity_1");
                // The confirm button shows the diamonds the exchange costs: 10 of the 20 that
                // LobbyGame gives.
                Assert.Equal("10", TextAt(Pop + "/Common_Buy_Diamonds/Panel/Button_OK/Icon/Text"));
                Click(game, ExchangeConfirm);
                Assert.True(game.RunUntil(() => TextAt(Pop + "/CommonRewardPop/Panel/ScrollView/Viewport/Content/FirstRow/RewardBigBox(Clone)/Panel/Text_Count") == "x50K"));
                // The client's own diamond count drops only once the server's reply arrives, so it
                // is polled rather than read at once.
                Assert.True(game.RunUntil(() => UserInfoManager.Instance()._selfBaseInfo._diamondsCount == 10));

                // The balances are traced from LobbyGame's defaults: 50000 coins + 50000 = 100000,
                // and 20 diamonds − 10 = 10.
                Assert.Equal(100000L, (long)Account(game)["coins"]);
                Assert.Equal(10L, (long)Account(game)["diamonds"]);
                string[] shopApis = { "channel_list", "diamonds_list", "coins_list", "diamonds_exchange_list", "use_diamonds_buy_chips" };
                // Distinct keeps each API at its first call, so this checks the order in which the
                // shop first asked for them, not only that it asked.
                Assert.Equal(shopApis, game.Server.Calls.Where(shopApis.Contains).Distinct().ToArray());

                // both balances in the lobby's top bar and in the shop's
                Click(game, Pop + "/CommonRewardPop");
                Assert.True(game.RunUntil(() => TextAt(PropShop + "/TopBar/Chips/Image_ChipsBG/Text_ChipsNUB") == "100K"));
                Assert.Equal("10", TextAt(PropShop + "/TopBar/Diamonds/Image_BG/Text_NUB"));
                // Transform.Find takes a path relative to Root, so the "Root/" prefix is cut from
                // TopBar before the lookup.
                Transform hallTopBar = GameObject.Find("Root").transform.Find(TopBar.Substring("Root/".Length));
                Assert.Equal("100K", hallTopBar.Find("InformationBar/Panel/Chips/Image_ChipsBG/Text_ChipsNUB").GetComponent<Text>().text);
                Assert.Equal("10", hallTopBar.Find("InformationBar/Panel/Diamonds/Image_BG/Text_NUB").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void ExchangeWithTooFewDiamondsIsRefusedByTheShopAndByTheServer()
        {
            using (var game = LobbyGame())
            {
                OpenExchange(game);

                // 50 diamonds asked, 20 had: the shop refuses without asking the server
                Click(game, ExchangeGoods + "/Commodity_2");
                // Commodity_2 asks for 50 diamonds against the 20 the client knows of, so the tip
                // comes from the client. The check below shows that no confirm window opened.
                Assert.True(game.RunUntil(() => TextAt(Tip) == "Not enough diamonds."));
                Assert.False(Shown(Pop + "/Common_Buy_Diamonds"));

                // the diamonds were spent elsewhere: the server refuses (911), nothing is spent or given
                Account(game)["diamonds"] = 5;
                Click(game, ExchangeGoods + "/Commodity_1");
                Click(game, ExchangeConfirm);
                Assert.True(game.RunUntil(() => TextAt(Tip) == "The exchange failed."));
                // Only calls beginning "use_" are kept. Exactly one means the earlier refused
                // Commodity_2 click never reached the server.
                Assert.Equal(new[] { "use_diamonds_buy_chips" }, game.Server.Calls.Where(c => c.StartsWith("use_")).ToArray());
                Assert.Equal(5L, (long)Account(game)["diamonds"]);
                Assert.Equal(50000L, (long)Account(game)["coins"]);
                Assert.False(Shown(Pop + "/CommonRewardPop"));
            }
        }

        [Fact]
        public void PurchaseStaysUnpaidUntilTheProvidersNoticeWhichDeliversOnce()
        {
            using (var game = LobbyGame())
            {
                Click(game, DownBar + "/Button_Shop");
                Click(game, Shop + "/TopBar/Tab/Button_Chip");
                Assert.True(game.RunUntil(() => TextAt(ShopGoods + "/Commodity_2/Text_Save2") == "550,000Chips"));
                // This is the same 550,000-chip goods priced at 75000 in the first test.
                Click(game, ShopGoods + "/Commodity_2");

                // the SMS pay order is made and handed to the pay SDK: unpaid, nothing is delivered
                Assert.True(game.RunUntil(() => ((JArray)game.Server.World["orders"]).Count == 1));
                JToken order = game.Server.World["orders"][0];
                // The order records the pay API and the goods id of the clicked row.
                Assert.Equal("coda_sms_pay", (string)order["api"]);
                Assert.Equal("c2", (string)order["goods"]);
                Assert.False((bool)order["paid"]);
                // The predicate never holds, so this only lets the game run for one second. Any
                // early delivery would have had time to show in the balances below.
                game.RunUntil(() => false, 1);
                Assert.Equal(50000L, (long)Account(game)["coins"]);
                // 50000 coins shows as "50K", and the figure must not change before the notice.
                Assert.Equal("50K", TextAt(Shop + "/TopBar/Chips/Image_ChipsBG/Text_ChipsNUB"));

                // paid: delivered to the account and shown over the shop; a repeated notice delivers nothing
                Assert.Equal("0", PayNotify(game, (string)order["id"]));
                // The success pop-up shows the amount delivered. After it closes, the top bar
                // shows 50000 + 550000 = 600000 as "600K".
                Assert.True(game.RunUntil(() => TextAt(Pop + "/Pop_RechargeSuccess/Image_Banner/Recharge_Information/Text_Number") == "550K"));
                Click(game, Pop + "/Pop_RechargeSuccess/ClickMask");
                Assert.True(game.RunUntil(() => TextAt(Shop + "/TopBar/Chips/Image_ChipsBG/Text_ChipsNUB") == "600K"));
                // A second notice for a paid order and a notice for an unknown order each get
                // their own non-zero code, and the balance stays at 600000.
                Assert.Equal("1502", PayNotify(game, (string)order["id"]));
                Assert.Equal("3", PayNotify(game, "no-such-order"));
                Assert.Equal(600000L, (long)Account(game)["coins"]);
            }
        }

        [Fact]
        public void BankruptPlayerIsOfferedThePackWhoseOrderEndsTheOffer()
        {
            // 1500 coins is low enough for the top bar to show the bankrupt button.
            using (var game = LobbyGame(coins: 1500))
            {
                // at entry the order check (no store purchases kept) asks for the offer
                string bankrupt = TopBar + "/Icon/Bankrupt/Button_Bankrupt";
                Click(game, bankrupt);
                string offer = Pop + "/BankruptDiscount/Panel/NormalView/Button_Discount1";
                Assert.True(game.RunUntil(() => TextAt(offer + "/Text_Title") == "Comeback Pack"));
                Assert.Equal("150,000", TextAt(offer + "/Text_Save2"));
                Assert.Equal("15000 Rp", TextAt(offer + "/Image_Price_BG/Text_Price"));

                // Clicking the pack makes an order flagged as bankrupt, and paying it goes through
                // the same notice as any purchase.
                Click(game, offer);
                Assert.True(game.RunUntil(() => ((JArray)game.Server.World["orders"]).Count == 1));
                JToken order = game.Server.World["orders"][0];
                Assert.True((bool)order["bankrupt"]);
                Assert.Equal("0", PayNotify(game, (string)order["id"]));

                // delivered: the offer closes and goes, the coins are above the line (no offer: 811)
                Assert.True(game.RunUntil(() => !Shown(Pop + "/BankruptDiscount") && !Shown(bankrupt)));
                Assert.Equal(151500L, (long)Account(game)["coins"]);
                // 1500 + 150000 = 151500, which the top bar shows as "151.5K".
                Assert.True(game.RunUntil(() => TextAt(TopBar + "/InformationBar/Panel/Chips/Image_ChipsBG/Text_ChipsNUB") == "151.5K"));
            }
        }
    }
}
