/*
 * Tests the settings window reached from the lobby. Each test starts from SettingsGame, which logs
 * in a guest set up like the lobby player of the service tests, closes the activity center and
 * opens the settings. The key tests type into the key window and read either the reward pop-up or
 * the tip text, checking balances in the server's world. StartAgain resets the engine loop and
 * process state, reloads PlayerPrefs and starts the scenes again. Across StartAgain only what the
 * game saved survives, while the same server keeps its world, which the sound, quality and
 * feedback tests rely on.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VELLAVO.Manager;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Full hierarchy paths for Shell.Find and the "click", "type" and "tree" commands; Tip is
        /// the text of the transient tip that the refusal and throttle checks read.
        /// </summary>
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Pop = "Root/MainView/PopWindows";
        private const string SettingButton = "Root/MainView/RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Pengaturan";
        private const string Setting = Pop + "/Setting/Panel";
        private const string CDKey = Pop + "/CDkey/Panel";
        private const string Feedback = Pop + "/Feedback/Panel";
        private const string Chat = Feedback + "/ScrollView/Viewport/Content";
        private const string Tip = "Root/MainView/TipWindows/Common_Tips/Image_BG/Text";

        // A guest whose novice guide is done comes to the Lobby (the sign-in award kept out of the entry chain);
        // the activity center that ends the chain is closed, and the settings are opened from the down bar.
        private static TestGame SettingsGame()
        {
            var game = new TestGame();
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 16383;
            player["regRewardDays"] = 3;
            game.Server.World["modules"]["signinAwardDisabled"] = true;
            // The first scene can take longer to show the login, hence the 15-second limit.
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
            OpenSettings(game);
            return game;
        }

        private static void OpenSettings(TestGame game)
        {
            Assert.True(game.RunUntil(() => Shown(Pop + "/ActivityCenter"), 15));
            game.Do("click " + Pop + "/ActivityCenter/Panel/Button_Close");
            Assert.True(game.RunUntil(() => Shown(SettingButton)));
            game.Do("click " + SettingButton);
            Assert.True(game.RunUntil(() => Shown(Setting)));
        }

        // The player quits and starts the game again on the same device: the saved data stay, the server runs on.
        private static void StartAgain(TestGame game)
        {
            // The engine loop and the process state are reset before PlayerPrefs are read back
            // from storage, so the restarted scenes load only saved values; then the lobby path is
            // walked again to the settings.
            EngineLoop.Reset();
            TestGame.NewProcess();
            PlayerPrefs.Reload();
            Player.Scenes.Start();
            OpenSettings(game);
        }

        private static bool Shown(string path)
        {
            return Shell.Find(path) != null;
        }

        private static string TextAt(string path)
        {
            var go = Shell.Find(path);
            // Null when the path is missing or holds no Text, so RunUntil comparisons just keep
            // waiting.
            return go == null ? null : go.GetComponent<UnityEngine.UI.Text>()?.text;
        }

        private static void Redeem(TestGame game, string key)
        {
            // Types the key into the input field; the left button then sends it.
            game.Do("type " + CDKey + "/Content/InputField " + key);
            game.Do("click " + CDKey + "/Button_LeftBtn");
        }

        [Fact]
        public void SettingsOpenFromTheLobbyAndACdKeyRedeemedThereGivesItsRewardToTheAccount()
        {
            using (var game = SettingsGame())
            {
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                long coins = (long)account["coins"], diamonds = (long)account["diamonds"];
                // The guest's display name is "Guest" followed by the account id.
                Assert.Equal("Guest" + account["id"], TextAt(Setting + "/LeftArea/Image_SelfInfo/Info/Text_Name"));

                game.Do("click " + Setting + "/RightArea/Button_Exchange");
                Assert.True(game.RunUntil(() => Shown(CDKey)));
                // Typed in lower case; the account records it in capitals.
                Redeem(game, "welcome2024");

                // the key goes up in capitals; its rewards show in the reward window and are the account's
                Assert.True(game.RunUntil(() => game.Do("tree " + Pop + "/CommonRewardPop/Panel").Contains("Text_Desc \"5 diamonds\"")));
                Assert.Contains("Text_Desc \"20000 coins\"", game.Do("tree " + Pop + "/CommonRewardPop/Panel"));
                Assert.Equal(coins + 20000, (long)account["coins"]);
                Assert.Equal(diamonds + 5, (long)account["diamonds"]);
                // The used-key list holds just this key after one redemption.
                Assert.Equal(new[] { "WELCOME2024" }, account["cdkeysUsed"].Values<string>());
            }
        }

        [Fact]
        public void AnEmptyWrongAlreadyRedeemedOrUsedUpKeyIsRefusedWithItsMessageAndGivesNothing()
        {
            using (var game = SettingsGame())
            {
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                // Index 1 of the server's key list is marked as having reached its single use.
                game.Server.World["cdkeys"][1]["used"] = 1;     // LUCKY7, one redemption in all, went to someone else
                game.Do("click " + Setting + "/RightArea/Button_Exchange");
                Assert.True(game.RunUntil(() => Shown(CDKey)));

                // an empty key is not sent
                Redeem(game, "   ");
                // Spaces alone count as empty: the tip shows and no use_cdkey call is made.
                Assert.True(game.RunUntil(() => TextAt(Tip) == "Please enter something first."));
                Assert.DoesNotContain("use_cdkey", game.Server.Calls);

                Redeem(game, "NOSUCHKEY");
                Assert.True(game.RunUntil(() => TextAt(Tip) == "The code is wrong. Please check it and try again."));

                Redeem(game, "WELCOME2024");
                Assert.True(game.RunUntil(() => Shown(Pop + "/CommonRewardPop")));
                // Balances are read after the one good redemption, so the later refusals can be
                // shown to add nothing.
                long coins = (long)account["coins"], diamonds = (long)account["diamonds"];
                // The predicate repeats the click until Do answers with an empty string and the
                // pop-up is gone; the key window stays open beneath it.
                Assert.True(game.RunUntil(() => game.Do("click " + Pop + "/CommonRewardPop") == "" && !Shown(Pop + "/CommonRewardPop")));
                Assert.True(Shown(CDKey));

                Redeem(game, "WELCOME2024");
                Assert.True(game.RunUntil(() => TextAt(Tip) == "You have already redeemed this code."));
                Redeem(game, "LUCKY7");
                Assert.True(game.RunUntil(() => TextAt(Tip) == "This code has been used up."));

                // Four calls were sent: the wrong key, the first good one, the repeat and the
                // used-up key, while the empty key sent none.
                Assert.Equal(4, game.Server.Calls.Count(c => c == "use_cdkey"));
                Assert.Equal(coins, (long)account["coins"]);
                Assert.Equal(diamonds, (long)account["diamonds"]);
                // The refused redemption leaves the used-up key's count at 1.
                Assert.Equal(1, (int)game.Server.World["cdkeys"][1]["used"]);
            }
        }

        [Fact]
        public void SoundAndQualitySwitchedOffStayOffAfterARestart()
        {
            using (var game = SettingsGame())
            {
                string[] switches = { "SoundEffect", "BgSound", "ScreenQuality" };
                foreach (string name in switches)
                {
                    // Each switch starts On and shows Off after one click.
                    Assert.True(Shown(Setting + "/RightArea/" + name + "/Button_Switch/On"));
                    game.Do("click " + Setting + "/RightArea/" + name + "/Button_Switch");
                    Assert.True(Shown(Setting + "/RightArea/" + name + "/Button_Switch/Off"));
                }
                // Quality switched off means quality level 0.
                Assert.True(game.RunUntil(() => QualitySettings.GetQualityLevel() == 0));

                // the quality is not switched back at once
                game.Do("click " + Setting + "/RightArea/ScreenQuality/Button_Switch");
                // A second quality click straight away is refused with the tip, and the switch
                // stays Off.
                Assert.True(game.RunUntil(() => TextAt(Tip) == "You are switching too often. Please wait a moment."));
                Assert.True(Shown(Setting + "/RightArea/ScreenQuality/Button_Switch/Off"));

                // Setting the quality to 5 means a 0 after the restart can come only from the
                // saved setting.
                QualitySettings.SetQualityLevel(5);     // a new process starts at the project's quality
                StartAgain(game);
                foreach (string name in switches)
                {
                    Assert.True(Shown(Setting + "/RightArea/" + name + "/Button_Switch/Off"));
                }
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                // The sound manager's effect and background flags are read back as off after the
                // restart.
                Assert.False(SoundManager.Instance()._actionSoundOpen);
                Assert.False(SoundManager.Instance()._backgroundSoundOpen);
            }
        }

        [Fact]
        public void FeedbackWithAPictureGetsTheDesksReplyAndTheChatIsListedAgainAfterARestart()
        {
            using (var game = SettingsGame())
            {
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                game.Do("click " + Setting + "/RightArea/Button_Feedback");
                // Waits until the type buttons are filled, the first reading "Payment".
                Assert.True(game.RunUntil(() => TextAt(Feedback + "/LowerArea/QuestionType/Button_Type1/Text") == "Payment"));

                // a common question of a type is answered at once
                game.Do("click " + Feedback + "/LowerArea/QuestionType/Button_Type1");
                // Choosing a type lists its common questions; clicking one adds its answer to the
                // chat.
                Assert.True(game.RunUntil(() => TextAt(Chat + "/SystemMsg/QuesList/QuesDesc/Text_Ques(Clone)") == "I paid but got no chips."));
                game.Do("click " + Chat + "/SystemMsg/QuesList/QuesDesc/Text_Ques(Clone)");
                Assert.True(game.RunUntil(() => game.Do("tree " + Chat).Contains("Text_Answer(Clone) \"Chips arrive within 5 minutes.")));

                // the player's own words with a picture from the album: the picture goes up, the desk acknowledges and replies
                game.Do("click " + Feedback + "/LowerArea/Button_Picture");
                // Image_Select shows once a picture is picked.
                Assert.True(game.RunUntil(() => Shown(Feedback + "/LowerArea/Button_Picture/Image_Select")));
                game.Do("type " + Feedback + "/LowerArea/FeedbackTFInputField My chips are gone");
                game.Do("click " + Feedback + "/LowerArea/Button_Send");
                // The desk's reply picture is the last element to appear, so the whole exchange is
                // in the chat by then.
                Assert.True(game.RunUntil(() => game.Do("tree " + Chat).Contains("ReplyPicture(Clone)/Image_Reply(Clone)")));
                string chat = game.Do("tree " + Chat);
                Assert.Contains("Text_Ques \"My chips are gone\"", chat);
                Assert.Contains("UploadPicture/Image_Upload", chat);
                Assert.Contains("Text_Answer(Clone) \"Thanks! We got your message", chat);
                Assert.Contains("Text_Answer(Clone) \"Hello, our service desk", chat);
                Assert.DoesNotContain("Button_SendFailed", chat);
                // The account holds exactly one feedback entry with the typed text, and its image
                // path starts with feedback/feedback_, which the upload call produced.
                JToken sent = Assert.Single(account["feedback"]);
                Assert.Equal("My chips are gone", (string)sent["text"]);
                Assert.StartsWith("feedback/feedback_", (string)sent["image"]);
                Assert.Contains("upload", game.Server.Calls);

                // the chat is kept on the device
                StartAgain(game);
                game.Do("click " + Setting + "/RightArea/Button_Feedback");
                // After the restart the chat shows both questions again, read from the device, and
                // the account still has one feedback entry, so nothing was sent twice.
                Assert.True(game.RunUntil(() => game.Do("tree " + Chat).Contains("Text_Answer(Clone) \"Hello, our service desk")));
                chat = game.Do("tree " + Chat);
                Assert.Contains("Text_Ques \"I paid but got no chips.\"", chat);
                Assert.Contains("Text_Ques \"My chips are gone\"", chat);
                Assert.Single(account["feedback"]);
            }
        }
    }
}
