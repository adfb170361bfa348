// The game server stand-in: the daily sign-in (today's reward, the spin wheel free and paid, its winners' record) and the sign-in
// exchange shop, answered from the account's sign-in state and world.json "signin" (stands in for the game's freecoins APIs).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeNotEnoughCoins = "908";     // PropShopMediator: not enough money for the spin
        public const string CodeSigninTaken = "1301";       // today's sign-in reward is already taken
        public const string CodeNoFreeSpin = "1302";        // no free spin left today
        public const string CodeGoodsNotExchangeable = "1303"; // the goods can't be exchanged (a permanent role already owned)

        private readonly Random _signinRandom = new Random();

        private void RegisterSignIn()
        {
            // freecoins.direct / freecoins
            _handlers["get_signin_reward"] = GetSigninReward;
            _handlers["signin_free_spin"] = SigninFreeSpin;
            _handlers["signin_spin"] = SigninSpin;
            _handlers["get_signin_reward_record"] = GetSigninRewardRecord;
            _handlers["get_signin_goods"] = GetSigninGoods;
            _handlers["buy_signin_goods"] = BuySigninGoods;
        }

        // get_signin_reward -> SignInRewardInfo {a reward coins, b current coins}; once a day, else CodeSigninTaken.
        // The reward is today's day of the sign-in table (basic + added coins).
        private void GetSigninReward(ApiCall call)
        {
            bool taken;
            int row;
            int today = SigninToday(call.User, out taken, out row);
            if (taken)
            {
                call.Fail(CodeSigninTaken);
                return;
            }
            JToken day = _world["signin"]["days"][today];
            long reward = (long)day["coins"] + (long)day["add"];
            GiveCoins(call.User, reward);
            call.User["signinDays"] = row + 1;
            call.User["signinLast"] = SigninDate(DateTime.Today);
            call.Reply = new JObject { ["a"] = reward.ToString(), ["b"] = call.User["coins"].ToString() };
        }

        // signin_free_spin -> SignInFreeRewardResponse {a reward id, b current coins, c free spins left, d one-spin cost,
        // e CommonGetRewardResp {a type, b "1" owned, c coins instead} for a role}; none left today: CodeNoFreeSpin.
        private void SigninFreeSpin(ApiCall call)
        {
            int free = SigninFreeSpins(call.User);
            if (free <= 0)
            {
                call.Fail(CodeNoFreeSpin);
                return;
            }
            call.User["freeSpins"] = free - 1;
            JToken award = SigninDraw();
            JObject got = SigninGive(call.User, award);
            SigninRecord(call.User, award);

            JObject p = new JObject
            {
                ["a"] = (string)award["id"],
                ["b"] = call.User["coins"].ToString(),
                ["c"] = call.User["freeSpins"].ToString(),
                ["d"] = _world["signin"]["spinCost"].ToString(),
            };
            if (got != null)
            {
                p["e"] = got;
            }
            call.Reply = p;
        }

        // signin_spin: SignInChipsNumParameter p {a spins: 1 or the multi count} -> SignInChipsRewardResponse {a [reward ids], b coins,
        // c free spins left, d one-spin cost, e [CommonGetRewardResp of each, {} when not a role]}; too few coins: CodeNotEnoughCoins.
        private void SigninSpin(ApiCall call)
        {
            JToken signin = _world["signin"];
            int spins;
            int.TryParse(call.Param("a"), out spins);
            long cost;
            if (spins == 1)
            {
                cost = (long)signin["spinCost"];
            }
            else if (spins == (int)signin["multiSpinCount"])
            {
                cost = (long)signin["multiSpinCost"];
            }
            else
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if ((long)call.User["coins"] < cost)
            {
                call.Fail(CodeNotEnoughCoins);
                return;
            }

            GiveCoins(call.User, -cost);
            JArray ids = new JArray();
            JArray gots = new JArray();
            for (int i = 0; i < spins; i++)
            {
                JToken award = SigninDraw();
                ids.Add((string)award["id"]);
                gots.Add(SigninGive(call.User, award) ?? new JObject());
                SigninRecord(call.User, award);
            }
            call.Reply = new JObject
            {
                ["a"] = ids,
                ["b"] = call.User["coins"].ToString(),
                ["c"] = SigninFreeSpins(call.User).ToString(),
                ["d"] = signin["spinCost"].ToString(),
                ["e"] = gots,
            };
        }

        // get_signin_reward_record -> LotteryCarouselRecordResponse {a [LotteryRecordData {a user name, b reward name}]}, the latest last.
        private void GetSigninRewardRecord(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken record in _world["signin"]["records"])
            {
                list.Add(new JObject { ["a"] = (string)record["name"], ["b"] = (string)record["reward"] });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // get_signin_goods -> SignInExchangeResponse {a [SignInExchangeCell {a type, b name, c image, d image id, e role/prop id,
        // f days (0 for ever, -1 none), h count, i goods id, j price in coins, k "1" can exchange, l text}]}
        private void GetSigninGoods(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken goods in _world["signin"]["goods"])
            {
                list.Add(new JObject
                {
                    ["a"] = (string)goods["type"],
                    ["b"] = (string)goods["name"],
                    ["c"] = (string)goods["img"],
                    ["d"] = (string)goods["imgId"] ?? "",
                    ["e"] = (string)goods["role"] ?? "",
                    ["f"] = goods["time"].ToString(),
                    ["h"] = goods["count"].ToString(),
                    ["i"] = (string)goods["id"],
                    ["j"] = goods["price"].ToString(),
                    ["k"] = Flag(SigninExchangeable(call.User, goods)),
                    ["l"] = (string)goods["desc"],
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // buy_signin_goods: SignInChipsBuyParameter p {i goods id} -> SignInChipsBuyResponse {a coins left, b CommonGetRewardResp ({} when not a role)};
        // unknown goods: CodeBadParameter; a permanent role owned: CodeGoodsNotExchangeable; too few coins: CodeNotEnoughCoins.
        private void BuySigninGoods(ApiCall call)
        {
            JToken goods = null;
            foreach (JToken item in _world["signin"]["goods"])
            {
                if ((string)item["id"] == call.Param("i"))
                {
                    goods = item;
                }
            }
            if (goods == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (!SigninExchangeable(call.User, goods))
            {
                call.Fail(CodeGoodsNotExchangeable);
                return;
            }
            long price = (long)goods["price"];
            if ((long)call.User["coins"] < price)
            {
                call.Fail(CodeNotEnoughCoins);
                return;
            }
            GiveCoins(call.User, -price);
            JObject got = SigninGive(call.User, goods);
            call.Reply = new JObject { ["a"] = call.User["coins"].ToString(), ["b"] = got ?? new JObject() };
        }

        // Today's place in the sign-in table (0 the first day). row is the days signed in a row up to the last sign-in, if that was
        // yesterday or today; a missed day starts again from the first day, and after the table's last day it goes round again.
        private int SigninToday(JObject user, out bool taken, out int row)
        {
            int count = ((JArray)_world["signin"]["days"]).Count;
            string last = (string)user["signinLast"];
            taken = last == SigninDate(DateTime.Today);
            row = taken || last == SigninDate(DateTime.Today.AddDays(-1)) ? (int)user["signinDays"] : 0;
            return (taken ? row - 1 : row) % count;
        }

        // The day of the sign-in table shown for a day offset from today (-1 yesterday, 0 today, 1 tomorrow), as SignInDaysAward
        // {a day time, b status 1 not taken / 2 taken / 3 take today, c total, d basic, e added, f day number, g "0" the last day, h image}.
        private JObject SigninDay(JObject user, int offset)
        {
            JArray table = (JArray)_world["signin"]["days"];
            bool taken;
            int row;
            int today = SigninToday(user, out taken, out row);
            int place = taken ? row - 1 : row;    // today's place in the run of days signed in a row
            string status;
            int index;
            if (offset < 0)
            {
                status = place > 0 ? "2" : "1";
                index = place > 0 ? (today + table.Count - 1) % table.Count : 0;
            }
            else if (offset == 0)
            {
                status = taken ? "2" : "3";
                index = today;
            }
            else
            {
                status = "1";
                index = (today + 1) % table.Count;
            }
            JToken day = table[index];
            return new JObject
            {
                ["a"] = Timestamp(DateTime.Today.AddDays(offset).AddHours(12)).ToString(),
                ["b"] = status,
                ["c"] = ((long)day["coins"] + (long)day["add"]).ToString(),
                ["d"] = day["coins"].ToString(),
                ["e"] = day["add"].ToString(),
                ["f"] = (index + 1).ToString(),
                ["g"] = index == table.Count - 1 ? "0" : "1",
                ["h"] = (string)day["img"],
            };
        }

        // Free spins left today: each new day starts with signin.freeSpinsPerDay.
        private int SigninFreeSpins(JObject user)
        {
            string today = SigninDate(DateTime.Today);
            if ((string)user["signinSpinDay"] != today)
            {
                user["signinSpinDay"] = today;
                user["freeSpins"] = (int)_world["signin"]["freeSpinsPerDay"];
            }
            return (int)user["freeSpins"];
        }

        // One award of the wheel, by the awards' weights.
        private JToken SigninDraw()
        {
            JArray awards = (JArray)_world["signin"]["spinAwards"];
            int total = 0;
            foreach (JToken award in awards)
            {
                total += (int)award["weight"];
            }
            int pick = _signinRandom.Next(total);
            foreach (JToken award in awards)
            {
                pick -= (int)award["weight"];
                if (pick < 0)
                {
                    return award;
                }
            }
            return awards[awards.Count - 1];
        }

        // Gives a wheel award or exchange goods {type 1 coins / 2 diamonds / 3 role, count, role}: a role already owned is paid
        // in coins instead (the role's discount price). Returns the CommonGetRewardResp of a role, null for the rest.
        private JObject SigninGive(JObject user, JToken reward)
        {
            string type = (string)reward["type"];
            if (type == "1")
            {
                GiveCoins(user, (long)reward["count"]);
            }
            else if (type == "2")
            {
                GiveDiamonds(user, (long)reward["count"]);
            }
            else if (type == "3")
            {
                string roleId = (string)reward["role"];
                bool owned = SigninOwnsRole(user, roleId);
                JToken role = FindIn("roles", roleId);
                string instead = "";
                if (owned)
                {
                    instead = role == null ? "0" : (string)role["discountPrice"];
                    GiveCoins(user, long.Parse(instead));
                }
                else
                {
                    ((JArray)user["ownedRoles"]).Add(roleId);
                }
                return new JObject { ["a"] = type, ["b"] = Flag(owned), ["c"] = instead };
            }
            return null;
        }

        // A permanent role can be exchanged once; the rest always.
        private bool SigninExchangeable(JObject user, JToken goods)
        {
            return !((string)goods["type"] == "3" && (int)goods["time"] == 0 && SigninOwnsRole(user, (string)goods["role"]));
        }

        private static bool SigninOwnsRole(JObject user, string roleId)
        {
            foreach (JToken owned in user["ownedRoles"])
            {
                if ((string)owned == roleId)
                {
                    return true;
                }
            }
            return false;
        }

        // The winners' record, in the order they won (the ticker shows them in turn and ends on the latest), at most signin.recordsMax.
        private void SigninRecord(JObject user, JToken award)
        {
            JArray records = (JArray)_world["signin"]["records"];
            records.Add(new JObject { ["name"] = (string)user["name"], ["reward"] = (string)award["name"] });
            while (records.Count > (int)_world["signin"]["recordsMax"])
            {
                records.RemoveAt(0);
            }
        }

        private static string SigninDate(DateTime day)
        {
            return day.ToString("yyyy-MM-dd");
        }
    }
}
