/*
 * Exercises the friends window against the fake server: the friend list and deleting a friend,
 * accepting and refusing requests, the refuse-all toggle, and fan messages. Every test starts from
 * LobbyGame, which logs a guest into the hall and waits for the TCP auth call, then opens the
 * window with OpenFriends. Checks read the UI through tree dumps and Shell.Find, and the server's
 * copy of the account through Me, which finds it by this device's id. Where other players are
 * needed they are made on the server and act through direct API calls, and server pushes reach the
 * client without any click.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FriendTests
    {
        private const string FriendButton = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Teman";
        private const string Friends = "Root/MainView/PopWindows/FriendSystem";
        /// <summary>
        /// Tabs holds the left-side tab buttons; the tests check each tab's Red_Point child by
        /// whether it exists.
        /// </summary>
        private const string Tabs = Friends + "/Left_Button/List_Button";
        private const string FriendList = Friends + "/Right_List/FriendsList";
        private const string Applicants = Friends + "/Right_List/Applicant";
        private const string Messages = Friends + "/Right_List/FriendsMessage";

        [Fact]
        public void OpenFriendsFromTheLobbySeeTheServersFriendsAndDeleteOne()
        {
            using (var game = LobbyGame())
            {
                OpenFriends(game);
                // The list arrives asynchronously, so the test waits for one known name and then
                // reads the whole dump once.
                Assert.True(game.RunUntil(() => game.Do("tree " + FriendList).Contains("\"Rudi\"")));
                string list = game.Do("tree " + FriendList);
                Assert.Contains("/Content/Item/Image_BG/Head_Info/Text_Name \"Sari\"", list);
                Assert.Contains("/Content/Item/Image_BG/Head_Info/Text_Name \"Dewa\"", list);
                Assert.Contains("/Content/Item/Image_BG/State/State_Lobby \"In the lobby\"", list);
                Assert.Contains("/Content/Item/Image_BG/State/State_Table \"At a table\"", list);
                Assert.Contains("/Content/Item/Image_BG/State/State_Offline \"Offline\"", list);

                // back on the list within the code's request interval: it is not asked for again
                game.Do("click " + Tabs + "/Message");
                game.Do("click " + Tabs + "/FriendsInfo");
                Assert.Equal(1, game.Server.Calls.Count(c => c == "friend_list"));

                // The first delete button turns on the list's delete mode; the second is the first
                // item's own delete button, which here is Sari, id 200001.
                game.Do("click " + FriendList + "/Button_Delete");
                game.Do("click " + FriendList + "/Scroll_View/Viewport/Content/Item/Button_Delete");
                Assert.True(game.RunUntil(() => !game.Do("tree " + FriendList).Contains("\"Sari\"")));
                Assert.Contains("\"Dewa\"", game.Do("tree " + FriendList));
                // The server's account, not just the UI, loses the friend.
                Assert.DoesNotContain("200001", Ids(Me(game)["friendList"]));
                Assert.Contains("200002", Ids(Me(game)["friendList"]));
            }
        }

        [Fact]
        public void AcceptingARequestMakesAFriendRefusingDropsItAndTheRedPointGoesWithTheLast()
        {
            using (var game = LobbyGame())
            {
                OpenFriends(game);
                game.Do("click " + Tabs + "/Invitation");
                // The applicant list loads when its tab opens; Bayu and Ayu are the account's
                // pending requests.
                Assert.True(game.RunUntil(() => game.Do("tree " + Applicants).Contains("\"Bayu\"")));
                Assert.NotNull(Player.Shell.Find(Tabs + "/Invitation/Red_Point"));

                // ADD on the first item accepts Ayu; the red point stays because Bayu is still
                // waiting.
                game.Do("click " + Applicants + "/Scroll_View/Viewport/Content/Item/Image_BG/Button_ADD");
                Assert.True(game.RunUntil(() => !game.Do("tree " + Applicants).Contains("\"Ayu\"")));
                Assert.NotNull(Player.Shell.Find(Tabs + "/Invitation/Red_Point"));
                // the list is asked for again after the accept; its buttons answer once it is back
                string refuse = Applicants + "/Scroll_View/Viewport/Content/Item/Image_BG/Button_Refuse";
                // One RunUntil waits for both the second pending_friend_list call and the refuse
                // button taking clicks.
                Assert.True(game.RunUntil(() => game.Server.Calls.Count(c => c == "pending_friend_list") == 2 && Player.Shell.Find(refuse).GetComponent<Button>().interactable));
                game.Do("click " + refuse);
                // Refusing the last request empties the list and shows the No_Massege placeholder,
                // then the red point goes and the server's friendRequests is empty.
                Assert.True(game.RunUntil(() => Player.Shell.Find(Applicants + "/No_Massege") != null));
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tabs + "/Invitation/Red_Point") == null));
                Assert.Empty(Me(game)["friendRequests"]);

                // Three seconds take the friend list past the request interval seen in the first
                // test, so Ayu, added after the first fetch, shows once it is asked for again.
                game.Do("wait 3");
                game.Do("click " + Tabs + "/FriendsInfo");
                Assert.True(game.RunUntil(() => game.Do("tree " + FriendList).Contains("\"Ayu\"")));
                Assert.DoesNotContain("\"Bayu\"", game.Do("tree " + FriendList));
                Assert.Contains("200011", Ids(Me(game)["friendList"]));
            }
        }

        [Fact]
        public void ANewRequestLightsTheRedPointUnlessAllRequestsAreRefused()
        {
            using (var game = LobbyGame())
            {
                OpenFriends(game);
                Assert.True(game.RunUntil(() => game.Do("tree " + FriendList).Contains("\"Rudi\"")));
                // No request is waiting at the start, so the invitation tab is not lit.
                Assert.Null(Player.Shell.Find(Tabs + "/Invitation/Red_Point"));
                string me = (string)Me(game)["id"];

                // A second account made on the server sends the request with its own token; the
                // answer is "0" and the red point then lights without any click.
                JObject asker = game.Server.World.CreateAccount("0", "friend-test-asker", "Wulan");
                Assert.Equal("0", AddFriend(game, asker, me));
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tabs + "/Invitation/Red_Point") != null));
                game.Do("click " + Tabs + "/Invitation");
                Assert.True(game.RunUntil(() => game.Do("tree " + Applicants).Contains("\"Wulan\"")));

                // The toggle turns on refusing every request; the wait is for the server to get
                // set_friend_refuse_status before its effect is tested.
                game.Do("click " + Applicants + "/applyToggle");
                Assert.True(game.RunUntil(() => game.Server.Calls.Contains("set_friend_refuse_status")));
                // Pushes are recorded as "push:" plus the route; the count taken here lets the
                // test see that none follows the late request.
                int pushes = game.Server.Calls.Count(c => c == "push:pending_friend");
                JObject late = game.Server.World.CreateAccount("0", "friend-test-late", "Tono");
                // With refusal on, the request is answered "1004", is not stored in friendRequests
                // and sends no pending_friend push.
                Assert.Equal("1004", AddFriend(game, late, me));
                Assert.DoesNotContain(late["id"].ToString(), Ids(Me(game)["friendRequests"]));
                Assert.Equal(pushes, game.Server.Calls.Count(c => c == "push:pending_friend"));
            }
        }

        [Fact]
        public void ReadingTheMessagesClearsTheirRedPointAndDeletingOneRemovesItOnTheServer()
        {
            using (var game = LobbyGame())
            {
                OpenFriends(game);
                Assert.True(game.RunUntil(() => game.Do("tree " + FriendList).Contains("\"Rudi\"")));
                Assert.Null(Player.Shell.Find(Tabs + "/Message/Red_Point"));
                // RunUntil retries Push until it returns true; it sends this account a message
                // count of 2 as JSON.
                Assert.True(game.RunUntil(() => game.Server.Push((string)Me(game)["id"], "pending_fans_msg_count", "{\"a\":\"2\"}")));
                Assert.True(game.RunUntil(() => Player.Shell.Find(Tabs + "/Message/Red_Point") != null));

                game.Do("click " + Tabs + "/Message");
                // Opening the tab loads the messages, and the red point is gone once they are
                // shown.
                Assert.True(game.RunUntil(() => game.Do("tree " + Messages).Contains("sent you 1000 coins")));
                Assert.Null(Player.Shell.Find(Tabs + "/Message/Red_Point"));
                Assert.Contains("accepted your friend request", game.Do("tree " + Messages));

                // newest first: the first item, the gift of 3 hours ago, is the one deleted
                game.Do("click " + Friends + "/Image_Title/Button_Delete");
                // Delete mode from the title's button, then the first item's delete; one of the
                // account's fansMessages remains.
                game.Do("click " + Messages + "/Scroll_View/Viewport/Content/Item/Button_Delete");
                Assert.True(game.RunUntil(() => !game.Do("tree " + Messages).Contains("sent you 1000 coins")));
                Assert.Contains("accepted your friend request", game.Do("tree " + Messages));
                Assert.Single(Me(game)["fansMessages"]);
            }
        }

        /// <summary>The game with a guest whose novice guide is done, register award taken and sign-in award off: it lands in the
        /// Lobby, whose entry chain ends with the activity center; the hall shows when that closes.</summary>
        private static TestGame LobbyGame()
        {
            // The template is changed before the tourist click that creates the guest, so the
            // account starts with these values.
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            Assert.True(game.RunUntil(() => Player.Shell.Find("Root/MainView/Canvas/Login/Button_Tourist") != null, 15));
            game.Do("click Root/MainView/Canvas/Login/Button_Tourist");
            // Closing the activity center brings up the hall and its friend button.
            Assert.True(game.RunUntil(() => Player.Shell.Find("Root/MainView/PopWindows/ActivityCenter") != null, 15));
            game.Do("click Root/MainView/PopWindows/ActivityCenter/Panel/Button_Close");
            Assert.True(game.RunUntil(() => Player.Shell.Find(FriendButton) != null));
            // Tests that push to the client run after this wait for the tcp:auth call.
            Assert.True(game.RunUntil(() => game.Server.Calls.Contains("tcp:auth")));
            return game;
        }

        private static void OpenFriends(TestGame game)
        {
            // The click command answers with an empty string, which the assert expects.
            Assert.Equal("", game.Do("click " + FriendButton));
            Assert.True(game.RunUntil(() => Player.Shell.Find(FriendList) != null));
        }

        private static JObject Me(TestGame game)
        {
            // The guest logged in from this device, so login "0" with the device id finds the
            // account the client uses.
            return game.Server.World.FindByLogin("0", SystemInfo.deviceUniqueIdentifier);
        }

        private static string[] Ids(JToken people)
        {
            // Ids as strings, for Contains checks against known ids.
            return people.Select(p => (string)p["id"]).ToArray();
        }

        // add_friend as another account's client sends it; returns the answer's code.
        private static string AddFriend(TestGame game, JObject from, string toId)
        {
            // a is the account asked and b the asker's id; c and d are left empty.
            var p = new JObject { ["a"] = toId, ["b"] = (string)from["id"], ["c"] = "", ["d"] = "" };
            return (string)game.Call((string)from["token"], "fans.direct", "fans", "add_friend", p)["r"];
        }
    }
}
