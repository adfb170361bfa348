/*
 * Tests the game records screen: one test plays a round at a table against the test server's bots,
 * then checks the records list, the skill detail and the share picture; the other feeds hand-built
 * records and checks how they are formatted. ToTable sets the world's player and table settings
 * before the tourist login so the login ends at room r1's table. Record builds one record in the
 * shape the server keeps. Assertions read text lines from the shell's "tree" dump, and for the
 * share also the report stored on the account and the file written.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class RecordTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Menu = "Root/MainView/UIRoot/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel";
        private const string Compare = "Root/MainView/UIRoot/SelfHandcardPanel/OperationPanel/Pfb_SelfHandcardBtns(Clone)/Button_Compare";
        private const string Records = "Root/MainView/UIRoot/CommonPopWindowPanel/Game_Record";
        private const string Items = Records + "/Panel/Scroll View/m_Content";
        private const string Share = "Root/MainView/UIRoot/CommonPopWindowPanel/Share/Image_Map";

        // The player at room r1's table (a fixed shuffle, quick opponents) with the records given; returns his account.
        private static JObject ToTable(TestGame game, double startSeconds, JArray records)
        {
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["room"] = "r1";
            player["records"] = records;
            // startSeconds delays the round's start, botSeconds paces the opponents and seed fixes
            // the shuffle.
            game.Server.World["table"]["startSeconds"] = startSeconds;
            game.Server.World["table"]["botSeconds"] = 0.3;
            game.Server.World["table"]["seed"] = 7;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
            // The record button belongs to the table's menu, so its appearance means the player is
            // seated.
            Assert.True(game.RunUntil(() => Shell.Find(Menu + "/Button_Record") != null, 20));
            return game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
        }

        // A round played at the table is in the records with its players and result; its skill detail, and its share picture
        // saved to the album with the report sent.
        [Fact]
        public void RoundPlayedIsInTheRecordsWithItsDetailAndIsShared()
        {
            using (var game = new TestGame())
            {
                JObject account = ToTable(game, 1, new JArray());
                Assert.True(game.RunUntil(() => Shell.Find(Compare) != null, 30));
                Assert.Equal("", game.Do("click " + Compare));
                // The server's table for the account; LastResult, keyed by player id, gives what
                // the human won, negative on a loss.
                AkTable table = game.Server.Apis.TableOf((string)account["id"]);
                Assert.True(game.RunUntil(() => table.Status == AkTable.StatusOver, 5));
                long won = table.LastResult[table.Human.Id];
                // Formatted as the client formats it, so the expected text follows the same sign
                // and shortening.
                string chips = GameRecordUtil.GetChipString(won);

                Assert.Equal("", game.Do("click " + Menu + "/Button_Record"));
                // The item's prefab depends on the sign; a result of 0 is expected as a lose item.
                string item = Items + (won > 0 ? "/Item_Record_Win(Clone)" : "/Item_Record_Lose(Clone)");
                Assert.True(game.RunUntil(() => Shell.Find(item) != null, 5));
                string tree = game.Do("tree " + Items);
                Assert.Contains(item + "/Record_Title/Text_Number \"" + chips + "\"", tree);
                Assert.Contains(item + "/Record_Content/Text_GoldInfo/Text_Number \"100\"", tree);
                Assert.Contains(item + "/Details/Mine_Details/Text_Number2 \"" + chips + "\"", tree);
                Assert.Contains(item + "/Details/Item_PlayerDetails(Clone)/Text_Name \"Wulan\"", tree);
                Assert.Contains(item + "/Details/Item_PlayerDetails(Clone)/Text_Name \"Agus\"", tree);

                // the skill detail: the round's steps for the player, the settlement of the compare
                Assert.Equal("", game.Do("click " + item + "/Details"));
                string skill = game.Do("tree " + Records + "/Panel/Record_Skill_Details/Image_BG");
                Assert.Contains("/Image_BG/All/Text/Text_Number \"" + chips + "\"", skill);
                Assert.Contains("/Item_Record_SkillInfo(Clone)/Obj_Name/Text_Desc \"" + (won > 0 ? "Compare win: " : "Lost: ") + chips + "\"", skill);

                // the share picture of the round; saved to the album, the report goes to the server
                Assert.Equal("", game.Do("click " + item + "/Record_Title/Button_Share"));
                string card = Share + (won > 0 ? "/Settlement_Win" : "/Settlement_Lose") + "/Settlement";
                Assert.True(game.RunUntil(() => Shell.Find(card + "/Mine") != null, 5));
                Assert.Contains(card + "/Item_Other1/Text_Name \"Wulan\"", game.Do("tree " + card));
                // the device's album, here in the test's data folder
                string album = game.DataPath + "/Screenshots/";
                // The view's private _path is set by reflection so the save writes into the test's
                // folder; it must be set before Button_Save is clicked.
                typeof(GameRecordShareView).GetField("_path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(Shell.Find(Share).GetComponentInParent<GameRecordShareView>(), album);
                Assert.Equal("", game.Do("click " + Share + "/Button_Save"));
                Assert.True(game.RunUntil(() => account["recordShares"] != null, 5));
                // multiple is |won| / 100 with integer division: a loss of 300 gives "3".
                Assert.Equal(new JObject { ["type"] = "0", ["blind"] = "100", ["multiple"] = (Math.Abs(won) / 100).ToString() }, account["recordShares"][0]);
                // Exactly one share picture is written for the one save.
                Assert.Single(new DirectoryInfo(album).GetFiles("ShareShot*.png"));
                Assert.Contains("\"The picture is saved to your album.\"", game.Do("tree Root/MainView/UponUIRoot/TipWindows"));
            }
        }

        /// <summary>
        /// The player's own entry carries the chips and the other player the opposite amount; a
        /// negative secondsAgo gives a time to come.
        /// </summary>
        private static JObject Record(int winType, long chips, long secondsAgo, string other)
        {
            return new JObject
            {
                ["winType"] = winType, ["winChips"] = chips, ["blind"] = 500, ["role"] = "1001", ["level"] = 1, ["star"] = 0, ["experience"] = 0,
                ["time"] = DateTimeOffset.Now.ToUnixTimeSeconds() - secondsAgo,
                ["players"] = new JArray(new JObject { ["name"] = "", ["chips"] = chips, ["self"] = true, ["multiple"] = 1 },
                    new JObject { ["name"] = other, ["chips"] = -chips, ["self"] = false, ["multiple"] = 1 }),
                ["steps"] = new JArray(),
            };
        }

        // No records: the empty state. Then each record's chips signed and shortened, its time in the largest whole unit
        // (a time to come as 0 seconds), the others in the win or the lose colour, the player under his own name.
        [Fact]
        public void RecordsShowTheEmptyStateOrChipsTimesAndColoursAsFormatted()
        {
            using (var game = new TestGame())
            {
                JObject account = ToTable(game, 60, new JArray());
                Assert.Equal("", game.Do("click " + Menu + "/Button_Record"));
                // With no records the scroll view is gone and Text_NoData shows instead.
                Assert.True(game.RunUntil(() => Shell.Find(Records + "/Panel/Scroll View") == null, 5));
                Assert.NotNull(Shell.Find(Records + "/Panel/Text_NoData"));
                Assert.Equal("", game.Do("click " + Records + "/Click_RaycastTarget"));
                // The window is waited away so the next click opens it again and loads the new
                // records.
                Assert.True(game.RunUntil(() => Shell.Find(Records) == null, 5));

                // 90,000 s reaches a day (86,400), 7,200 s is 2 hours, 150 s is 2 whole minutes,
                // and −30 s lies ahead and shows as 0 seconds.
                account["records"] = new JArray(Record(1, 1500, 90000, "Wulan"), Record(0, -250000, 7200, "Agus"),
                    Record(10, 0, 150, "Sinta"), Record(0, -40, -30, "Joko"));
                Assert.Equal("", game.Do("click " + Menu + "/Button_Record"));
                // Waits for all four items before the dump is read.
                Assert.True(game.RunUntil(() => Shell.Find(Items)?.transform.childCount == 4, 5));
                string[] tree = game.Do("tree " + Items).Split('\n');
                // Keeps the dump lines ending in that path with a quoted value and returns them
                // from the first quote, so expected values carry their quotes and follow the
                // items' order.
                string[] Texts(string end) => tree.Where(l => l.Contains(end + " \"")).Select(l => l.Substring(l.IndexOf('"'))).ToArray();
                // 1,500 shortens to +1.5K and −250,000 to −250K; 0 has no sign, and −40 is below a
                // thousand and stays whole.
                Assert.Equal(new[] { "\"+1.5K\"", "\"-250K\"", "\"0\"", "\"-40\"" }, Texts("/Record_Title/Text_Number"));
                Assert.Equal(new[] { "\"1 day  ago\"", "\"2 hour  ago\"", "\"2 min  ago\"", "\"0 sec  ago\"" }, Texts("/Record_Content/Text_Time"));
                // The other player's chips have the opposite sign of the player's own.
                Assert.Equal(new[] { "\"-1.5K\"", "\"+250K\"", "\"0\"", "\"+40\"" }, Texts("/Item_PlayerDetails(Clone)/Text_Number2"));
                string self = "\"" + FormatUtil.AbbrName(UserInfoManager.Instance()._selfBaseInfo._name, 10) + "\"";
                Assert.Equal(new[] { self, self, self, self }, Texts("/Mine_Details/Text_Name"));

                Transform items = Shell.Find(Items).transform;
                // Cast to Color32 so the colours compare exactly with the util's constants.
                Color32[] colours = Enumerable.Range(0, 4).Select(i => (Color32)items.GetChild(i).Find("Details/Item_PlayerDetails(Clone)/Text_Name").GetComponent<Text>().color).ToArray();
                // Records with winType 1 and 10 show the win colour, those with winType 0 the lose
                // colour.
                Assert.Equal(new[] { GameRecordUtil.WinColor, GameRecordUtil.LoseColor, GameRecordUtil.WinColor, GameRecordUtil.LoseColor }, colours);
            }
        }
    }
}
