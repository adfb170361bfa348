/*
 * Checks the table both through the running client and against the server's table logic directly.
 * The first two tests log in with edited world settings, click objects by scene path and poll with
 * RunUntil until the expected state appears. The rest build an AkTable alone, force hands with
 * Hold, check the string result codes of each move, and parse the recorded notifications into the
 * client's API models. "0" is success, "3" marks a card set the move does not allow, and "919"
 * marks a move made out of order or out of turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;
using Xunit;
using Shell = Player.Shell;

namespace Game.Tests
{
    public class TableTests
    {
        private const string Tourist = "Root/MainView/Canvas/Login/Button_Tourist";
        private const string Buttons = "Root/MainView/UIRoot/SelfHandcardPanel/OperationPanel/Pfb_SelfHandcardBtns(Clone)";
        private const string Hand = "Root/MainView/UIRoot/SelfHandcardPanel/HandCardPanel/HandPoker(Clone)";
        private const string SelfSeat = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/Player_0/Panel/RootProperty/Property";

        // The player is in a game at room r1: the login takes him to the table; a fixed shuffle, quick opponents.
        private static void ToTable(TestGame game, int seed = 7, int startSeconds = 2)
        {
            JToken player = game.Server.World["player"];
            player["noviceAward"] = 1;
            player["guideState"] = 4095;
            player["room"] = "r1";
            JToken table = game.Server.World["table"];
            table["seed"] = seed;
            table["botSeconds"] = 0.3;
            table["startSeconds"] = startSeconds;
            Assert.True(game.RunUntil(() => Shell.Find(Tourist) != null, 15));
            game.Do("click " + Tourist);
        }

        /// <summary>
        /// Treats a path as shown when Shell.Find returns it; the out-of-turn draw check relies on
        /// a hidden button not being found.
        /// </summary>
        private static bool Active(string path)
        {
            return Shell.Find(path) != null;
        }

        [Fact]
        public void RoundFromDealToSettlementAtTheTable()
        {
            using (var game = new TestGame())
            {
                ToTable(game);
                // dealt five cards, the player's turn: draw or compare
                Assert.True(game.RunUntil(() => Active(Buttons + "/Button_Draw"), 30));
                string tree = game.Do("tree " + Hand);
                // Counts the hand slots 0 to 5 whose tree line ends right after the index, so
                // exactly five of the six possible card panels must exist.
                Assert.Equal(5, Enumerable.Range(0, 6).Count(i => tree.Contains(Hand + "/Panel/" + i + "\n")));
                // The server-side account is found through the client's own token, which links the
                // shown hand to the server table's human seat and its point total.
                JObject account = game.Server.World.FindByToken(AccountManager.Instance().GetUserToken());
                AkTable table = game.Server.Apis.TableOf((string)account["id"]);
                Assert.Contains(Hand + "/Point/BasePoint \"" + table.Human.Points + "\"", tree);

                // draw a card, then put out the set the table picks (click on a card of a point selects them all)
                Assert.Equal("", game.Do("click " + Buttons + "/Button_Draw"));
                Assert.True(game.RunUntil(() => Active(Buttons + "/Button_Post"), 10));
                Assert.Equal(6, table.Human.Hand.Count);
                Assert.Equal("", game.Do("click " + Buttons + "/Button_Post"));
                Assert.True(game.RunUntil(() => table.Active != table.Human.Id, 5));
                // out of turn the draw is not offered
                Assert.StartsWith("no active object", game.Do("click " + Buttons + "/Button_Draw"));

                // the opponents move; the player's turn again: he calls the compare, the round is settled
                Assert.True(game.RunUntil(() => Active(Buttons + "/Button_Compare"), 20));
                // The balance is read just before the compare, so the settled amount must account
                // for the whole change.
                long before = (long)account["coins"];
                Assert.Equal("", game.Do("click " + Buttons + "/Button_Compare"));
                Assert.True(game.RunUntil(() => table.Status == AkTable.StatusOver, 5));
                long won = table.LastResult[table.Human.Id];
                Assert.NotEqual(0, won);
                Assert.Equal(before + won, (long)account["coins"]);
                Assert.True(game.RunUntil(() => UserInfoManager.Instance()._selfBaseInfo._chipsCount == before + won, 5));
                // the seat shows the chips after the settlement's animation
                string chips = FormatUtil.GetFormatKeep2Decimal((before + won).ToString());
                Assert.True(game.RunUntil(() => game.Do("tree " + SelfSeat).StartsWith(SelfSeat + " \"" + chips + "\""), 15));

                // The request and push log must keep its order: the deal push comes before the
                // draw request, the discard before the compare, and the compare account before
                // game over.
                List<string> calls = game.Server.Calls;
                Assert.Contains("ak_apply_refresh", calls);
                Assert.True(calls.IndexOf("push:ak_deal_hand") < calls.IndexOf("ak_apply_draw"));
                Assert.True(calls.IndexOf("ak_apply_discard") < calls.IndexOf("ak_apply_compare"));
                Assert.True(calls.IndexOf("push:ak_compare_account") < calls.IndexOf("push:ak_game_over"));
            }
        }

        [Fact]
        public void TheReadyCountdownTellsItsRemainingSecondsUntilTheDeal()
        {
            using (var game = new TestGame())
            {
                // An 8-second countdown leaves room to see more than one second remaining before
                // the deal.
                ToTable(game, 7, 8);
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<AKTable>() != null, 30));
                AKTable desk = UnityEngine.Object.FindObjectOfType<AKTable>();
                Assert.True(game.RunUntil(() => desk.GetStartAnimRemainTime() > 1, 15));
                Assert.True(game.RunUntil(() => Active(Buttons + "/Button_Draw"), 30));
                // By the time the draw button is shown, StopGameCountDown has hidden the countdown
                // object, so the helper reads 0.
                Assert.Equal(0, desk.GetStartAnimRemainTime());
            }
        }

        // A table of the stand-in server alone: seats filled in order, its notifications kept.
        private static AkTable NewTable(List<KeyValuePair<string, JObject>> notes, int players)
        {
            var config = new JObject { ["startSeconds"] = 1, ["turnSeconds"] = 20, ["botSeconds"] = 1, ["nextRoundSeconds"] = 10, ["compareStake"] = 5, ["seed"] = 3 };
            var table = new AkTable("r1", 100, 2000, 5, config, (command, p) => notes.Add(new KeyValuePair<string, JObject>(command, p)));
            table.Sit("me", "Me", "", "1", "1001", 50000, false);
            for (int i = 1; i < players; i++)
            {
                table.Sit("bot" + i, "Bot" + i, "", "0", "1001", 1000 * i, true);
            }
            return table;
        }

        /// <summary>
        /// Takes flat pairs of colour and point; for example, Cards(1, 7, 2, 7) is the sevens of
        /// colours 1 and 2.
        /// </summary>
        private static List<AkCard> Cards(params int[] colorPoint)
        {
            var cards = new List<AkCard>();
            for (int i = 0; i < colorPoint.Length; i += 2)
            {
                cards.Add(new AkCard(colorPoint[i], colorPoint[i + 1]));
            }
            return cards;
        }

        /// <summary>
        /// Replaces the contents in place, so the seat keeps the same list instance that the table
        /// holds.
        /// </summary>
        private static void Hold(AkSeat seat, List<AkCard> cards)
        {
            seat.Hand.Clear();
            seat.Hand.AddRange(cards);
        }

        /// <summary>
        /// Round-tripping through JSON text and MiniJSON sends the payload through the client's own
        /// FromObject parser, and the test fails when that parser reports false.
        /// </summary>
        private static T Parse<T>(JObject p) where T : ApiParameter, new()
        {
            var model = new T();
            Assert.True(model.FromObject(MiniJSON.Json.Deserialize(p.ToString())));
            return model;
        }

        [Fact]
        public void HandSortsByPointThenColourAndScoresFaceCardsTen()
        {
            var hand = new List<AKPokerCard> { new AKPokerCard(4, 13), new AKPokerCard(3, 1), new AKPokerCard(1, 10), new AKPokerCard(1, 1), new AKPokerCard(2, 5) };
            hand.Sort(new CompareAKPokerCardIndex());
            // Cards sort by point and then by colour, so the two aces lead in colour order 1 then
            // 3.
            Assert.Equal(new[] { "1:1", "3:1", "2:5", "1:10", "4:13" }, hand.Select(c => c._color + ":" + c._point));
            // the point the table shows is what the server counts
            Assert.Equal(AkTable.HandPoint(hand.Select(c => new AkCard(c._color, c._point))), hand.Sum(c => c.Score));
            // Face cards count ten: 1 + 1 + 5 + 10 + 10 = 27.
            Assert.Equal(27, hand.Sum(c => c.Score));
        }

        [Fact]
        public void TurnPassesToTheNextSeatWhoMayFollowAndMovesOutOfTurnAreRefused()
        {
            var notes = new List<KeyValuePair<string, JObject>>();
            AkTable table = NewTable(notes, 4);
            table.Seats[1] = null;   // seat 1 is empty: the turn skips it
            table.Start(DateTime.Now);
            AkSeat me = table.Human, second = table.Seats[2], third = table.Seats[3];
            Assert.Equal(me.Id, table.Active);

            Assert.Equal("919", table.Discard(me, table.GameId, me.Hand.Take(1).ToList(), DateTime.Now));   // discard before the draw
            Assert.Equal("0", table.Draw(me, table.GameId, DateTime.Now));
            Hold(me, Cards(1, 7, 2, 7, 3, 9, 4, 2, 1, 3, 2, 12));
            Hold(second, Cards(3, 7, 1, 5, 2, 6, 3, 8, 4, 9));
            Hold(third, Cards(4, 7, 1, 1, 2, 2, 3, 3, 4, 4));
            Assert.Equal("3", table.Discard(me, table.GameId, Cards(1, 7, 3, 9), DateTime.Now));     // two points at once
            Assert.Equal("3", table.Discard(me, table.GameId, Cards(4, 7), DateTime.Now));           // a card not held
            // The pair of sevens is accepted, and the turn skips the empty seat 1 and goes to seat
            // 2.
            Assert.Equal("0", table.Discard(me, table.GameId, Cards(1, 7, 2, 7), DateTime.Now));

            // the next seated player holds a seven: he may follow, and the table shows him at the player's left
            Assert.Equal(second.Id, table.Active);
            var active = Parse<AKActivePlayer>(notes.Last(n => n.Key == "ak_active_player").Value);
            Assert.Equal(2, active._activeSeatID);
            Assert.True(active.IsFollowEnable() && active.IsDrawEnable());
            AKGameModel.Instance._mySelfSeatId = me.Id;
            Assert.Equal(2, AKGameModel.Instance.GetPosIdBySeatId(active._activeSeatID));
            Assert.Equal("919", table.Draw(me, table.GameId, DateTime.Now));                         // not his turn
            Assert.Equal("3", table.Follow(second, table.GameId, Cards(1, 5), DateTime.Now));        // not the point put out
            Assert.Equal("0", table.Follow(second, table.GameId, Cards(3, 7), DateTime.Now));
            var follow = Parse<AKPlayerFollow>(notes.Last(n => n.Key == "ak_player_follow").Value);
            Assert.Equal(me.Id, follow._shootedSeatID);
            // The follower takes 100 from the player whose seven he followed: 50000 − 100 = 49900.
            Assert.Equal(100, follow._followWinChipsCount);
            Assert.Equal(49900, follow._shootedCarryChipsCount);

            // the follow goes on round the table, each time for more
            Assert.Equal(third.Id, table.Active);
            Assert.Equal("0", table.Follow(third, table.GameId, Cards(4, 7), DateTime.Now));
            follow = Parse<AKPlayerFollow>(notes.Last(n => n.Key == "ak_player_follow").Value);
            // The third seat follows the second seat's seven and wins 200, twice the first follow,
            // as follow number 2.
            Assert.Equal(new[] { second.Id, 200, 2 }, new long[] { follow._shootedSeatID, follow._followWinChipsCount, follow._followTimes }.Select(v => (int)v));
            Assert.Equal(me.Id, table.Active);
            // Both of the player's sevens and the two followed sevens are out, so he has nothing
            // left to follow with.
            Assert.Empty(table.FollowCards(me));   // all four sevens are out
        }

        [Fact]
        public void CompareSettlesToTheLowestHandAndACallerNotLowestPaysDouble()
        {
            var notes = new List<KeyValuePair<string, JObject>>();
            AkTable table = NewTable(notes, 3);
            table.Start(DateTime.Now);
            AkSeat me = table.Human, bot1 = table.Seats[1], bot2 = table.Seats[2];
            Hold(me, Cards(1, 1, 2, 2, 3, 3));        // 6
            Hold(bot1, Cards(1, 4, 2, 2));            // 6: ties the caller
            // Points: the player has 1 + 2 + 3 = 6, bot1 has 4 + 2 = 6, and bot2 has 10 + 10 = 20.
            Hold(bot2, Cards(1, 13, 2, 12));          // 20
            Assert.Equal("0", table.Compare(me, table.GameId, DateTime.Now));

            // the caller is not strictly lowest: the tied player wins; the caller pays twice the stake, the other once (as far as his chips go)
            var account = Parse<AKCompareAccount>(notes.Single(n => n.Key == "ak_compare_account").Value);
            Assert.Equal(me.Id, account._initiatorSeatID);
            var bySeat = account._userAccountInfo.ToDictionary(a => a._seatID);
            Assert.Equal(-1000, bySeat[me.Id]._winChipsCount);
            Assert.Equal(-500, bySeat[bot2.Id]._winChipsCount);
            Assert.Equal(1500, bySeat[bot1.Id]._winChipsCount);
            // With a stake of 500, the player pays 1000 (50000 to 49000), bot2 pays 500 (2000 to
            // 1500), and bot1 wins 1500 (1000 to 2500).
            Assert.Equal(new long[] { 49000, 2500, 1500 }, new[] { bySeat[me.Id]._carryAfterWin, bySeat[bot1.Id]._carryAfterWin, bySeat[bot2.Id]._carryAfterWin });
            Assert.True(bySeat[me.Id]._bMinPoint && bySeat[bot1.Id]._bMinPoint && !bySeat[bot2.Id]._bMinPoint);
            var change = Parse<SelfCoinChange>(notes.Single(n => n.Key == "coins_change").Value);
            Assert.Equal(new long[] { 49000, -1000, 11 }, new[] { change._coinsCount, change._changeCount, (long)change._changeReason });
            Assert.Equal(account._gameID, Parse<AKGameOver>(notes.Last().Value)._gameID);

            // a caller strictly lowest takes the stake from each; a payer short of chips pays what he has
            var players = new List<AkSeat>
            {
                new AkSeat { Id = 0, Chips = 100, Hand = Cards(1, 1) },
                new AkSeat { Id = 1, Chips = 300, Hand = Cards(1, 5) },
                new AkSeat { Id = 2, Chips = 100, Hand = Cards(1, 9) },
            };
            Assert.Equal(new[] { 0 }, AkTable.CompareWinners(players, 0));
            // Seat 1 pays the full 250, but seat 2 holds only 100 and pays that, so the winner
            // gains 350 and the amounts sum to zero.
            Dictionary<int, long> won = AkTable.Settle(players, AkTable.CompareWinners(players, 0), p => 250);
            Assert.Equal(new long[] { 350, -250, -100 }, new[] { won[0], won[1], won[2] });
            Assert.Equal(0, won.Values.Sum());
            Assert.Equal(new long[] { 450, 50, 0 }, players.Select(p => p.Chips));
        }

        [Fact]
        public void SpecialHandsAreKnownByTheirAccountType()
        {
            Assert.Equal((int)EM_AccountWinType.StraightFlush, AkTable.SpecialType(Cards(3, 9, 3, 10, 3, 11, 3, 12, 3, 13)));
            Assert.Equal((int)EM_AccountWinType.FourOfKind, AkTable.SpecialType(Cards(1, 4, 2, 4, 3, 4, 4, 4, 1, 9)));
            Assert.Equal((int)EM_AccountWinType.FullHouse, AkTable.SpecialType(Cards(1, 4, 2, 4, 3, 4, 4, 9, 1, 9)));
            Assert.Equal((int)EM_AccountWinType.Flush, AkTable.SpecialType(Cards(2, 1, 2, 4, 2, 6, 2, 9, 2, 13)));
            // The ace counts high after the king here, while the last case shows that a run cannot
            // wrap from the king through the ace to the two.
            Assert.Equal((int)EM_AccountWinType.Straight, AkTable.SpecialType(Cards(1, 1, 2, 10, 3, 11, 4, 12, 1, 13)));
            Assert.Equal((int)EM_AccountWinType.ThreeOfKind, AkTable.SpecialType(Cards(1, 4, 2, 4, 3, 4, 4, 8, 1, 9)));
            // A single pair is no special hand and scores 0.
            Assert.Equal(0, AkTable.SpecialType(Cards(1, 4, 2, 4, 3, 5, 4, 8, 1, 9)));
            Assert.Equal(0, AkTable.SpecialType(Cards(1, 11, 2, 12, 3, 13, 4, 1, 1, 2)));   // no straight round the ace
        }

        [Fact]
        public void RoundEndsWhenAHandIsPlayedEmptyOrTheHeapRunsOut()
        {
            // a discard that empties the hand: the knock wins twice the stake from each
            var notes = new List<KeyValuePair<string, JObject>>();
            AkTable table = NewTable(notes, 3);
            table.Start(DateTime.Now);
            AkSeat me = table.Human;
            table.Draw(me, table.GameId, DateTime.Now);
            Hold(me, Cards(1, 5, 3, 5));
            // Discarding the two fives empties the hand, so the player wins 1000 from each bot,
            // and bot1 gives up all 1000 of his chips.
            Assert.Equal("0", table.Discard(me, table.GameId, Cards(1, 5, 3, 5), DateTime.Now));
            var knock = Parse<AKKnockAccount>(notes.Single(n => n.Key == "ak_knock_account").Value);
            Assert.Equal(me.Id, knock._knockSeatID);
            Assert.Equal(new long[] { 2000, -1000, -1000 }, knock._userAccountInfo.OrderBy(a => a._seatID).Select(a => a._winChipsCount));
            Assert.Equal(AkTable.StatusOver, table.Status);

            // a follow that empties the hand: the follower wins the round
            notes.Clear();
            table = NewTable(notes, 3);
            table.Start(DateTime.Now);
            me = table.Human;
            AkSeat next = table.Seats[1];
            table.Draw(me, table.GameId, DateTime.Now);
            Hold(me, Cards(1, 9, 2, 2, 3, 3));
            Hold(next, Cards(2, 9));
            table.Discard(me, table.GameId, Cards(1, 9), DateTime.Now);
            Assert.Equal("0", table.Follow(next, table.GameId, Cards(2, 9), DateTime.Now));
            var follow = Parse<AKFollowAccount>(notes.Single(n => n.Key == "ak_follow_account").Value);
            Assert.Equal(new[] { next.Id, me.Id }, new[] { follow._followerSeatID, follow._shootedSeatID });
            Assert.True(follow._userAccountInfo.Single(a => a._seatID == next.Id)._winChipsCount > 0);

            // the last card of the heap drawn and a set put out: the hands are shown, the lowest wins
            notes.Clear();
            table = NewTable(notes, 3);
            table.Start(DateTime.Now);
            me = table.Human;
            // Only one card is left in the heap, so this draw empties it and the next discard ends
            // the round with a showdown.
            table.Heap.RemoveRange(0, table.Heap.Count - 1);
            Assert.Equal("0", table.Draw(me, table.GameId, DateTime.Now));
            Hold(me, Cards(1, 1, 2, 1, 3, 2));
            Hold(table.Seats[1], Cards(1, 13));
            Hold(table.Seats[2], Cards(2, 13));
            Assert.Equal("0", table.Discard(me, table.GameId, Cards(3, 2), DateTime.Now));
            var showdown = Parse<AKShowdownAccount>(notes.Single(n => n.Key == "ak_showdown_account").Value);
            // The player's remaining two aces make 2 points against 10 for each bot, so he wins
            // 500 from each.
            Assert.Equal(new long[] { 1000, -500, -500 }, showdown._userAccountInfo.OrderBy(a => a._seatID).Select(a => a._winChipsCount));
        }
    }
}
