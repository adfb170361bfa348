/*
 * Tests the novice guide end to end: a new guest's gift box and lobby stages, merging stages saved
 * on the device with those on the server, the room guide at a table, and the lobby guide's timed
 * last stage. Guide progress is held in the NoviceGuideData singleton, in the server account's
 * guideState bits and in PlayerPrefs under the account id, so each test clears the singleton
 * through NewGame first. The first test then fakes a restart on a fresh install to show that
 * stages stored on the server are not guided again. Checks read the scene by path and the server's
 * account by id.
 */
using System;
using System.IO;
using System.Linq;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Main;
using VELLAVO.Views;
using Xunit;

namespace Game.Tests
{
    public class GuideTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string GiftBox = "Root/MainView/GuideCanvas/BoxPopup/GiveBox/SkeletonGraphic (98K_GiftBox)";
        private const string GuideReward = "Root/MainView/GuideCanvas/PopWindows/CommonRewardPop";
        private const string LobbyGuide = "Root/MainView/GuideRoot";
        private const string HallReward = "Root/MainView/PopWindows/CommonRewardPop";

        // The guide's progress lives in the game's memory as well as in the saved data: a new run of the game starts without it.
        private static TestGame NewGame()
        {
            // Stage None and both flags false, set before new TestGame(), give each test a first
            // run's state.
            var guide = NoviceGuideData.GetInstance();
            guide._currentGuideStage = ENoviceGuideStage.None;
            guide._isFingerGuide = false;
            guide._isDialogueGuide = false;
            return new TestGame();
        }

        private static bool Shows(string path)
        {
            return Player.Shell.Find(path) != null;
        }

        private static void LogIn(TestGame game)
        {
            // Waits up to 15 s for the login screen before clicking the tourist button.
            Assert.True(game.RunUntil(() => Shows(Tourist), 15));
            Assert.Equal("", game.Do("click " + Tourist));
        }

        [Fact]
        public void NewGuestOpensTheGiftBoxIntoTheLobbyAndTheGuideDoesNotComeBack()
        {
            using (var game = NewGame())
            {
                LogIn(game);
                Assert.True(game.RunUntil(() => Shows(GiftBox), 15));
                // The first guest in a fresh world is 100001, the id used for the server account
                // and the PlayerPrefs key below.
                Assert.Contains("BoxPopup/Tips/Text_Character \"Welcome, Guest100001!", game.Do("tree Root"));
                // finish_op_guide is sent exactly once, and the server then holds noviceAward 1.
                Assert.Single(game.Server.Calls, "finish_op_guide");
                var account = game.Server.World.FindById("100001");
                Assert.Equal(1, (int)account["noviceAward"]);

                // the box takes a click once its finger shows; the gift is the chips the player has
                Assert.True(game.RunUntil(() => Player.Shell.Find(GiftBox).GetComponent<Button>().enabled, 5));
                Assert.Equal("", game.Do("click " + GiftBox));
                Assert.True(game.RunUntil(() => Shows(GuideReward), 6));
                // x50K is the gift's chip amount in short form.
                Assert.Contains("Text_Count \"x50K\"", game.Do("tree " + GuideReward));
                // Waits up to 3 s for the reward to take clicks; the click follows either way.
                game.RunUntil(() => Player.Shell.Find(GuideReward).GetComponent<Button>().interactable, 3);
                Assert.Equal("", game.Do("click " + GuideReward));
                // HallRoot in the scene marks the lobby as loaded.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<HallRoot>() != null, 10));

                // the lobby guide: the register award's button, then Play Now
                Assert.True(game.RunUntil(() => Shows(LobbyGuide + "/SignGo/Finger_Click"), 10));
                // The sign stage's finger points at the register award; its button sits under
                // PopWindows, and the common reward that follows is confirmed before Play Now
                // shows.
                Assert.Equal("", game.Do("click Root/MainView/PopWindows/RegistAward/Panel/GetReward/Button_GetAward"));
                Assert.True(game.RunUntil(() => Shows(HallReward) && Player.Shell.Find(HallReward).GetComponent<Button>().interactable, 5));
                Assert.Equal("", game.Do("click " + HallReward));
                Assert.True(game.RunUntil(() => Shows(LobbyGuide + "/PlayGo/Finger_Click"), 5));
                Assert.Contains("PlayGo/Dialogue_R/Text \"Tap Play Now", game.Do("tree " + LobbyGuide));
                Assert.Equal("", game.Do("click " + LobbyGuide + "/PlayNowGuide/HallCentre/Panel/Button_PlayNow"));
                // Both stage flags are ORed into the int the server stores, and the wait is for
                // guideState to equal exactly that.
                int done = (int)(ENoviceGuideStage.SignStage | ENoviceGuideStage.PlayNowStage);
                Assert.True(game.RunUntil(() => (int)account["guideState"] == done, 5));
                Assert.False(Shows(LobbyGuide + "/PlayGo/Finger_Click"));
                // Play Now seats the player at a table; he leaves it before the next login
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<AKRoot>() != null, 10));
                account["room"] = "";

