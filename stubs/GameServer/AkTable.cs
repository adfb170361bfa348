// The game server stand-in: one AK table, the player with stand-in opponents, and the rules the client's table code shows
// (stands in for the game's table server): a 52-card deck (colors 1 club, 2 diamond, 3 heart, 4 spade; points 1..13),
// five cards dealt, a card scores its point (J, Q, K score 10). On a turn a player draws a card and then discards cards
// of one point, or follows the cards just put out (same point) and takes chips from their owner, or calls a compare.
// A round ends with a special hand at the deal, a compare, a hand played empty (follow / knock) or an empty heap (showdown).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A caller drives the table by time. Tick seats a delayed opponent, then acts only once Due
    /// has passed: it starts a game, auto-moves the active seat (switching a human to trustee
    /// first) or reopens the wait. The player's Draw, Discard, Follow and Compare check seat, game
    /// id and status through IsTurn. They change hands and chips, then either set a new Due for the
    /// next step or end the round. End publishes the accounts, takes the seats out of the game,
    /// rotates the dealer and sets Due for the next round. Every event leaves through the notify
    /// callback as a command and keyed object.
    /// </summary>
    public class AkCard
    {
        public int Color;
        public int Point;

        public AkCard(int color, int point)
        {
            Color = color;
            Point = point;
        }

        public int Score
        {
            get { return Point > 10 ? 10 : Point; }
        }

        public JObject ToJson()
        {
            return new JObject { ["c"] = Color.ToString(), ["p"] = Point.ToString() };
        }

        public override string ToString()
        {
            return Color + ":" + Point;
        }
    }

    public class AkSeat
    {
        public int Id;
        public string UserId;
        public string Name;
        public string Head;
        public string Sex;
        public string Role;
        public long Chips;
        public bool Bot;
        public bool InGame;
        public bool Trustee;
        public List<AkCard> Hand = new List<AkCard>();
        public List<AkCard> LastPut = new List<AkCard>();

        public int Points
        {
            get { return AkTable.HandPoint(Hand); }
        }
    }

    public class AkTable
    {
        // AKGameControl.GameStatus; a sync carries it with the wait mask.
        public const int StatusUnready = 1;
        public const int StatusWaitStart = 2;
        public const int StatusDeal = 4;
        public const int StatusRound1 = 8;      // the active player draws, follows or compares
        public const int StatusRound2 = 16;     // the active player discards
        public const int StatusOver = 32;
        public const int WaitMask = 0x10000000;

        public const int MaskDraw = 1;
        public const int MaskFollow = 2;
        public const int MaskCompare = 4;
        public const int MaskDiscard = 8;

        // coins_change reasons the table code keeps for the settlement (AKGameControl.OnApiCoinsChange)
        public const int ReasonSettle = 11;
        public const int ReasonFollow = 12;

        private static int _nextGame = 1;

        private readonly Random _random;
        private readonly Action<string, JObject> _notify;

        public AkTable(string roomId, long blind, long carryMin, int seatCount, JToken config, Action<string, JObject> notify)
        {
            RoomId = roomId;
            Blind = blind;
            CarryMin = carryMin;
            Seats = new AkSeat[seatCount];
            StartSeconds = (double)config["startSeconds"];
            TurnSeconds = (int)config["turnSeconds"];
            BotSeconds = (double)config["botSeconds"];
            NextRoundSeconds = (double)config["nextRoundSeconds"];
            Stake = (int)config["compareStake"];
            int seed = (int)config["seed"];
            _random = seed == 0 ? new Random() : new Random(seed);
            _notify = notify;
            Status = StatusUnready;
            Active = -1;
            LastSeat = -1;
        }

        public string RoomId { get; private set; }
        public long Blind { get; private set; }
        public long CarryMin { get; private set; }
        public AkSeat[] Seats { get; private set; }
        public List<AkCard> Heap { get; private set; } = new List<AkCard>();
        public string GameId { get; private set; } = "";
        public int Status { get; private set; }
        public int Dealer { get; private set; }
        public int Active { get; private set; }
        // the cards last put out (discarded or followed) and by whom: the next player may follow them
        public int LastSeat { get; private set; }
        public int LastPoint { get; private set; }
        public int FollowTimes { get; private set; }
        public double StartSeconds { get; private set; }
        public int TurnSeconds { get; private set; }
        public double BotSeconds { get; private set; }
        public double NextRoundSeconds { get; private set; }
        public int Stake { get; private set; }
        public string HumanId { get; private set; }
        public bool HumanLeaving { get; private set; }
        public DateTime Due { get; private set; } = DateTime.MaxValue;

        public AkSeat Human
        {
            get { return Seats.FirstOrDefault(s => s != null && !s.Bot); }
        }

        public bool Gaming
        {
            get { return Status == StatusDeal || Status == StatusRound1 || Status == StatusRound2; }
        }

        public AkSeat Sit(string userId, string name, string head, string sex, string role, long chips, bool bot)
        {
            for (int i = 0; i < Seats.Length; i++)
            {
                if (Seats[i] == null)
                {
                    Seats[i] = new AkSeat { Id = i, UserId = userId, Name = name, Head = head, Sex = sex, Role = role, Chips = chips, Bot = bot };
                    if (!bot)
                    {
                        HumanId = userId;
                    }
                    return Seats[i];
                }
            }
            return null;
        }

        // A stand-in opponent who comes to the table a moment after the player: ak_player_join.
        public void JoinLater(string userId, string name, string head, string sex, string role, long chips, DateTime at)
        {
            _joiner = new AkSeat { UserId = userId, Name = name, Head = head, Sex = sex, Role = role, Chips = chips, Bot = true };
            _joinAt = at;
        }

        private AkSeat _joiner;
        private DateTime _joinAt;

        // ---- rules ----

        public static int HandPoint(IEnumerable<AkCard> hand)
        {
            return hand.Sum(c => c.Score);
        }

        // A new shuffled 52-card deck.
        public List<AkCard> NewDeck()
        {
            List<AkCard> deck = new List<AkCard>();
            for (int color = 1; color <= 4; color++)
            {
                for (int point = 1; point <= 13; point++)
                {
                    deck.Add(new AkCard(color, point));
                }
            }
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = _random.Next(i + 1);
                AkCard t = deck[i];
                deck[i] = deck[j];
                deck[j] = t;
            }
            return deck;
        }

        // The special hand of five dealt cards (EM_AccountWinType): 9 straight flush, 8 four of a kind, 7 full house,
        // 6 flush, 5 straight, 4 three of a kind; 0 none.
        public static int SpecialType(List<AkCard> hand)
        {
            if (hand.Count != 5)
            {
                return 0;
            }
            List<int> counts = hand.GroupBy(c => c.Point).Select(g => g.Count()).OrderByDescending(n => n).ToList();
            bool flush = hand.All(c => c.Color == hand[0].Color);
            List<int> points = hand.Select(c => c.Point).OrderBy(p => p).ToList();
            bool straight = counts.Count == 5 && (points[4] - points[0] == 4 || points.SequenceEqual(new[] { 1, 10, 11, 12, 13 }));
            if (straight && flush) return 9;
            if (counts[0] == 4) return 8;
            if (counts[0] == 3 && counts[1] == 2) return 7;
            if (flush) return 6;
            if (straight) return 5;
            if (counts[0] == 3) return 4;
            return 0;
        }

        // The cards a player may discard together: all of one point, held in the hand.
        public static bool IsOnePointSet(List<AkCard> hand, List<AkCard> cards)
        {
            if (cards == null || cards.Count == 0 || cards.Any(c => c.Point != cards[0].Point))
            {
                return false;
            }
            List<AkCard> left = new List<AkCard>(hand);
            foreach (AkCard c in cards)
            {
                AkCard held = left.FirstOrDefault(h => h.Color == c.Color && h.Point == c.Point);
                if (held == null)
                {
                    return false;
                }
                left.Remove(held);
            }
            return true;
        }

        // The suggested discard: the point whose cards take the most score out of the hand (the higher point on a tie).
        public static List<AkCard> BestDiscard(List<AkCard> hand)
        {
            return hand.GroupBy(c => c.Point)
                .OrderByDescending(g => g.Sum(c => c.Score)).ThenByDescending(g => g.Key)
                .First().ToList();
        }

        // The seat after the given one that plays in this game.
        public int NextInGame(int seat)
        {
            for (int i = 1; i <= Seats.Length; i++)
            {
                AkSeat s = Seats[(seat + i) % Seats.Length];
                if (s != null && s.InGame)
                {
                    return s.Id;
                }
            }
            return seat;
        }

        // The follow cards the active player holds: his cards of the point just put out by the player before him.
        public List<AkCard> FollowCards(AkSeat seat)
        {
            if (LastSeat < 0 || LastSeat == seat.Id || FollowTimes >= 3)
            {
                return new List<AkCard>();
            }
            return seat.Hand.Where(c => c.Point == LastPoint).ToList();
        }

        // Winners share what the payers pay, each payment no more than the payer's chips. Returns the chips won (+) or lost (-) by seat.
        public static Dictionary<int, long> Settle(IList<AkSeat> players, ICollection<int> winners, Func<AkSeat, long> due)
        {
            Dictionary<int, long> change = players.ToDictionary(p => p.Id, p => 0L);
            long pot = 0;
            foreach (AkSeat p in players)
            {
                if (winners.Contains(p.Id))
                {
                    continue;
                }
                long pay = Math.Min(Math.Max(0, due(p)), p.Chips);
                change[p.Id] = -pay;
                pot += pay;
            }
            List<int> order = players.Where(p => winners.Contains(p.Id)).Select(p => p.Id).ToList();
            for (int i = 0; i < order.Count; i++)
            {
                change[order[i]] = pot / order.Count + (i == 0 ? pot % order.Count : 0);
            }
            foreach (AkSeat p in players)
            {
                p.Chips += change[p.Id];
            }
            return change;
        }

        // ---- flow ----

        // The player is seated and asks for the table's state: the sync, and a countdown to the next game when none runs.
        public void Refresh(DateTime now)
        {
            HumanLeaving = false;
            if (!Gaming && Status != StatusWaitStart)
            {
                Status = StatusWaitStart;
                Due = now.AddSeconds(StartSeconds);
            }
            Notify("ak_game_sync", Sync(now));
        }

        public JObject Sync(DateTime now)
        {
            AkSeat human = Human;
            JArray players = new JArray();
            foreach (AkSeat s in Seats.Where(s => s != null))
            {
                players.Add(SeatedPlayer(s));
            }
            int mask = Active >= 0 && Seats[Active] == human ? ActionMask(human) : 0;
            long left = Due == DateTime.MaxValue ? 0 : Math.Max(0, (long)(Due - now).TotalMilliseconds);
            JObject p = new JObject
            {
                ["a"] = GameId,
                ["b"] = (Status | WaitMask).ToString(),
                ["c"] = left.ToString(),
                ["d"] = players,
                ["e"] = Dealer.ToString(),
                ["f"] = Blind.ToString(),
                ["g"] = Heap.Count.ToString(),
                ["h"] = Cards(human == null ? new List<AkCard>() : human.Hand),
                ["i"] = (Gaming ? Active : -1).ToString(),
                ["j"] = mask.ToString(),
                ["k"] = TurnSeconds.ToString(),
                ["l"] = Cards(human != null && (mask & MaskFollow) != 0 ? FollowCards(human) : new List<AkCard>()),
                ["m"] = Cards(human != null && (mask & MaskDiscard) != 0 ? BestDiscard(human.Hand) : new List<AkCard>()),
                ["o"] = Remain(),
                ["p"] = LastSeat.ToString(),
                ["q"] = (CarryMin * 2).ToString(),
            };
            return p;
        }

        public int ActionMask(AkSeat seat)
        {
            if (Status == StatusRound2)
            {
                return MaskDiscard;
            }
            if (Status != StatusRound1)
            {
                return 0;
            }
            return (FollowCards(seat).Count > 0 ? MaskFollow : 0) | MaskDraw | MaskCompare;
        }

        // Runs what is due: the start of a game, an opponent's (or a trusteed player's) move, a timed-out turn, the next round.
        public void Tick(DateTime now)
        {
            if (_joiner != null && now >= _joinAt)
            {
                AkSeat joined = Sit(_joiner.UserId, _joiner.Name, _joiner.Head, _joiner.Sex, _joiner.Role, _joiner.Chips, true);
                _joiner = null;
                if (joined != null)
                {
                    Notify("ak_player_join", PlayerJoin(joined));
                }
            }
            if (now < Due)
            {
                return;
            }
            Due = DateTime.MaxValue;
            if (Status == StatusWaitStart)
            {
                // a game needs two players: alone at the table the player waits (the client shows the empty-table list)
                if (Seats.Count(s => s != null) < 2)
                {
                    Due = now.AddSeconds(StartSeconds);
                    return;
                }
                Start(now);
            }
            else if (Status == StatusRound1 || Status == StatusRound2)
            {
                AkSeat seat = Seats[Active];
                if (!seat.Bot && !seat.Trustee)
                {
                    seat.Trustee = true;
                    Notify("ak_player_trusteed_on", new JObject { ["a"] = GameId, ["b"] = seat.UserId, ["c"] = seat.Id.ToString() });
                }
                AutoMove(seat, now);
            }
            else if (Status == StatusOver)
            {
                AkSeat human = Human;
                if (human == null || HumanLeaving)
                {
                    return;
                }
                if (human.Chips < CarryMin)
                {
                    Notify("ak_player_leave", new JObject { ["a"] = RoomId, ["b"] = human.UserId, ["c"] = "1", ["d"] = human.Id.ToString() });
                    return;
                }
                Status = StatusWaitStart;
                Due = now.AddSeconds(StartSeconds);
                Notify("ak_notify_wait_start", new JObject { ["a"] = GameId, ["b"] = ((int)Math.Ceiling(StartSeconds)).ToString(), ["c"] = "1" });
            }
        }

        public void Start(DateTime now)
        {
            GameId = DateTime.Now.ToString("yyMMddHHmmss") + (_nextGame++).ToString("D4");
            Heap = NewDeck();
            LastSeat = -1;
            FollowTimes = 0;
            List<AkSeat> players = Seats.Where(s => s != null).ToList();
            foreach (AkSeat s in players)
            {
                s.InGame = true;
                s.Hand.Clear();
                s.LastPut.Clear();
            }
            Notify("ak_game_start", new JObject
            {
                ["a"] = GameId,
                ["b"] = new JArray(players.Select(s => s.Id.ToString())),
                ["c"] = Dealer.ToString(),
                ["d"] = new JArray(players.Select(s => new JObject { ["a"] = s.UserId, ["b"] = s.Chips.ToString() })),
            });

            List<int> order = new List<int>();
            for (int seat = Dealer, i = 0; i < players.Count; i++, seat = NextInGame(seat))
            {
                order.Add(seat);
            }
            for (int n = 0; n < 5; n++)
            {
                foreach (int seat in order)
                {
                    Seats[seat].Hand.Add(Take());
                }
            }
            AkSeat human = Human;
            Status = StatusDeal;
            Notify("ak_deal_hand", new JObject
            {
                ["a"] = GameId,
                ["b"] = new JArray(order.Select(s => s.ToString())),
                ["c"] = Cards(human.Hand),
                ["d"] = Heap.Count.ToString(),
                ["e"] = human.Points.ToString(),
                ["f"] = Remain(),
            });

            // a special hand wins at once
            AkSeat special = order.Select(s => Seats[s]).OrderByDescending(s => SpecialType(s.Hand)).First();
            int type = SpecialType(special.Hand);
            if (type > 0)
            {
                Dictionary<int, long> change = Settle(players, new[] { special.Id }, p => Blind * Stake * (type - 2));
                End("ak_special_account", new JObject { ["c"] = type.ToString(), ["d"] = special.Id.ToString() }, "e", players, change, special.Id, now);
                return;
            }
            Turn(Dealer, now);
        }

        private AkCard Take()
        {
            AkCard card = Heap[Heap.Count - 1];
            Heap.RemoveAt(Heap.Count - 1);
            return card;
        }

        private void Turn(int seat, DateTime now)
        {
            Active = seat;
            Status = StatusRound1;
            AkSeat s = Seats[seat];
            List<AkCard> follow = FollowCards(s);
            Notify("ak_active_player", new JObject
            {
                ["a"] = GameId,
                ["b"] = ActionMask(s).ToString(),
                ["c"] = seat.ToString(),
                ["d"] = s.UserId,
                ["e"] = TurnSeconds.ToString(),
                ["f"] = Cards(s.Bot ? new List<AkCard>() : follow),
                ["g"] = LastSeat.ToString(),
            });
            Due = now.AddSeconds(s.Bot || s.Trustee ? BotSeconds : TurnSeconds);
        }

        // A player's move; the reply code for the HTTP answer ("0" done, "919" not this player's turn, "3" bad cards).
        public string Draw(AkSeat seat, string gameId, DateTime now)
        {
            if (!IsTurn(seat, gameId, StatusRound1))
            {
                return "919";
            }
            AkCard card = Take();
            seat.Hand.Add(card);
            Status = StatusRound2;
            JObject p = new JObject
            {
                ["a"] = GameId,
                ["b"] = seat.UserId,
                ["c"] = seat.Id.ToString(),
                ["d"] = seat.Hand.Count.ToString(),
                ["e"] = Heap.Count.ToString(),
                ["h"] = seat.Bot ? "0" : seat.Points.ToString(),
                ["i"] = TurnSeconds.ToString(),
            };
            if (!seat.Bot)
            {
                p["f"] = card.ToJson();
                p["g"] = Cards(BestDiscard(seat.Hand));
                p["j"] = Remain();
            }
            Notify("ak_player_draw", p);
            Due = now.AddSeconds(seat.Bot || seat.Trustee ? BotSeconds : TurnSeconds);
            return Apis.CodeOk;
        }

        public string Discard(AkSeat seat, string gameId, List<AkCard> cards, DateTime now)
        {
            if (!IsTurn(seat, gameId, StatusRound2))
            {
                return "919";
            }
            if (!IsOnePointSet(seat.Hand, cards))
            {
                return Apis.CodeBadParameter;
            }
            Put(seat, cards);
            FollowTimes = 0;
            Notify("ak_player_discard", new JObject
            {
                ["a"] = GameId,
                ["b"] = seat.UserId,
                ["c"] = seat.Id.ToString(),
                ["d"] = seat.Hand.Count.ToString(),
                ["e"] = Cards(cards),
                ["f"] = seat.Bot ? "0" : seat.Points.ToString(),
                ["g"] = Remain(),
            });
            List<AkSeat> players = Players();
            if (seat.Hand.Count == 0)
            {
                // played his hand empty: the knock wins
                Dictionary<int, long> change = Settle(players, new[] { seat.Id }, p => Blind * Stake * 2);
                End("ak_knock_account", new JObject { ["c"] = seat.Id.ToString() }, "e", players, change, seat.Id, now);
            }
            else if (Heap.Count == 0)
            {
                // the heap is empty: the hands are shown, the lowest wins
                int min = players.Min(p => p.Points);
                Dictionary<int, long> change = Settle(players, players.Where(p => p.Points == min).Select(p => p.Id).ToList(), p => Blind * Stake);
                End("ak_showdown_account", new JObject(), "c", players, change, -1, now);
            }
            else
            {
                Turn(NextInGame(seat.Id), now);
            }
            return Apis.CodeOk;
        }

        public string Follow(AkSeat seat, string gameId, List<AkCard> cards, DateTime now)
        {
            if (!IsTurn(seat, gameId, StatusRound1))
            {
                return "919";
            }
            if (FollowCards(seat).Count == 0 || !IsOnePointSet(seat.Hand, cards) || cards[0].Point != LastPoint)
            {
                return Apis.CodeBadParameter;
            }
            AkSeat shot = Seats[LastSeat];
            FollowTimes++;
            long win = Math.Min(Blind * FollowTimes, shot.Chips);
            shot.Chips -= win;
            seat.Chips += win;
            Put(seat, cards);
            Notify("ak_player_follow", new JObject
            {
                ["a"] = GameId,
                ["b"] = seat.UserId,
                ["c"] = seat.Id.ToString(),
                ["d"] = seat.Hand.Count.ToString(),
                ["e"] = Cards(cards),
                ["f"] = win.ToString(),
                ["g"] = seat.Chips.ToString(),
                ["h"] = shot.Id.ToString(),
                ["i"] = shot.Chips.ToString(),
                ["j"] = seat.Bot ? "0" : seat.Points.ToString(),
                ["k"] = Remain(),
                ["l"] = FollowTimes.ToString(),
                ["m"] = new JArray(),
                ["n"] = "0",
            });
            if (!seat.Bot)
            {
                Notify("coins_change", CoinsChange(seat.Chips, win, ReasonFollow));
            }
            else if (!shot.Bot)
            {
                Notify("coins_change", CoinsChange(shot.Chips, -win, ReasonFollow));
            }
            if (seat.Hand.Count == 0)
            {
                // followed his hand empty: he wins the round
                List<AkSeat> players = Players();
                Dictionary<int, long> change = Settle(players, new[] { seat.Id }, p => Blind * Stake * 2);
                End("ak_follow_account", new JObject
                {
                    ["c"] = seat.Id.ToString(),
                    ["d"] = Cards(cards),
                    ["e"] = win.ToString(),
                    ["f"] = seat.Chips.ToString(),
                    ["g"] = shot.Id.ToString(),
                    ["h"] = shot.Chips.ToString(),
                }, "i", players, change, seat.Id, now);
                return Apis.CodeOk;
            }
            Turn(NextInGame(seat.Id), now);
            return Apis.CodeOk;
        }

        // The player calls the compare: the lowest hand wins; a caller who is not strictly lowest pays double to the lowest.
        public string Compare(AkSeat seat, string gameId, DateTime now)
        {
            if (!IsTurn(seat, gameId, StatusRound1))
            {
                return "919";
            }
            List<AkSeat> players = Players();
            Dictionary<int, long> change = Settle(players, CompareWinners(players, seat.Id), p => p.Id == seat.Id ? Blind * Stake * 2 : Blind * Stake);
            End("ak_compare_account", new JObject { ["c"] = seat.Id.ToString() }, "d", players, change, seat.Id, now);
            return Apis.CodeOk;
        }

        public static List<int> CompareWinners(IList<AkSeat> players, int caller)
        {
            int callerPoints = players.First(p => p.Id == caller).Points;
            List<AkSeat> others = players.Where(p => p.Id != caller).ToList();
            int minOthers = others.Count == 0 ? int.MaxValue : others.Min(p => p.Points);
            if (callerPoints < minOthers)
            {
                return new List<int> { caller };
            }
            return others.Where(p => p.Points == minOthers).Select(p => p.Id).ToList();
        }

        // The player leaves during the game: a trustee plays his hand to the end, then he is out.
        public void Leave(DateTime now)
        {
            HumanLeaving = true;
            AkSeat human = Human;
            human.Trustee = true;
            if (Active == human.Id)
            {
                Due = now.AddSeconds(BotSeconds);
            }
        }

        public void TrusteeOff(AkSeat seat, DateTime now)
        {
            if (!seat.Trustee)
            {
                return;
            }
            seat.Trustee = false;
            Notify("ak_player_trusteed_off", new JObject { ["a"] = GameId, ["b"] = seat.UserId, ["c"] = seat.Id.ToString() });
            if (Gaming && Active == seat.Id)
            {
                Due = now.AddSeconds(TurnSeconds);
            }
        }

        private bool IsTurn(AkSeat seat, string gameId, int status)
        {
            return seat != null && Status == status && Active == seat.Id && gameId == GameId;
        }

        private void Put(AkSeat seat, List<AkCard> cards)
        {
            foreach (AkCard c in cards)
            {
                seat.Hand.Remove(seat.Hand.First(h => h.Color == c.Color && h.Point == c.Point));
            }
            seat.LastPut = cards.Select(c => new AkCard(c.Color, c.Point)).ToList();
            _played.AddRange(seat.LastPut);
            LastSeat = seat.Id;
            LastPoint = cards[0].Point;
        }

        private readonly List<AkCard> _played = new List<AkCard>();

        private List<AkSeat> Players()
        {
            return Seats.Where(s => s != null && s.InGame).ToList();
        }

        // A stand-in opponent's move (and a trusteed player's): follow when it can, compare on a low hand, else draw; discard the best set.
        private void AutoMove(AkSeat seat, DateTime now)
        {
            if (Status == StatusRound2)
            {
                Discard(seat, GameId, BestDiscard(seat.Hand), now);
                return;
            }
            List<AkCard> follow = FollowCards(seat);
            if (follow.Count > 0)
            {
                Follow(seat, GameId, follow, now);
            }
            else if (seat.Bot && seat.Points <= 5)
            {
                Compare(seat, GameId, now);
            }
            else
            {
                Draw(seat, GameId, now);
            }
        }

        // Ends the round with its account: "a" game id, "b" the players' accounts, the type's own keys, an empty skill list
        // under skillKey; then the chips go to the account, and the game is over.
        private void End(string command, JObject p, string skillKey, List<AkSeat> players, Dictionary<int, long> change, int initiator, DateTime now)
        {
            int min = players.Min(s => s.Points);
            JArray accounts = new JArray();
            foreach (AkSeat s in players)
            {
                accounts.Add(new JObject
                {
                    ["a"] = s.UserId,
                    ["b"] = s.Id.ToString(),
                    ["c"] = Cards(s.Hand),
                    ["d"] = s.Points.ToString(),
                    ["e"] = change[s.Id].ToString(),
                    ["f"] = s.Chips.ToString(),
                    ["g"] = s.Points == min ? "1" : "0",
                    ["h"] = change[s.Id].ToString(),
                    ["i"] = "0",
                });
            }
            p["a"] = GameId;
            p["b"] = accounts;
            p[skillKey] = new JArray();
            Notify(command, p);
            AkSeat human = Human;
            if (human != null && human.InGame)
            {
                Notify("coins_change", CoinsChange(human.Chips, change[human.Id], ReasonSettle));
            }
            Notify("ak_game_over", new JObject { ["a"] = GameId });
            LastResult = change;
            Status = StatusOver;
            Active = -1;
            _played.Clear();
            foreach (AkSeat s in players)
            {
                s.InGame = false;
                s.Trustee = false;
            }
            Dealer = NextSeated(Dealer);
            Due = now.AddSeconds(NextRoundSeconds);
        }

        public Dictionary<int, long> LastResult { get; private set; }

        private int NextSeated(int seat)
        {
            for (int i = 1; i <= Seats.Length; i++)
            {
                if (Seats[(seat + i) % Seats.Length] != null)
                {
                    return (seat + i) % Seats.Length;
                }
            }
            return seat;
        }

        private static JObject CoinsChange(long coins, long change, int reason)
        {
            return new JObject { ["a"] = coins.ToString(), ["b"] = change.ToString(), ["c"] = reason.ToString() };
        }

        // AKSeatedPlayer keys; status bits 1 seated, 2 in the game, 4 trusteed.
        private JObject SeatedPlayer(AkSeat s)
        {
            int status = 1 | (s.InGame ? 2 : 0) | (s.Trustee ? 4 : 0);
            return new JObject
            {
                ["a"] = s.UserId,
                ["b"] = s.Id.ToString(),
                ["c"] = status.ToString(),
                ["d"] = s.Hand.Count.ToString(),
                ["e"] = s.Name,
                ["f"] = s.Head,
                ["g"] = s.Chips.ToString(),
                ["h"] = Cards(s.LastPut),
                ["i"] = s.Role,
                ["j"] = "",
                ["k"] = "",
                ["s"] = s.Sex,
            };
        }

        // AKPlayerJoin keys
        public JObject PlayerJoin(AkSeat s)
        {
            return new JObject
            {
                ["a"] = RoomId,
                ["b"] = s.UserId,
                ["c"] = s.Id.ToString(),
                ["d"] = s.Name,
                ["e"] = s.Head,
                ["f"] = s.Chips.ToString(),
                ["g"] = s.Role,
                ["h"] = "",
                ["i"] = "",
                ["q"] = s.Sex,
            };
        }

        // How many cards of each point the player has not seen: [{a point, b count}]
        private JArray Remain()
        {
            AkSeat human = Human;
            JArray list = new JArray();
            for (int point = 1; point <= 13; point++)
            {
                int seen = _played.Count(c => c.Point == point) + (human == null ? 0 : human.Hand.Count(c => c.Point == point));
                list.Add(new JObject { ["a"] = point.ToString(), ["b"] = (4 - seen).ToString() });
            }
            return list;
        }

        private static JArray Cards(IEnumerable<AkCard> cards)
        {
            return new JArray(cards.Select(c => c.ToJson()));
        }

        private void Notify(string command, JObject p)
        {
            _notify(command, p);
        }
    }
}
