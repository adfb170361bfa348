// The game server stand-in: the game records (user.direct/baseinfo game_record_list, record_share_report), answered from the
// account's "records" (the latest first): each round played at the stand-in table is recorded as it ends, beside the earlier
// ones of world.json: {winType (GameRecordType), winChips, blind, role, level, star, experience, time (unix seconds),
// players [{name, chips, self, multiple}], steps [{type, name, img, chips}]}; the shares reported go to "recordShares".
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        private const int RecordsMax = 20;

        // user id -> the round being played at his table: chips won (+) or lost (-) by user id, and his steps in it
        private readonly Dictionary<string, (Dictionary<string, long> chips, JArray steps)> _rounds = new Dictionary<string, (Dictionary<string, long>, JArray)>();

        private void RegisterRecord()
        {
            _handlers["game_record_list"] = GameRecordList;
            _handlers["record_share_report"] = RecordShareReport;
        }

        // game_record_list -> GameRecordResponse {a [GameRecord {a win type, b chips won, c room small blind, d seconds ago,
        // e [GameRecordPlayerInfo {a name, b chips, c "1" self, d multiple}], f [GameRecordSkillInfo {a type, b skill name,
        // c skill icon, d chips}], g role id, h role level, i role star, j role image}]}
        private void GameRecordList(ApiCall call)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            JArray list = new JArray();
            foreach (JToken record in (JArray)call.User["records"] ?? new JArray())
            {
                JToken role = FindIn("roles", (string)record["role"]);
                list.Add(new JObject
                {
                    ["a"] = record["winType"].ToString(),
                    ["b"] = record["winChips"].ToString(),
                    ["c"] = record["blind"].ToString(),
                    ["d"] = (now - ((long?)record["time"] ?? now)).ToString(),
                    ["e"] = new JArray((record["players"] ?? new JArray()).Select(p => new JObject
                    {
                        ["a"] = (string)p["name"],
                        ["b"] = p["chips"].ToString(),
                        ["c"] = (bool)p["self"] ? "1" : "0",
                        ["d"] = p["multiple"].ToString(),
                    })),
                    ["f"] = new JArray((record["steps"] ?? new JArray()).Select(s => new JObject
                    {
                        ["a"] = s["type"].ToString(),
                        ["b"] = (string)s["name"],
                        ["c"] = (string)s["img"],
                        ["d"] = s["chips"].ToString(),
                    })),
                    ["g"] = (string)record["role"],
                    ["h"] = record["level"].ToString(),
                    ["i"] = record["star"].ToString(),
                    ["j"] = role != null ? (string)role["img"] : "",
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // record_share_report: GameRecordShareParam {a "0" saved / "1" shared, b room small blind, c multiple}
        private void RecordShareReport(ApiCall call)
        {
            string type = call.Param("a");
            if (type != "0" && type != "1")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray shares = call.User["recordShares"] as JArray ?? new JArray();
            shares.Add(new JObject { ["type"] = type, ["blind"] = call.Param("b"), ["multiple"] = call.Param("c") });
            call.User["recordShares"] = shares;
        }

        // What the player's table pushes, as the round goes: its start, the follows (chips from the followed), its account.
        private void RecordRoundPush(JObject user, AkTable table, string command, JObject p)
        {
            string userId = (string)user["id"];
            if (command == "ak_game_start")
            {
                _rounds[userId] = (new Dictionary<string, long>(), new JArray());
                return;
            }
            if (!_rounds.TryGetValue(userId, out var round))
            {
                return;
            }
            if (command == "ak_player_follow")
            {
                long win = (long)p["f"];
                string follower = (string)p["b"], shot = table.Seats[(int)p["h"]].UserId;
                round.chips[follower] = round.chips.GetValueOrDefault(follower) + win;
                round.chips[shot] = round.chips.GetValueOrDefault(shot) - win;
                if (follower == userId || shot == userId)
                {
                    round.steps.Add(Step(follower == userId ? 12 : 11, follower == userId ? win : -win));
                }
                return;
            }
            if (!command.EndsWith("_account"))
            {
                return;
            }
            _rounds.Remove(userId);
            List<JToken> accounts = p["b"].ToList();
            JToken mine = accounts.FirstOrDefault(a => (string)a["a"] == userId);
            if (mine == null)
            {
                return;
            }
            foreach (JToken account in accounts)
            {
                round.chips[(string)account["a"]] = round.chips.GetValueOrDefault((string)account["a"]) + (long)account["e"];
            }
            long settled = (long)mine["e"];
            int winners = accounts.Count(a => (long)a["e"] > 0);
            int type = settled <= 0 ? 0
                : command == "ak_special_account" ? (int)p["c"]
                : command == "ak_knock_account" ? 3
                : command == "ak_follow_account" ? 2
                : winners > 1 ? 10 : 1;
            round.steps.Add(Step(type, settled));
            JArray players = new JArray(accounts.Select(a => new JObject
            {
                ["name"] = table.Seats[(int)a["b"]].Name,
                ["chips"] = round.chips[(string)a["a"]],
                ["self"] = (string)a["a"] == userId,
                ["multiple"] = Math.Abs(round.chips[(string)a["a"]]) / Math.Max(1, table.Blind),
            }));
            JArray records = user["records"] as JArray ?? new JArray();
            records.Insert(0, new JObject
            {
                ["winType"] = type,
                ["winChips"] = round.chips[userId],
                ["blind"] = table.Blind,
                ["role"] = (string)user["role"],
                ["level"] = 1,
                ["star"] = 0,
                ["experience"] = 0,
                ["time"] = DateTimeOffset.Now.ToUnixTimeSeconds(),
                ["players"] = players,
                ["steps"] = round.steps,
            });
            while (records.Count > RecordsMax)
            {
                records.RemoveAt(records.Count - 1);
            }
            user["records"] = records;
        }

        private static JObject Step(int type, long chips)
        {
            return new JObject { ["type"] = type, ["name"] = "", ["img"] = "", ["chips"] = chips };
        }
    }
}
