// The game server stand-in: the AK table's APIs (game.direct with the room id as route; match.direct / ak.game.match for a change of room),
// each player at his own AkTable with stand-in opponents, its notifications pushed over the socket (stands in for the game's table server).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeInGame = "922";         // leave / change room during a game: "MenuPopupChangeContent"
        public const string CodeNotInRoom = "903";      // ak_apply_refresh: the player is not in this room
        public const string CodeChipsNotEnough = "1702";

        // user id -> the table the player sits at
        private readonly Dictionary<string, AkTable> _tables = new Dictionary<string, AkTable>();
        private Timer _tableTimer;
        private bool _stopped;

        // the tables stop playing with the server
        public void StopTables()
        {
            _stopped = true;
            if (_tableTimer != null) _tableTimer.Dispose();
            _tableTimer = null;
        }

        // The player's table in the room the call is routed to (the caller holds _tables); null, the call failed with
        // CodeNotInRoom, when he is not at it.
        private AkTable CallersTable(ApiCall call)
        {
            AkTable table = TableOf((string)call.User["id"]);
            if (table == null || table.RoomId != call.Route || table.Human == null)
            {
                call.Fail(CodeNotInRoom);
                return null;
            }
            return table;
        }

        private void RegisterTable()
        {
            _handlers["ak_apply_refresh"] = AkApplyRefresh;
            _handlers["ak_apply_draw"] = call => TableMove(call, (t, s) => t.Draw(s, call.Param("a"), DateTime.Now));
            _handlers["ak_apply_discard"] = call => TableMove(call, (t, s) => t.Discard(s, call.Param("a"), CardsParam(call, "b"), DateTime.Now));
            _handlers["ak_apply_follow"] = call => TableMove(call, (t, s) => t.Follow(s, call.Param("a"), CardsParam(call, "b"), DateTime.Now));
            _handlers["ak_apply_compare"] = call => TableMove(call, (t, s) => t.Compare(s, call.Param("a"), DateTime.Now));
            _handlers["ak_apply_trusteed_off"] = call => TableMove(call, (t, s) => { t.TrusteeOff(s, DateTime.Now); return CodeOk; });
            _handlers["apply_stay_room"] = call => TableMove(call, (t, s) => CodeOk);
            // the empty-desk match (AKGameDesk's countdown): the table is never empty here, nothing to match
            _handlers["ak_apply_empty_desk_match"] = AkApplyEmptyDeskMatch;
            _handlers["ak_apply_leave"] = AkApplyLeave;
            _handlers["ak_apply_change_room"] = AkApplyChangeRoom;
        }

        // The table the player sits at, for a move on it (the route is its room); null when he sits at none.
        public AkTable TableOf(string userId)
        {
            lock (_tables)
            {
                AkTable table;
                return _tables.TryGetValue(userId, out table) ? table : null;
            }
        }

        // ak_apply_refresh (route: room id): the table's state comes as the ak_game_sync push; 903 when the player is not in that room.
        private void AkApplyRefresh(ApiCall call)
        {
            string userId = (string)call.User["id"];
            JToken room = FindIn("rooms", (string)call.User["room"]);
            if (room == null || (string)room["id"] != call.Route)
            {
                call.Fail(CodeNotInRoom);
                return;
            }
            lock (_tables)
            {
                AkTable table = TableOf(userId);
                if (table == null || table.RoomId != call.Route)
                {
                    table = NewTable(call.User, room);
                }
                table.Refresh(DateTime.Now);
                SaveChips(call.User, table);
            }
        }

        // A move at the table: "0" done, 919 not the player's turn, 3 cards he may not play, 903 at no table.
        private void TableMove(ApiCall call, Func<AkTable, AkSeat, string> move)
        {
            lock (_tables)
            {
                AkTable table = CallersTable(call);
                if (table == null)
                {
                    return;
                }
                string code = move(table, table.Human);
                SaveChips(call.User, table);
                if (code != CodeOk)
                {
                    call.Fail(code);
                }
            }
        }

        // ak_apply_leave (route: room id): out of the room, or 922 during a game (a trustee plays it out, then he is out).
        private void AkApplyLeave(ApiCall call)
        {
            lock (_tables)
            {
                string userId = (string)call.User["id"];
                AkTable table = TableOf(userId);
                if (table != null && table.Gaming && table.Human.InGame)
                {
                    table.Leave(DateTime.Now);
                    call.Fail(CodeInGame);
                    return;
                }
                _tables.Remove(userId);
                call.User["room"] = "";
            }
        }

        // ak_apply_change_room: AKApplyChangedRoom {a small blind, b current room id} -> AKRoomInfo of a table of that blind
        // (another room of it when there is one); 1702 when the chips are under its carry minimum.
        private void AkApplyChangeRoom(ApiCall call)
        {
            long blind;
            long.TryParse(call.Param("a"), out blind);
            List<JToken> rooms = _world["rooms"].Where(r => (long)r["smallBlind"] == blind).ToList();
            if (rooms.Count == 0)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JToken room = rooms.FirstOrDefault(r => (string)r["id"] != call.Param("b")) ?? rooms[0];
            if ((long)call.User["coins"] < (long)room["carryMin"])
            {
                call.Fail(CodeChipsNotEnough);
                return;
            }
            lock (_tables)
            {
                AkTable old = TableOf((string)call.User["id"]);
                if (old != null && old.Gaming && old.Human.InGame)
                {
                    call.Fail(CodeInGame);
                    return;
                }
                call.User["room"] = (string)room["id"];
                NewTable(call.User, room);
            }
            call.Reply = RoomInfo(room, false);
        }

        private AkTable NewTable(JObject user, JToken room)
        {
            string userId = (string)user["id"];
            JToken config = _world["table"];
            AkTable table = null;
            table = new AkTable((string)room["id"], (long)room["smallBlind"], (long)room["carryMin"], (int)room["seats"], config,
                (command, p) =>
                {
                    if (command == "ak_game_over")
                    {
                        ActivityRoundPlayed(user, (long)room["smallBlind"]);
                    }
                    RecordRoundPush(user, table, command, p);
                    TablePush(userId, command, p);
                });
            table.Sit(userId, (string)user["name"], (string)user["head"], (string)user["sex"], (string)user["role"], (long)user["coins"], false);
            // the opponents sit down before the player, but the last one, who joins a second after him
            int opponents = (int)config["opponents"];
            List<JToken> bots = config["bots"].Take(opponents).ToList();
            for (int i = 0; i < bots.Count; i++)
            {
                JToken bot = bots[i];
                if (i < bots.Count - 1)
                {
                    table.Sit((string)bot["id"], (string)bot["name"], (string)bot["head"], (string)bot["sex"], (string)bot["role"], (long)bot["coins"], true);
                }
                else
                {
                    table.JoinLater((string)bot["id"], (string)bot["name"], (string)bot["head"], (string)bot["sex"], (string)bot["role"], (long)bot["coins"], DateTime.Now.AddSeconds(1));
                }
            }
            _tables[userId] = table;
            if (_tableTimer == null && !_stopped)
            {
                _tableTimer = new Timer(_ => TickTables(), null, 100, 100);
            }
            return table;
        }

        // Every tick: what is due at each table; a player who left during the game is out once it is over.
        private void TickTables()
        {
            lock (_tables)
            {
                foreach (KeyValuePair<string, AkTable> entry in _tables.ToList())
                {
                    JObject user = _world.FindById(entry.Key);
                    AkTable table = entry.Value;
                    try
                    {
                        table.Tick(DateTime.Now);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("AkTable tick failed: " + e);
                    }
                    if (user == null)
                    {
                        continue;
                    }
                    SaveChips(user, table);
                    if (table.HumanLeaving && !table.Gaming)
                    {
                        _tables.Remove(entry.Key);
                        user["room"] = "";
                    }
                }
            }
        }

        // The player's chips at the table are his account's coins.
        private static void SaveChips(JObject user, AkTable table)
        {
            if (table.Human != null)
            {
                user["coins"] = table.Human.Chips;
            }
        }

        private void TablePush(string userId, string command, JObject p)
        {
            if (Push != null)
            {
                Push(userId, command, p.ToString(Formatting.None));
            }
        }

        // AKPokerCard list [{c color, p point}]
        private static List<AkCard> CardsParam(ApiCall call, string key)
        {
            List<AkCard> cards = new List<AkCard>();
            JArray list = call.Params[key] as JArray;
            if (list == null)
            {
                return cards;
            }
            foreach (JToken card in list)
            {
                int color, point;
                if (int.TryParse((string)card["c"], out color) && int.TryParse((string)card["p"], out point))
                {
                    cards.Add(new AkCard(color, point));
                }
            }
            return cards;
        }
    }
}