                // the next login, on a new install of the same device: straight to the lobby, the stages done are not shown again
                int calls = game.Server.Calls.Count;
                // Engine loop and process state are reset, a new empty persistent data folder and
                // reloaded PlayerPrefs stand for a new install, and the stage is cleared before
                // the scenes start again.
                EngineLoop.Reset();
                TestGame.NewProcess();
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ak-test-" + Guid.NewGuid().ToString("N"));
                PlayerPrefs.Reload();
                NoviceGuideData.GetInstance()._currentGuideStage = ENoviceGuideStage.None;
                Player.Scenes.Start();
                LogIn(game);
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<HallRoot>() != null, 15));
                // With no GuideRoot and no finish_op_guide, the stages done come back from the
                // server's guideState, as HaveGuided shows.
                Assert.Null(UnityEngine.Object.FindObjectOfType<GuideRoot>());
                Assert.DoesNotContain("finish_op_guide", game.Server.Calls.Skip(calls));
                Assert.True(NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.PlayNowStage));
                // A second's wait gives any lobby guide time to show before checking that it did
                // not.
                game.Do("wait 1");
                Assert.False(Shows(LobbyGuide + "/SignGo/Finger_Click"));
                Assert.False(Shows(LobbyGuide + "/PlayNowGuide"));
            }
        }

        [Fact]
        public void LoginSendsTheStagesDoneOnThisDeviceThatTheServerLacks()
        {
            using (var game = NewGame())
            {
                game.Server.World["player"]["noviceAward"] = 1;
                // The server holds only the sign stage, while the device's PlayerPrefs, keyed by
                // the account id, holds Play Now and the bag stage.
                game.Server.World["player"]["guideState"] = (int)ENoviceGuideStage.SignStage;
                int local = (int)(ENoviceGuideStage.PlayNowStage | ENoviceGuideStage.KnapsackStage);
                PlayerPrefs.SetInt("100001|NoviceGuideData", local);
                LogIn(game);
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<HallRoot>() != null, 15));
                var account = game.Server.World.FindById("100001");
                // the server keeps every stage either side has done
                Assert.True(game.RunUntil(() => (int)account["guideState"] == (local | (int)ENoviceGuideStage.SignStage), 5));
                // The device's value is left as it was, without the sign stage that only the
                // server had.
                Assert.Equal(local, NoviceGuideData.GetInstance().GetGuideData());
            }
        }

        [Fact]
        public void RoomGuidePointsAtAnotherPlayerWhenTheGameStarts()
        {
            using (var game = NewGame())
            {
                // a player seated at a table goes back to it at login
                game.Server.World["player"]["noviceAward"] = 1;
                // The first room's id is set before login, so the guest goes back to that table.
                game.Server.World["player"]["room"] = (string)game.Server.World["rooms"][0]["id"];
                LogIn(game);
                const string roomGuide = "Root/MainView/UIRoot/GuideRoot";
                // Up to 25 s for the table to load and the game to start before the finger shows
                // on a player.
                Assert.True(game.RunUntil(() => Shows(roomGuide + "/PalyerRoot/Finger_Click"), 25));
                // The tip sits under an L or R coordinate node, so the path is matched by pattern.
                Assert.Matches("TipsCoordinate_[LR]/Dialogue_R/Text \"Tap a player", game.Do("tree " + roomGuide));
                var account = game.Server.World.FindById("100001");
                // The player stage bit reaches the server's guideState.
                Assert.True(game.RunUntil(() => ((int)account["guideState"] & (int)ENoviceGuideStage.PlayerStage) != 0, 5));
            }
        }

        [Fact]
        public void LobbyGuideEndsAfterTheBagStageShowsItsTime()
        {
            using (var game = NewGame())
            {
                // Sign and Play Now done, the register award all taken: the bag is the lobby guide's last stage
                game.Server.World["player"]["noviceAward"] = 1;
                game.Server.World["player"]["guideState"] = (int)(ENoviceGuideStage.SignStage | ENoviceGuideStage.PlayNowStage);
                // Taking every day of registerReward keeps the register award out of the lobby
                // guide.
                game.Server.World["player"]["regRewardDays"] = ((Newtonsoft.Json.Linq.JArray)game.Server.World["registerReward"]["days"]).Count;
                LogIn(game);
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<HallRoot>() != null, 15));
                bool finished = false;
                // The hall's MVCSContext dispatcher raises LobbyGuideFinish; the listener only
                // sets a flag for the waits below.
                var context = (MVCSContext)UnityEngine.Object.FindObjectOfType<HallRoot>().context;
                context.dispatcher.AddListener("LobbyGuideFinish", () => finished = true);

                Assert.True(game.RunUntil(() => Shows(LobbyGuide + "/KnapsackGo/Finger_Click"), 10));
                Assert.Contains("KnapsackGo/Dialogue_R/Text \"Your props and roles", game.Do("tree " + LobbyGuide));
                Assert.False(Shows(LobbyGuide + "/PlayNowGuide"));
                // a stage shown for a time is done as soon as it shows
                var account = game.Server.World.FindById("100001");
                // The bag stage bit reaches the server within 3 s while finished is still false,
                // so the stage counts as done before the guide ends.
                Assert.True(game.RunUntil(() => ((int)account["guideState"] & (int)ENoviceGuideStage.KnapsackStage) != 0, 3));
                Assert.False(finished);

                // Up to 6 s for the timed stage to end and the lobby guide to finish, after which
                // its finger and dialogue are gone.
                Assert.True(game.RunUntil(() => finished, 6));
                Assert.False(Shows(LobbyGuide + "/KnapsackGo/Finger_Click"));
                Assert.False(Shows(LobbyGuide + "/KnapsackGo/Dialogue_R"));
            }
        }
    }
}
