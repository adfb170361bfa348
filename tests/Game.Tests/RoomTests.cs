using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Newtonsoft.Json.Linq;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Views;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class RoomTests
    {
        /// <summary>
        /// The login button's path; ToTable waits for it before clicking.
        /// </summary>
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Menu = "Root/MainView/UIRoot/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel";
        private const string Chat = "Root/MainView/UIRoot/CommonPopWindowPanel/Communication/ChatPopup";
        private const string Draw = "Root/MainView/UIRoot/SelfHandcardPanel/OperationPanel/Pfb_SelfHandcardBtns(Clone)/Button_Draw";
        private const string MenuList = "Root/MainView/UIRoot/CommonPopWindowPanel/PfbMenuList/MenuList";
        private const string Seats = "Root/MainView/UIRoot/PlayerInfoPanel/Panel";

        // The player is in room r1: the login takes him to its table (a fixed shuffle, quick opponents).
        private static void ToTable(TestGame game, double startSeconds = 30, bool waitSeats = true)
        {
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["room"] = "r1";
            game.Server.World["table"]["startSeconds"] = startSeconds;
            game.Server.World["table"]["botSeconds"] = 0.3;
            game.Server.World["table"]["seed"] = 7;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
            // The seat wait is skipped when no opponent will sit down, since Player_1 would then
            // never appear and the wait would time out.
            Assert.True(game.RunUntil(() => Shell.Find(Menu + "/Button_Chat") != null && (!waitSeats || Shell.Find(Seats + "/Player_1") != null), 20));
        }

        // At the table during a game: the chat button, the quick chat tab, a quick chat; the line over the player's seat and in the
        // chat list, the opponent's answer over his seat. Then an emoji, answered the same way.
        [Fact]
        public void QuickChatAndEmojiShowInTheChatListAndOverTheSeats()
        {
            using (var game = new TestGame())
            {
                // A start of 1 second lets the game begin almost at once; the Draw button exists
                // only while a game runs.
                ToTable(game, 1);
                Assert.True(game.RunUntil(() => Shell.Find(Draw) != null, 30));
                Assert.Equal("", game.Do("click " + Menu + "/Button_Chat"));
                Assert.Equal("", game.Do("click " + Chat + "/LeftBtns/Information"));
                string item = Chat + "/Right_View/Viewport/Content/Communication_Quicklanguage";
                Assert.True(game.RunUntil(() => Shell.Find(item) != null, 5));
                Assert.StartsWith(item + "/Text_Content \"Hello everyone!\"", game.Do("tree " + item + "/Text_Content"));
                Assert.Equal("", game.Do("click " + item));

                // the line goes over the player's seat and, as the server hands it round, into the chat list; the opponent answers
                Assert.True(game.RunUntil(() => UserInfoManager.Instance()._roomChatList.Count == 2, 5));
                RoomChatData mine = UserInfoManager.Instance()._roomChatList[0];
                RoomChatData answer = UserInfoManager.Instance()._roomChatList[1];
                // The own line comes first and carries its quick chat id; the answer is identified
                // by the opponent's user id.
                Assert.Equal(new[] { "Hello everyone!", "0", "Good luck!", "300001" }, new[] { mine._chatContent, mine._quickChatID, answer._chatContent, answer._userID });
                Assert.Equal(UserInfoManager.Instance()._selfBaseInfo._name, mine._userName);
                string seats = game.Do("tree " + Seats);
                // Player_0 is the player's own seat, and its line sits in the left-hand frame.
                Assert.Contains(Seats + "/Player_0/Panel/Chat/Chat_Frame_L(Clone)/Panel/Text \"Hello everyone!\"", seats);
                // Which seat the opponent holds, and so the frame's side, is not fixed, so a
                // pattern is used.
                Assert.Matches("Player_[1-4]/Panel/Chat/Chat_Frame_[LR]\\(Clone\\)/Panel/Text \"Good luck!\"", seats);
                Assert.Contains("apply_room_chat", game.Server.Calls);

                // an emoji from the emoji tab goes over the player's seat, the opponent's answer over his (the blank art's animation has no
                // length: each hides again at once)
                Assert.Equal("", game.Do("click " + Menu + "/Button_Chat"));
                Assert.Equal("", game.Do("click " + Chat + "/LeftBtns/Expression"));
                Assert.Equal("", game.Do("click " + Chat + "/Right_View/Viewport/Content/Communication_ExpressionList/Expression3"));
                // Expression3 shows as Emoji_3 over the own seat. An exact "Emoji_2" over seats 1
                // to 4 also proves that only one answer emoji was put there.
                Assert.True(game.RunUntil(() => Emojis("Player_0") == "Emoji_3" && Emojis("Player_[1-4]") == "Emoji_2", 5));
                Assert.Contains("apply_expression", game.Server.Calls);
            }
        }

        // The emojis put over the seats the pattern names (shown or hidden again).
        private static string Emojis(string seat)
        {
            // Returns the starting animations of all Emoji graphics under the matching seats,
            // joined by commas, including inactive ones, so an emoji already hidden again still
            // counts.
            UnityEngine.Transform seats = Shell.Find(Seats).transform;
            var emojis = seats.GetComponentsInChildren<Spine.Unity.SkeletonGraphic>(true).Where(e =>
            {
                UnityEngine.Transform t = e.transform;
                while (t.parent != seats) t = t.parent;
                // The pattern is anchored so it must name the whole seat name, not a part of it.
                return e.name == "Emoji" && Regex.IsMatch(t.name, "^" + seat + "$");
            });
            return string.Join(",", emojis.Select(e => e.startingAnimation));
        }

        private static void PushChat(TestGame game, string userId, string text)
        {
            string me = UserInfoManager.Instance()._selfBaseInfo._userID;
            // Pushed to the player's own id as though the server were handing round a line from
            // userId in room r1, the room ToTable puts him in.
            game.Server.Push(me, "player_room_chat", new JObject { ["r"] = "r1", ["u"] = userId, ["c"] = text, ["d"] = "0", ["a"] = "-1" }.ToString());
        }

        // An empty line is left out of the chat list, a typed one shows; with the room's interaction switched off (menu) so are the others' lines.
        [Fact]
        public void EmptyLinesAndLinesWithInteractionOffAreLeftOut()
        {
            using (var game = new TestGame())
            {
                ToTable(game);
                // The sender's seat must be known before his lines arrive, so each line has a seat
                // to go over.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<AKGameDesk>().GetOtherUserGameSeat("300001") != null, 5));
                PushChat(game, "300001", "");
                PushChat(game, "300001", "Hi there, who is ready to play?");
                // The pushes arrive in order, so once the typed line is in, the empty one has
                // already been handled; a single entry proves it was dropped.
                Assert.True(game.RunUntil(() => UserInfoManager.Instance()._roomChatList.Count > 0, 5));
                Assert.Equal(new[] { "Hi there, who is ready to play?" }, UserInfoManager.Instance()._roomChatList.Select(c => c._chatContent));
                // a typed line goes over the seat of its sender (before the game too) in lines of 24 letters
                Assert.Matches("Player_[1-4]/Panel/Chat/Chat_Frame_[LR]\\(Clone\\)/Panel/Text \"Hi there, who is ready t\\\\no play\\?\"", game.Do("tree " + Seats));

                Assert.Equal("", game.Do("click " + Menu + "/Button_Menu"));
                Assert.Equal("", game.Do("click " + MenuList + "/Button_Chat"));
                // The menu's chat button switched the room's interaction off.
                Assert.False(RoomInteractiveStatusData.isRoomInteractiveStatus);
                PushChat(game, "300001", "Anyone?");
                // The condition is never true; this only runs the game for a second so the push
                // can arrive.
                game.RunUntil(() => false, 1);
                // Still only the earlier line, so the line pushed with interaction off was left
                // out.
                Assert.Single(UserInfoManager.Instance()._roomChatList);
            }
        }

        // During a game the menu's change of room is only explained (the player plays on).
        [Fact]
        public void MenuDoesNotChangeRoomDuringAGame()
        {
            using (var game = new TestGame())
            {
                // Starts the game after 1 second; the change of room is only refused while a game
                // runs.
                ToTable(game, 1);
                Assert.True(game.RunUntil(() => Shell.Find(Draw) != null, 30));
                Assert.Equal("", game.Do("click " + Menu + "/Button_Menu"));
                Assert.Equal("", game.Do("click " + MenuList + "/Button_ChangeRoom"));
                string pop = "Root/MainView/UponUIRoot/TipWindows/Common_Pop/Panel";
                Assert.True(game.RunUntil(() => Shell.Find(pop) != null, 5));
                Assert.Contains(pop + "/Text_Interface/Tip_Text \"You cannot change tables during a game.\"", game.Do("tree " + pop));
                Assert.Equal("", game.Do("click " + pop + "/Buttons/Button_OK"));
                // Half a second after OK, long enough for any request the refusal might still
                // send.
                game.RunUntil(() => false, 0.5);
                Assert.DoesNotContain("ak_apply_change_room", game.Server.Calls);
                Assert.DoesNotContain("ak_apply_leave", game.Server.Calls);
            }
        }

        // Before the game starts the menu's leave takes the player out of the room to the lobby's room list.
        [Fact]
        public void MenuLeavesToTheLobbyBeforeTheGame()
        {
            using (var game = new TestGame())
            {
                // The default 30-second start keeps the game from beginning before the leave.
                ToTable(game);
                Assert.Equal("", game.Do("click " + Menu + "/Button_Menu"));
                Assert.Equal("", game.Do("click " + MenuList + "/Button_Tolobby"));
                Assert.True(game.RunUntil(() => Shell.Find("Root/MainView/PopWindows/Room_List_Panel") != null, 15));
                Assert.Contains("ak_apply_leave", game.Server.Calls);
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                // Leaving clears the account's room on the server.
                Assert.Equal("", (string)account["room"]);
            }
        }

        // The menu's other entries at the table: the login award's countdown (none left to wait) lights the task book; the shop
        // lists its coins, the chest view its chests; the menu list's sound switch, help and feedback (its question types).
        [Fact]
        public void MenuEntriesOpenTheirViewsAtTheTable()
        {
            using (var game = new TestGame())
            {
                ToTable(game);
                const string pop = "Root/MainView/UIRoot/CommonPopWindowPanel";
                // In the default world no countdown is left, so the flag is set soon after the
                // player sits down.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<AKCommonMenu>().bCanGetloginReward, 5));
                Assert.True(Shell.Find(Menu + "/Button_Task").GetComponent<UnityEngine.Animation>()["Task_Highlight"].enabled);

                Assert.Equal("", game.Do("click " + Menu + "/Button_Mall"));
                // The price is shown with thousands separators.
                Assert.True(game.RunUntil(() => game.Do("tree " + pop + "/PfbStoreUI").Contains("/RoomShopItem/Text_Price \"550,000\""), 5));
                Assert.Equal("", game.Do("click " + pop + "/PfbStoreUI/Click_RaycastTarget"));
                Assert.True(game.RunUntil(() => Shell.Find(pop + "/PfbStoreUI") == null, 5));
                Assert.Equal("", game.Do("click " + Menu + "/Button_TreasureBox"));
                string chest = pop + "/Popup_SurpriseTreasureChest/Panel/Chests/Chest_1/LockStatus/Time_Label";
                // The label's text includes its trailing space.
                Assert.True(game.RunUntil(() => game.Do("tree " + chest).StartsWith(chest + " \"8 hour \""), 5));
                Assert.Equal("", game.Do("click " + pop + "/Popup_SurpriseTreasureChest/Panel/Button_Close"));

                Assert.Equal("", game.Do("click " + Menu + "/Button_Menu"));
                Assert.Equal("", game.Do("click " + MenuList + "/Button_Volume"));
                // The sound switch turns the background sound off.
                Assert.False(SoundManager.Instance()._backgroundSoundOpen);
                Assert.Equal("", game.Do("click " + MenuList + "/Button_Help"));
                Assert.NotNull(Shell.Find(pop + "/HelpPopUp/Panel"));
                Assert.Equal("", game.Do("click " + pop + "/HelpPopUp/Panel/Image_BG/Button_Close"));
                Assert.Equal("", game.Do("click " + MenuList + "/Button_FeedBack"));
                string type = pop + "/Feedback/Panel/LowerArea/QuestionType/Button_Type1/Text";
                Assert.True(game.RunUntil(() => game.Do("tree " + type).StartsWith(type + " \"Payment\""), 5));
            }
        }

        // The next login award due a few seconds after the player sits down: the task book lights only as the menu's countdown ends.
        [Fact]
        public void TaskBookLightsWhenTheLoginAwardCountdownEnds()
        {
            using (var game = new TestGame())
            {
                JToken player = game.Server.World["player"];
                player["loginRewardDay"] = System.DateTime.Today.ToString("yyyy-MM-dd");
                player["loginRewardTaken"] = 1;
                // The next award is due 6 seconds from now.
                player["loginRewardNext"] = System.DateTimeOffset.Now.ToUnixTimeSeconds() + 6;
                ToTable(game);
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("get_login_reward_time"), 5));
                AKCommonMenu menu = UnityEngine.Object.FindObjectOfType<AKCommonMenu>();
                // After half a second the countdown cannot have ended, so the flag must still be
                // off.
                game.RunUntil(() => false, 0.5);
                Assert.False(menu.bCanGetloginReward);
                // The 8 seconds cover the 6-second countdown plus some margin.
                Assert.True(game.RunUntil(() => menu.bCanGetloginReward, 8));
                Assert.True(Shell.Find(Menu + "/Button_Task").GetComponent<UnityEngine.Animation>()["Task_Highlight"].enabled);
            }
        }

        // Alone at the table (no opponents) the player gets the empty-table list and moves to a table of another blind.
        [Fact]
        public void EmptyTableListMovesThePlayerToAnotherTable()
        {
            using (var game = new TestGame())
            {
                // With no opponents the table stays empty, which is what brings up the empty-table
                // list.
                game.Server.World["table"]["opponents"] = 0;
                ToTable(game, 2, false);
                string empty = "Root/MainView/UIRoot/CommonPopWindowPanel/Empty_Table";
                Assert.True(game.RunUntil(() => Shell.Find(empty + "/Button_PlayNow") != null, 15));
                Assert.Contains("ak_apply_empty_desk_match", game.Server.Calls);
                Assert.Equal("", game.Do("click " + empty + "/Button_Tab"));
                string item = empty + "/Menu_List/List/ComPaymentCode/Viewport/Content/List_Item/List_Item_Normal";
                Assert.True(game.RunUntil(() => Shell.Find(item) != null, 5));
                Assert.StartsWith(item + "/Text_A \"Bet 200 / 4K-80K\"", game.Do("tree " + item + "/Text_A"));
                Assert.Equal("", game.Do("click " + item + "/TFButton"));
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                // out of this room, into one of that blind: the new table is set up as the client refreshes it
                Assert.True(game.RunUntil(() => game.Server.Apis.TableOf((string)account["id"])?.Blind == 200, 10));
                List<string> calls = game.Server.Calls;
                // The player leaves his room before the blind match puts him at the new table.
                Assert.True(calls.LastIndexOf("ak_apply_leave") < calls.LastIndexOf("ak_apply_blind_match"));
                // The chosen blind is stored as the account's last one.
                Assert.Equal(200, (long)account["lastBlind"]);
            }
        }
    }
}
