// The game server stand-in: the activity center's APIs (activity.direct/activity: the activities' left bar, their details
// of game / rank / show / sift, the rewards of the play activities, the rank list), answered from world.json's activities
// and the account's activity progress ("activityProgress": activity id -> rounds played, "activityTaken": "id:stage" taken).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeActivityRewardTaken = "1905";    // get_activity_all_reward_of_game: ActivityCenterMediator says "AlreadyReward"
        public const string CodeActivityRewardNotDue = "1906";   // get_activity_all_reward_of_game: no stage reached yet (the mediator logs "request failed")

        // EActivityLeftBarID of the activities' "kind"
        private static readonly string[] ActivityKinds = { "", "play", "show", "rank", "choice" };
        // AKActivityDetail.BtnType of a stage's state (0 not reached, 1 due, 2 taken)
        private static readonly string[] RoomStageButtons = { "2", "1", "4" };

        private void RegisterActivity()
        {
            _handlers["get_activities_info"] = GetActivitiesInfo;
            _handlers["get_game_show_info"] = GetGameShowInfo;
            _handlers["get_room_activities_red_count"] = GetActivitiesRedCount;
            _handlers["get_activity_detail_of_game"] = GetActivityDetailOfGame;
            _handlers["get_activity_detail_of_rank"] = GetActivityDetailOfRank;
            _handlers["get_activity_detail_of_show"] = GetActivityDetailOfShow;
            _handlers["get_activity_detail_of_sift"] = GetActivityDetailOfSift;
            _handlers["get_activity_all_reward_of_game"] = GetActivityAllRewardOfGame;
            _handlers["get_activity_reward_of_show"] = GetActivityRewardOfShow;
            _handlers["get_activities_rank_info"] = GetActivitiesRankInfo;
            _handlers["get_r_act_detail_game_8"] = GetRoomActivityDetail;
            _handlers["get_room_activity_reward_of_game"] = GetRoomActivityReward;
        }

        // get_activities_info -> [ActivityLeftBarListData {a name, b tag, c label id, d bar type (1 play 2 show 3 rank 4 choice),
        // e rewards due}] of the activities (not the shows: those are the notices); the center has shown them all.
        private void GetActivitiesInfo(ApiCall call)
        {
            JArray bars = new JArray();
            foreach (JToken activity in _world["activities"].Where(a => (string)a["kind"] != "show"))
            {
                bars.Add(LeftBar(call.User, activity));
            }
            call.User["activitiesSeen"] = new JArray(_world["activities"].Select(a => (string)a["id"]));
            call.Reply = bars;
        }

        // get_game_show_info -> the same bars for the notices (the activities of kind "show")
        private void GetGameShowInfo(ApiCall call)
        {
            call.Reply = new JArray(_world["activities"].Where(a => (string)a["kind"] == "show").Select(a => LeftBar(call.User, a)));
        }

        private JObject LeftBar(JObject user, JToken activity)
        {
            return new JObject
            {
                ["a"] = (string)activity["name"],
                ["b"] = "0",
                ["c"] = (string)activity["labelId"],
                ["d"] = Array.IndexOf(ActivityKinds, (string)activity["kind"]).ToString(),
                ["e"] = ActivityStages(user, activity).Count(s => s == 1).ToString(),
            };
        }

        private JToken ActivityOfLabel(ApiCall call)
        {
            return _world["activities"].FirstOrDefault(a => (string)a["labelId"] == call.Param("a"));
        }

        private static int ActivityProgress(JObject user, JToken activity)
        {
            return (int?)user["activityProgress"]?[(string)activity["id"]] ?? 0;
        }

        private static bool ActivityStageTaken(JObject user, JToken activity, JToken stage)
        {
            JArray taken = user["activityTaken"] as JArray;
            return taken != null && taken.Any(t => (string)t == (string)activity["id"] + ":" + (string)stage["id"]);
        }

        // each stage of a play activity: 0 not reached, 1 reached and due, 2 taken
        private static int[] ActivityStages(JObject user, JToken activity)
        {
            JArray stages = activity["stages"] as JArray ?? new JArray();
            int done = ActivityProgress(user, activity);
            return stages.Select(s => ActivityStageTaken(user, activity, s) ? 2 : done >= (int)s["need"] ? 1 : 0).ToArray();
        }

        private static JArray ActivityRewards(JToken stage)
        {
            return new JArray { new JObject { ["a"] = (string)stage["rewardType"], ["b"] = "", ["c"] = ((long)stage["reward"]).ToString(), ["d"] = ((long)stage["reward"]).ToString() } };
        }

        // the rank activity's awards: [ActivityRankViewAwardData {a from rank, b to rank, c rewards}]
        private static JArray RankAwards(JToken activity)
        {
            return new JArray((activity["rankRewards"] ?? new JArray()).Select(r => new JObject
            {
                ["a"] = ((int)r["from"]).ToString(),
                ["b"] = ((int)r["to"]).ToString(),
                ["c"] = ActivityRewards(r),
            }));
        }

        // an AK round played at this small blind counts for the play and rank activities of that blind; the room's activity tips
        // are pushed (room_activity_hint, before the round's game over): [AKGameActivityTipIItem {a icon, b reward, c title, d text,
        // e done, f needed, g activity id, h stage id}] of the first stage not taken of each play activity of that blind
        private void ActivityRoundPlayed(JObject user, long blind)
        {
            JObject progress = user["activityProgress"] as JObject ?? new JObject();
            JArray tips = new JArray();
            foreach (JToken activity in _world["activities"].Where(a => a["blinds"] != null && a["blinds"].Any(b => (long)b == blind)))
            {
                int done = ActivityProgress(user, activity) + 1;
                progress[(string)activity["id"]] = done;
                JToken stage = (string)activity["kind"] == "play" ? activity["stages"].FirstOrDefault(s => !ActivityStageTaken(user, activity, s)) : null;
                if (stage != null)
                {
                    tips.Add(new JObject
                    {
                        ["a"] = "",
                        ["b"] = ((long)stage["reward"]).ToString(),
                        ["c"] = (string)activity["name"],
                        ["d"] = (string)activity["desc"],
                        ["e"] = Math.Min(done, (int)stage["need"]).ToString(),
                        ["f"] = ((int)stage["need"]).ToString(),
                        ["g"] = (string)activity["id"],
                        ["h"] = (string)stage["id"],
                    });
                }
            }
            user["activityProgress"] = progress;
            if (tips.Count > 0 && Push != null)
            {
                Push((string)user["id"], "room_activity_hint", tips.ToString(Newtonsoft.Json.Formatting.None));
            }
        }

        // get_activity_detail_of_game: ActivityLabelId {a label id} -> ActivityPlayDataResponse {a [ActivityPlayData {a activity id,
        // b chips, c title, d start, e end, f blinds, g color, h play type, i task type, j [ActivityPlayTaskData {a stage id,
        // b done, c needed, d stage state, e rewards}]}], b the label id}
        private void GetActivityDetailOfGame(ApiCall call)
        {
            JArray plays = new JArray();
            JToken activity = ActivityOfLabel(call);
            if (activity != null && (string)activity["kind"] == "play")
            {
                int[] states = ActivityStages(call.User, activity);
                JArray stages = (JArray)activity["stages"];
                int done = ActivityProgress(call.User, activity);
                plays.Add(new JObject
                {
                    ["a"] = (string)activity["id"],
                    ["b"] = stages.Sum(s => (long)s["reward"]).ToString(),
                    ["c"] = (string)activity["name"],
                    ["d"] = DateTime.Today.ToString("yyyy-MM-dd"),
                    ["e"] = DateTime.Today.AddDays((int)activity["days"]).ToString("yyyy-MM-dd"),
                    ["f"] = new JArray(activity["blinds"].Select(b => ((long)b).ToString())),
                    ["g"] = "0",
                    ["h"] = (string)activity["type"],
                    ["i"] = "1",
                    ["j"] = new JArray(stages.Select((s, i) => new JObject
                    {
                        ["a"] = (string)s["id"],
                        ["b"] = Math.Min(done, (int)s["need"]).ToString(),
                        ["c"] = ((int)s["need"]).ToString(),
                        ["d"] = states[i].ToString(),
                        ["e"] = ActivityRewards(s),
                    })),
                });
            }
            call.Reply = new JObject { ["a"] = plays, ["b"] = call.Param("a") };
        }

        // get_activity_all_reward_of_game: ActivityAwardParam {a activity id, b stage id} -> takes every stage reached and not
        // taken, its coins into the account; none due: 1905 when one was taken already, else 1906
        private void GetActivityAllRewardOfGame(ApiCall call)
        {
            JToken activity = _world["activities"].FirstOrDefault(a => (string)a["id"] == call.Param("a") && (string)a["kind"] == "play");
            if (activity == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            int[] states = ActivityStages(call.User, activity);
            if (!states.Contains(1))
            {
                call.Fail(states.Contains(2) ? CodeActivityRewardTaken : CodeActivityRewardNotDue);
                return;
            }
            JArray stages = (JArray)activity["stages"];
            for (int i = 0; i < stages.Count; i++)
            {
                if (states[i] == 1)
                {
                    TakeActivityStage(call.User, activity, stages[i]);
                }
            }
            call.Reply = new JObject();
        }

        // get_r_act_detail_game_8: {a the room's small blind} -> [AKActivityDetail {a title, b icon, c reward name, d stage text,
        // e button (AKActivityDetail.BtnType): "1" due / "2" not reached (the progress) / "4" taken, f jump type, g done, h needed,
        // i blinds, j label id, k activity id, l stage id, o activity type, ae reward type, ac reward count}]: the stages of the play activities of that blind, in the room
        private void GetRoomActivityDetail(ApiCall call)
        {
            long blind;
            long.TryParse(call.Param("a"), out blind);
            JArray details = new JArray();
            foreach (JToken activity in _world["activities"].Where(a => (string)a["kind"] == "play" && a["blinds"].Any(b => (long)b == blind)))
            {
                int[] states = ActivityStages(call.User, activity);
                JArray stages = (JArray)activity["stages"];
                int done = ActivityProgress(call.User, activity);
                for (int i = 0; i < stages.Count; i++)
                {
                    details.Add(new JObject
                    {
                        ["a"] = (string)activity["name"],
                        ["b"] = "",
                        ["c"] = ((long)stages[i]["reward"]).ToString(),
                        ["d"] = (string)activity["desc"],
                        ["e"] = RoomStageButtons[states[i]],
                        ["f"] = "0",
                        ["g"] = Math.Min(done, (int)stages[i]["need"]).ToString(),
                        ["h"] = ((int)stages[i]["need"]).ToString(),
                        ["i"] = new JArray(activity["blinds"].Select(b => ((long)b).ToString())),
                        ["j"] = (string)activity["labelId"],
                        ["k"] = (string)activity["id"],
                        ["l"] = (string)stages[i]["id"],
                        ["o"] = "1",
                        ["ae"] = (string)stages[i]["rewardType"],
                        ["ac"] = ((long)stages[i]["reward"]).ToString(),
                    });
                }
            }
            call.Reply = details;
        }

        // get_room_activity_reward_of_game: AKActivityReward {a activity id, b stage id} -> takes that stage's reward, once, when reached
        private void GetRoomActivityReward(ApiCall call)
        {
            JToken activity = _world["activities"].FirstOrDefault(a => (string)a["id"] == call.Param("a") && (string)a["kind"] == "play");
            int index = activity == null ? -1 : ((JArray)activity["stages"]).ToList().FindIndex(st => (string)st["id"] == call.Param("b"));
            if (index < 0)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            int state = ActivityStages(call.User, activity)[index];
            if (state != 1)
            {
                call.Fail(state == 2 ? CodeActivityRewardTaken : CodeActivityRewardNotDue);
                return;
            }
            TakeActivityStage(call.User, activity, activity["stages"][index]);
            call.Reply = new JObject();
        }

        private void TakeActivityStage(JObject user, JToken activity, JToken stage)
        {
            JArray taken = user["activityTaken"] as JArray ?? new JArray();
            taken.Add((string)activity["id"] + ":" + (string)stage["id"]);
            user["activityTaken"] = taken;
            if ((string)stage["rewardType"] == "2")
            {
                GiveDiamonds(user, (long)stage["reward"]);
            }
            else
            {
                GiveCoins(user, (long)stage["reward"]);
            }
        }

        // get_activity_detail_of_rank: {a label id} -> ActivityRankViewData {a rank id, b blinds, c start, d end, e play type,
        // f [award {a from rank, b to rank, c rewards}], g integral type, h [integral help {a, b}], i SimpleRankInfoData {a rank type,
        // b own points, c "1" in the rank, d own place}, j end type, k label id}
        private void GetActivityDetailOfRank(ApiCall call)
        {
            JToken activity = ActivityOfLabel(call);
            if (activity == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            var ranked = _world.Accounts.OrderByDescending(u => ActivityProgress(u, activity)).ToList();
            call.Reply = new JObject
            {
                ["a"] = (string)activity["id"],
                ["b"] = new JArray((activity["blinds"] ?? new JArray()).Select(b => ((long)b).ToString())),
                ["c"] = DateTime.Today.ToString("yyyy-MM-dd"),
                ["d"] = DateTime.Today.AddDays((int)activity["days"]).ToString("yyyy-MM-dd"),
                ["e"] = (string)activity["type"],
                ["f"] = RankAwards(activity),
                ["g"] = (string)activity["integralType"],
                ["h"] = new JArray((activity["integralHelp"] ?? new JArray()).Select(h => new JObject { ["a"] = (string)h["a"], ["b"] = (string)h["b"] })),
                ["i"] = new JObject
                {
                    ["a"] = "1", ["b"] = ActivityProgress(call.User, activity).ToString(), ["c"] = "1", ["d"] = (ranked.IndexOf(call.User) + 1).ToString(),
                },
                ["j"] = "0",
                ["k"] = call.Param("a"),
            };
        }

        // get_activity_detail_of_show: {a label id} -> ActivityBigShowData {a start, b end, c image, d skip type, e skip url,
        // f label id, g label id, h activity id, i click type (2: its reward is taken with a click), j "1" taken, k rewards}
        private void GetActivityDetailOfShow(ApiCall call)
        {
            JToken activity = ActivityOfLabel(call);
            if (activity == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray taken = call.User["activityTaken"] as JArray;
            call.Reply = new JObject
            {
                ["a"] = DateTime.Today.ToString("yyyy-MM-dd"),
                ["b"] = DateTime.Today.AddDays((int)activity["days"]).ToString("yyyy-MM-dd"),
                ["c"] = "",
                ["d"] = "0",
                ["e"] = "",
                ["f"] = call.Param("a"),
                ["g"] = call.Param("a"),
                ["h"] = (string)activity["id"],
                ["i"] = activity["reward"] != null ? "2" : "0",
                ["j"] = taken != null && taken.Any(t => (string)t == (string)activity["id"]) ? "1" : "0",
                ["k"] = activity["reward"] != null ? ActivityRewards(activity) : new JArray(),
            };
        }

        // get_activity_detail_of_sift: {a label id} -> ActivityChoiceDataResponse {a [choice], b label id}: no choice activities here
        private void GetActivityDetailOfSift(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = new JArray(), ["b"] = call.Param("a") };
        }

        // get_activity_reward_of_show: ActivityId {a activity id} -> the show's reward, once
        private void GetActivityRewardOfShow(ApiCall call)
        {
            JToken activity = _world["activities"].FirstOrDefault(a => (string)a["id"] == call.Param("a") && a["reward"] != null);
            JArray taken = call.User["activityTaken"] as JArray ?? new JArray();
            if (activity == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (taken.Any(t => (string)t == (string)activity["id"]))
            {
                call.Fail(CodeActivityRewardTaken);
                return;
            }
            taken.Add((string)activity["id"]);
            call.User["activityTaken"] = taken;
            GiveCoins(call.User, (long)activity["reward"]);
            call.Reply = new JObject();
        }

        // get_activities_rank_info: {a label id, b day (0 today, 1 yesterday)} -> ActivityRankDataResponse {a ActivityRankInfoData {a icon type, b in rank,
        // c [PlayerListData {a rank, b head, c name, d count, e self}], d [award], e joined}, b label id, c rank type, d the day asked, e date}:
        // the players by their progress in the activity
        private void GetActivitiesRankInfo(ApiCall call)
        {
            JToken activity = ActivityOfLabel(call);
            if (activity == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            var ranked = _world.Accounts.OrderByDescending(u => ActivityProgress(u, activity)).ToList();
            call.Reply = new JObject
            {
                ["a"] = new JObject
                {
                    ["a"] = "1",
                    ["b"] = "1",
                    ["c"] = new JArray(ranked.Select((u, i) => new JObject
                    {
                        ["a"] = (i + 1).ToString(),
                        ["b"] = "",
                        ["c"] = (string)u["name"] ?? "",
                        ["d"] = ActivityProgress(u, activity).ToString(),
                        ["e"] = u == call.User ? "1" : "0",
                    })),
                    ["d"] = RankAwards(activity),
                    ["e"] = "1",
                },
                ["b"] = (string)activity["labelId"],
                ["c"] = "1",
                ["d"] = call.Param("b"),
                ["e"] = DateTime.Today.ToString("yyyy-MM-dd"),
            };
        }
    }
}
