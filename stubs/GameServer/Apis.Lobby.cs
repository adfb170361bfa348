// The game server stand-in: the lobby's entry APIs (register award, login award, activity red points, base info edit),
// answered from the account and world.json's registerReward / loginReward / activities (stands in for the game's lobby services).
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeLoginAwardTimeNotReach = "806";   // get_login_reward: HallFrameMediator asks for the time again
        public const string CodeLoginAwardAllCompleted = "817";   // get_login_reward: today's awards are all taken
        public const string CodeRegAwardNotDue = "819";           // get_reg_reward: no register award to take today

        private void RegisterLobby()
        {
            _handlers["get_reg_reward"] = GetRegReward;
            _handlers["get_login_reward"] = GetLoginReward;
            _handlers["get_activities_red_count"] = GetActivitiesRedCount;
            _handlers["modify_base_info"] = ModifyBaseInfo;
        }

        // get_reg_reward: takes today's register award (the day after the last taken, once a day) and gives it
        // -> CommonGetRewardResp {a reward type when a role already owned was turned into coins, b "1" it was owned, c those coins}
        private void GetRegReward(ApiCall call)
        {
            JObject user = call.User;
            JArray days = (JArray)_world["registerReward"]["days"];
            int taken = (int)user["regRewardDays"];
            if (!RegRewardDue(user))
            {
                call.Fail(CodeRegAwardNotDue);
                return;
            }

            JToken day = days[taken];
            user["regRewardDays"] = taken + 1;
            user["regRewardLast"] = DateTime.Today.ToString("yyyy-MM-dd");

            JObject reply = new JObject { ["a"] = "", ["b"] = "0", ["c"] = "" };
            string type = (string)day["type"];
            long count = (long)day["count"];
            if (type == "1")
            {
                GiveCoins(user, count);
            }
            else if (type == "2")
            {
                GiveDiamonds(user, count);
            }
            else if (type == "3")
            {
                // a role: owned already, it is paid out at its sell price
                JToken role = FindIn("roles", (string)day["imgId"]);
                JArray owned = (JArray)user["ownedRoles"];
                if (role != null && owned != null)
                {
                    bool isOwned = owned.Any(r => (string)r == (string)role["id"]);
                    if (isOwned)
                    {
                        long price = long.Parse((string)role["sellPrice"], CultureInfo.InvariantCulture);
                        GiveCoins(user, price);
                        reply = new JObject { ["a"] = type, ["b"] = "1", ["c"] = price.ToString() };
                    }
                    else
                    {
                        owned.Add((string)role["id"]);
                    }
                }
            }
            call.Reply = reply;
        }

        // The register award is due: a day of the table is left and none was taken today.
        private bool RegRewardDue(JObject user)
        {
            int taken = (int)user["regRewardDays"];
            return taken < ((JArray)_world["registerReward"]["days"]).Count
                && (string)user["regRewardLast"] != DateTime.Today.ToString("yyyy-MM-dd");
        }

        // get_login_reward: takes one of today's login awards when its countdown is over
        // -> GetLoginAward {a awards left today, b seconds to the next, c seconds to tomorrow's awards, d coins given}
        private void GetLoginReward(ApiCall call)
        {
            JObject user = call.User;
            JToken table = _world["loginReward"];
            int left = LoginRewardLeft(user);
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            if (left == 0)
            {
                call.Fail(CodeLoginAwardAllCompleted);
                return;
            }
            if ((long)user["loginRewardNext"] > now)
            {
                call.Fail(CodeLoginAwardTimeNotReach);
                return;
            }

            long coins = (long)table["coins"];
            int interval = (int)table["intervalSeconds"];
            user["loginRewardTaken"] = (int)user["loginRewardTaken"] + 1;
            user["loginRewardNext"] = now + interval;
            left--;
            GiveCoins(user, coins);
            call.Reply = new JObject
            {
                ["a"] = left.ToString(),
                ["b"] = (left == 0 ? 0 : interval).ToString(),
                ["c"] = ((long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds).ToString(),
                ["d"] = coins.ToString(),
            };
        }

        // Today's login awards left; a new day starts the count again (as get_login_reward_time does).
        private int LoginRewardLeft(JObject user)
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            if ((string)user["loginRewardDay"] != today)
            {
                user["loginRewardDay"] = today;
                user["loginRewardTaken"] = 0;
                user["loginRewardNext"] = 0;
            }
            return Math.Max(0, (int)_world["loginReward"]["timesPerDay"] - (int)user["loginRewardTaken"]);
        }

        // get_activities_red_count -> AKGetActivityRedPointCountResp {a the activities the player has not opened yet}
        // (the account's "activitiesSeen": ids of the activities the activity center has shown)
        private void GetActivitiesRedCount(ApiCall call)
        {
            JArray seen = call.User["activitiesSeen"] as JArray ?? new JArray();
            int count = 0;
            foreach (JToken activity in _world["activities"])
            {
                if (!seen.Any(id => (string)id == (string)activity["id"]))
                {
                    count++;
                }
            }
            call.Reply = new JObject { ["a"] = count.ToString() };
        }

        // modify_base_info: ModifyBaseInfo p {b name, c sex, d head, h sign, i address}, each only when sent; an empty name is refused
        private void ModifyBaseInfo(ApiCall call)
        {
            if (call.Params["b"] != null && call.Param("b").Trim() == "")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            string[,] fields = { { "b", "name" }, { "c", "sex" }, { "d", "head" }, { "h", "sign" }, { "i", "address" } };
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                if (call.Params[fields[i, 0]] != null)
                {
                    call.User[fields[i, 1]] = call.Param(fields[i, 0]);
                }
            }
        }

        // Coins and diamonds given outside a purchase: the account changes and its socket hears of it (HallFrameMediator sets the top bar).
        private void GiveCoins(JObject user, long coins)
        {
            lock (_tables)
            {
                // at a table the seat's chips are the account's coins (SaveChips): they get the coins too
                AkTable table = TableOf((string)user["id"]);
                if (table != null && table.Human != null)
                {
                    table.Human.Chips += coins;
                }
                user["coins"] = (long)user["coins"] + coins;
            }
            if (Push != null)
            {
                Push((string)user["id"], "coins_change", new JObject { ["a"] = user["coins"].ToString(), ["b"] = coins.ToString(), ["c"] = "0" }.ToString(Formatting.None));
            }
        }

        private void GiveDiamonds(JObject user, long diamonds)
        {
            user["diamonds"] = (long)user["diamonds"] + diamonds;
            if (Push != null)
            {
                Push((string)user["id"], "diamonds_change", new JObject { ["a"] = user["diamonds"].ToString() }.ToString(Formatting.None));
            }
        }
    }
}
