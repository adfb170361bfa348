using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Views;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    /// <summary>
    /// Room list and play now tests, from the lobby through to the table, with server APIs called
    /// as the client calls them.
    /// </summary>
    public class RoomListTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string Centre = "Root/MainView/RootHallCanvas/HallUI_Panel/HallCentre/Panel";
        private const string List = Pop + "/Room_List_Panel/List";
        private const string Items = List + "/Room_View/Viewport/Content";
        private const string Tip = "Root/MainView/TipWindows/Common_Tips/Image_BG/Text";
        private const string Seat = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/Player_0";
        private const string SelfSeat = Seat + "/Panel/RootProperty/Property/Big/Text_Name";

        // A guest whose novice guide is done, with these coins and the small blind of the last room he played, in the Lobby once
        // the entry chain's activity center is closed; a table he sits at starts its game after tableStart seconds.
        private static TestGame LobbyGame(long coins, int tableStart = 3, long lastBlind = 0)
        {
            var game = new TestGame();
            game.Server.World["table"]["startSeconds"] = tableStart;
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            player["coins"] = coins;
            player["lastBlind"] = lastBlind;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null));
            game.Do("click " + Tourist);
            Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close") == "", 20));
            // The room list must also be closed, so each test starts from the bare lobby.
            Assert.True(game.RunUntil(() => Shell.Find(Centre + "/Button_PlayNow") != null && !ListShown()));
            return game;
        }

        private static bool ListShown()
        {
            GameObject list = Shell.Find(Pop + "/Room_List_Panel");
            return list != null && list.GetComponent<RoomListView>().IsAlreadyShow();
        }

        // The room items the list shows now, each as "blind players carry": items scrolled out keep their place off the view.
        private static string[] ShownRooms()
        {
            Transform content = Shell.Find(Items).transform;
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .Where(item => item.gameObject.activeInHierarchy && item.localPosition.x > -9000)
                .Select(item => item.Find("MaskPanel/Panel/information"))
                .Select(info => Text(info, "Text_Chip_Number") + " " + Text(info, "Text_Population") + " " + Text(info, "Room_Text_Assets"))
                .OrderBy(room => room, System.StringComparer.Ordinal).ToArray();
        }

        private static string Text(Transform info, string child)
        {
            return info.Find(child).GetComponent<Text>().text;
        }

        // A click on the room item of this blind, as the player's click on it.
        private static void ClickRoom(string blind)
        {
            Transform content = Shell.Find(Items).transform;
            Transform item = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .First(t => t.localPosition.x > -9000 && Text(t.Find("MaskPanel/Panel/information"), "Text_Chip_Number") == blind);
            // The clickable part of an item is MaskPanel/Panel, not its root.
            Assert.True(UserInput.Click(item.Find("MaskPanel/Panel").gameObject));
        }

        // The AK table's scene shows his seat, and the server has seated him at a table (his first refresh there).
        private static bool AtTable(TestGame game, JObject account)
        {
            // Both checks are needed: the seat can show before the server has seated him.
            return Shell.Find(Seat) != null && game.Server.Apis.TableOf((string)account["id"]) != null;
        }

        private static JObject Account(TestGame game)
        {
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // An API as the client's package asks it (match.direct, or game.direct with the room as route).
        private static JObject Api(TestGame game, string api, string blind = null, string module = "match.direct", string route = "ak.game.match")
        {
            // With no blind the API is sent without a parameter.
            return game.Call(AccountManager.Instance().GetUserToken(), module, route, api,
                blind == null ? null : new AKApplyBlindMatch { _roomSmallBlind = long.Parse(blind) });
        }

        [Fact]
        public void RoomListFromTheLobbyShowsTheRoomsAndTakesThePlayerToTheTableOfOneHeCanAfford()
        {
            using (var game = LobbyGame(50000))
            {
                Assert.Equal("", game.Do("click " + Centre + "/Button_Lobby"));
                Assert.True(game.RunUntil(() => ListShown() && ShownRooms().Contains("1K 64 20K-400K")));
                // it opens on the tab of the room for his chips (1K: 40K..100K), the rooms of world.json from there on
                Assert.Equal(new[] { "10K 17 200K-4M", "1K 64 20K-400K", "20K 9 400K-8M", "2K 41 40K-800K", "50K 3 1M-20M", "5K 30 100K-2M" }, ShownRooms());
                // The trailing newline anchors the match to the end of the highlight's path.
                Assert.Contains(List + "/Tab/Buttons/Button_2/Image_Highlight\n", game.Do("tree " + List + "/Tab"));

                game.Do("click " + List + "/Tab/Buttons/Button_1");
                Assert.Equal(new[] { "100 128 2K-40K", "1K 64 20K-400K", "200 96 4K-80K", "2K 41 40K-800K", "500 85 10K-200K", "5K 30 100K-2M" }, ShownRooms());
                Assert.Contains(List + "/Tab/Buttons/Button_1/Image_Highlight\n", game.Do("tree " + List + "/Tab"));

                // 50K is within the 200 room's 4K-80K carry range.
                ClickRoom("200");
                Assert.True(game.RunUntil(() => Shell.Find(SelfSeat) != null, 15));
                JObject account = Account(game);
                Assert.Contains(SelfSeat + " \"" + account["name"] + "\"", game.Do("tree " + SelfSeat));
                Assert.Equal("r4", (string)account["room"]);
                // Distinct keeps first-call order: the list fetch, then the match, then the
                // table's refresh.
                Assert.Equal(new[] { "ak_apply_room_list", "ak_apply_blind_match", "ak_apply_refresh" },
                    game.Server.Calls.Where(c => c.StartsWith("ak_apply_r") || c == "ak_apply_blind_match").Distinct().ToArray());
            }
        }

        [Fact]
        public void PlayNowTakesTheRoomForThePlayersChipsAndNextTimeOffersTheLastRoomPlayed()
        {
            using (var game = LobbyGame(150000, tableStart: 30))
            {
                // the lobby offers the room for his chips (2K: 100K..200K) and play now takes him there
                Assert.True(game.RunUntil(() => game.Do("tree " + Centre + "/Button_PlayNow").Contains("Text \"Recommended / Bet 2K / 40K-800K\"")));
                game.Do("click " + Centre + "/Button_PlayNow");
                JObject account = Account(game);
                Assert.True(game.RunUntil(() => AtTable(game, account), 15));
                Assert.Equal("r6", (string)account["room"]);

                // the server's play now: back to the room he is in, else the room for his chips, none under the first room's
                Assert.Equal("1", (string)Api(game, "ak_apply_play_now")["p"]["f"]);
                Assert.Equal("0", (string)Api(game, "ak_apply_leave", module: "game.direct", route: "r6")["r"]);
                // He leaves first, so play now goes by his chips and not by the room he is in.
                account["coins"] = 5000000;
                Assert.Equal("r9", (string)Api(game, "ak_apply_play_now")["p"]["a"]);
                // The room is cleared so the next play now goes by chips again.
                account["room"] = "";
                account["coins"] = 1500;
                // 1500 is under the first room's carry minimum of 2K.
                Assert.Equal(global::GameServer.Apis.CodeChipsNotEnough, (string)Api(game, "ak_apply_play_now")["r"]);
                account["coins"] = 15000;
                // 15K lands on r4, the 200 room.
                Assert.Equal("r4", (string)Api(game, "ak_apply_play_now")["p"]["a"]);
                account["room"] = "";

                // next start the lobby offers the last blind he played (200), his chips (50K) carried into it, over the one for his chips
                account["coins"] = 50000;
                Assert.Equal("200", (string)Api(game, "ak_apply_last_blind")["p"]["a"]);
                // A restart of the client: engine loop, process state, stored prefs and scenes.
                // The server world and its account carry over.
                EngineLoop.Reset();
                TestGame.NewProcess();
                PlayerPrefs.Reload();
                Player.Scenes.Start();
                Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close") == "", 20));
                // By chips alone 50K would be offered the 1K room; the last blind, 200, is offered
                // instead, since 50K is within its 4K-80K range.
                Assert.True(game.RunUntil(() => game.Do("tree " + Centre + "/Button_PlayNow").Contains("Text \"Recommended / Bet 200 / 4K-80K\"")));
                game.Do("click " + Centre + "/Button_PlayNow");
                Assert.True(game.RunUntil(() => AtTable(game, account), 15));
                Assert.Equal("r4", (string)account["room"]);
            }
        }

        [Fact]
        public void PlayNowAsksForAnyRoomWhenThePlayersChipsAreUnderTheLastRoomPlayed()
        {
            // his last room (200) carries from 4K, he has 1.5K: the lobby does not offer it and play now asks the server for any room
            using (var game = LobbyGame(1500, lastBlind: 200))
            {
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("ak_apply_last_blind")));
                // One more second, so a Recommended text sent with the last blind has time to
                // show.
                game.Do("wait 1");
                Assert.DoesNotContain("Recommended", game.Do("tree " + Centre + "/Button_PlayNow"));
                game.Do("click " + Centre + "/Button_PlayNow");
                // Waits for either call, so the negative check below is not made before the click
                // is handled.
                Assert.True(game.RunUntil(() => game.Server.Calls.Any(c => c == "ak_apply_play_now" || c == "ak_apply_blind_match")));
                Assert.DoesNotContain("ak_apply_blind_match", game.Server.Calls);
                Assert.Contains("ak_apply_play_now", game.Server.Calls);
            }
        }

        [Fact]
        public void ARoomAboveThePlayersChipsIsRefusedWithTheLessChipTip()
        {
            using (var game = LobbyGame(50000))
            {
                // the list shows it locked and does not ask the server
                game.Do("click " + Centre + "/Button_Lobby");
                Assert.True(game.RunUntil(() => ListShown() && ShownRooms().Length > 0));
                // At 50K the 5K room, carried from 100K, shows locked.
                Assert.Contains("Image_Lock/Text \"Need more chips\"", game.Do("tree " + Items));
                ClickRoom("5K");
                Assert.True(game.RunUntil(() => game.Do("tree " + Tip).Contains("\"You need more chips to play in this room.\"")));
                Assert.DoesNotContain("ak_apply_blind_match", game.Server.Calls);
                Assert.Equal(global::GameServer.Apis.CodeChipsNotEnough, (string)Api(game, "ak_apply_blind_match", "5000")["r"]);

                // chips lost since the list came: the server refuses the room under its carry minimum, the same tip shows, he stays
                Account(game)["coins"] = 1000;
                // The earlier tip must be gone, so the check below sees a new one.
                Assert.True(game.RunUntil(() => Shell.Find(Tip) == null, 5));
                ClickRoom("1K");
                Assert.True(game.RunUntil(() => game.Do("tree " + Tip).Contains("\"You need more chips to play in this room.\"")));
                Assert.Contains("ak_apply_blind_match", game.Server.Calls);
                Assert.Equal("", (string)Account(game)["room"]);
                Assert.True(ListShown());
            }
        }
    }
}
