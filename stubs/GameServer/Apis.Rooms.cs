// The game server stand-in: the room list and the choice of a room (match.direct / ak.game.match: room list, play now,
// blind match, last blind; activity.direct: the rooms' activity tasks), answered from world.json's rooms table and the
// player's coins (stands in for the game's match service).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeNoLastBlind = "1707";   // ak_apply_last_blind: the player has played no room yet

        private void RegisterRooms()
        {
            _handlers["ak_apply_room_list"] = AkApplyRoomList;
            _handlers["get_activity_detail_of_user"] = GetActivityDetailOfUser;
            _handlers["ak_apply_play_now"] = AkApplyPlayNow;
            _handlers["ak_apply_blind_match"] = AkApplyBlindMatch;
            _handlers["ak_apply_last_blind"] = AkApplyLastBlind;
        }

        // The rooms of each small blind, the first room of a blind standing for them all.
        private List<JToken> Blinds()
        {
            return _world["rooms"].GroupBy(r => (long)r["smallBlind"]).Select(g => g.First()).OrderBy(r => (long)r["smallBlind"]).ToList();
        }

        // ak_apply_room_list -> AKApplyRoomList {a [AKBlindRoomInfo {a level, b small blind, c carry min, d carry max, e/f join chips min/max,
        // g players online, h "1" locked, i/j the chips the room is recommended for (from i, under j), k hot flag 0: the player count is shown}]}
        private void AkApplyRoomList(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken room in Blinds())
            {
                long blind = (long)room["smallBlind"];
                list.Add(new JObject
                {
                    ["a"] = room["level"].ToString(),
                    ["b"] = blind.ToString(),
                    ["c"] = room["carryMin"].ToString(),
                    ["d"] = room["carryMax"].ToString(),
                    ["e"] = room["carryMin"].ToString(),
                    ["f"] = room["carryMax"].ToString(),
                    ["g"] = Online(blind).ToString(),
                    ["h"] = Flag((bool?)room["locked"] ?? false),
                    ["i"] = room["recommendMin"].ToString(),
                    ["j"] = room["recommendMax"].ToString(),
                    ["k"] = "0",
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // The players in the rooms of a blind: the room table's count and the players seated at its tables here.
        private int Online(long blind)
        {
            int online = _world["rooms"].Where(r => (long)r["smallBlind"] == blind).Sum(r => (int)r["online"]);
            lock (_tables)
            {
                return online + _tables.Values.Count(t => t.Blind == blind);
            }
        }

        // get_activity_detail_of_user -> RoomActivityInfoList, a list [RoomActivityInfo {a level, b small blind, c [RoomActivityTaskInfo
        // {a image url, b reward count, c condition, d achieved, e needed, f label id, g activity id}]}], the tasks of each room
        private void GetActivityDetailOfUser(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken room in Blinds())
            {
                JArray tasks = new JArray();
                foreach (JToken task in room["tasks"] ?? new JArray())
                {
                    tasks.Add(new JObject
                    {
                        ["a"] = (string)task["img"],
                        ["b"] = task["reward"].ToString(),
                        ["c"] = (string)task["condition"],
                        ["d"] = task["achieved"].ToString(),
                        ["e"] = task["need"].ToString(),
                        ["f"] = (string)task["labelId"],
                        ["g"] = (string)task["activityId"],
                    });
                }
                list.Add(new JObject { ["a"] = room["level"].ToString(), ["b"] = room["smallBlind"].ToString(), ["c"] = tasks });
            }
            call.Reply = list;
        }

        // ak_apply_play_now -> AKRoomInfo of the room recommended for the player's coins; the room he is in ("f" 1) when he is in one;
        // 1702 when no room is for his coins (under the first room's recommended chips).
        private void AkApplyPlayNow(ApiCall call)
        {
            if (BackToRoom(call))
            {
                return;
            }
            long coins = (long)call.User["coins"];
            JToken room = Blinds().FirstOrDefault(r => coins >= (long)r["recommendMin"] && coins < (long)r["recommendMax"]);
            if (room == null)
            {
                call.Fail(CodeChipsNotEnough);
                return;
            }
            EnterRoom(call, room);
        }

        // ak_apply_blind_match: AKApplyBlindMatch {a small blind} -> AKRoomInfo of a room of that blind; the room he is in ("f" 1) when
        // he is in one; 1702 when his coins are under its carry minimum, 3 for a blind no room has.
        private void AkApplyBlindMatch(ApiCall call)
        {
            if (BackToRoom(call))
            {
                return;
            }
            long blind;
            long.TryParse(call.Param("a"), out blind);
            JToken room = _world["rooms"].FirstOrDefault(r => (long)r["smallBlind"] == blind);
            if (room == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if ((long)call.User["coins"] < (long)room["carryMin"])
            {
                call.Fail(CodeChipsNotEnough);
                return;
            }
            EnterRoom(call, room);
        }

        // ak_apply_last_blind -> AKLastBlind {a small blind of the last room the player entered}, 1707 when he has entered none
        private void AkApplyLastBlind(ApiCall call)
        {
            long blind = (long?)call.User["lastBlind"] ?? 0;
            if (blind <= 0)
            {
                call.Fail(CodeNoLastBlind);
                return;
            }
            call.Reply = new JObject { ["a"] = blind.ToString() };
        }

        private bool BackToRoom(ApiCall call)
        {
            JToken room = FindIn("rooms", (string)call.User["room"]);
            if (room == null)
            {
                return false;
            }
            call.Reply = RoomInfo(room, true);
            return true;
        }

        // The player is in the room (its table is set at his first ak_apply_refresh) and it is his last blind.
        private void EnterRoom(ApiCall call, JToken room)
        {
            call.User["room"] = (string)room["id"];
            call.User["lastBlind"] = (long)room["smallBlind"];
            call.Reply = RoomInfo(room, false);
        }
    }
}
