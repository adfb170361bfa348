// The game server stand-in: the prop shop's APIs (bag.direct / bag): theme scenes (list, unlock with chips or diamonds, use) and the
// gashapon eggs' spins; the account keeps its scenes ("ownedScenes": id -> unlocked until, -1 for ever) and each egg's free spins
// of the day ("eggs": id -> {day, left, next free time}), which gashapon_info (Apis.cs) shows (stands in for the bag server).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeNotEnoughMoney = "908";   // gashapon_spin / unlock_scene: too few chips or diamonds (PropShopMediator: reload the balance, go recharge)
        public const string CodeSceneLocked = "2111";     // use_scene: the scene is not (or no longer) the account's
        public const string CodeNoFreeEgg = "2112";      // gashapon_spin free: no free spin now

        private readonly Random _eggRandom = new Random();

        private void RegisterPropShop()
        {
            _handlers["theme_scene_info"] = ThemeSceneInfo;
            _handlers["unlock_scene"] = UnlockScene;
            _handlers["use_scene"] = UseScene;
            _handlers["gashapon_spin"] = GashaponSpin;
        }

        // theme_scene_info -> ThemeSceneListParameter {a [ThemeSceneInfo]}, each with the account's state
        private void ThemeSceneInfo(ApiCall call)
        {
            string used = UsingScene(call.User);
            JArray list = new JArray();
            foreach (JToken scene in _world["scenes"])
            {
                long left = SceneLeft(call.User, (string)scene["id"]);
                list.Add(SceneInfo(scene, left != 0, (string)scene["id"] == used, left == 0 ? -1 : left));
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // unlock_scene: UnlockSceneApiParameter {a scene id, b sell 1..3} -> {}; the sell's price (a timed one with its discount) is spent
        // and the scene is the account's for its time (added to what is left) or for ever; unknown scene or sell, an activity's scene or
        // one owned for ever: 3; too little money: 908
        private void UnlockScene(ApiCall call)
        {
            JToken scene = FindIn("scenes", call.Param("a"));
            int index;
            JArray sells = scene == null ? null : (JArray)scene["sells"];
            if (sells == null || !int.TryParse(call.Param("b"), out index) || index < 1 || index > sells.Count
                || (int)scene["unlockType"] != 1 || SceneLeft(call.User, (string)scene["id"]) < 0)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JToken sell = sells[index - 1];
            long seconds = (long)sell["seconds"];
            long price = (long)sell["price"];
            if (seconds != -1 && (int)sell["discount"] != 0)
            {
                price = price * (int)sell["discount"] / 100;
            }
            string money = (int)scene["moneyType"] == 2 ? "diamonds" : "coins";
            if ((long)call.User[money] < price)
            {
                call.Fail(CodeNotEnoughMoney);
                return;
            }
            if (money == "coins")
            {
                GiveCoins(call.User, -price);
            }
            else
            {
                GiveDiamonds(call.User, -price);
            }
            long left = SceneLeft(call.User, (string)scene["id"]);
            OwnedScenes(call.User)[(string)scene["id"]] = seconds == -1 ? -1 : DateTimeOffset.Now.ToUnixTimeSeconds() + left + seconds;
            call.Reply = new JObject();
        }

        // use_scene: UseSceneApiParameter {a scene id} -> {}; the scene must be the account's: 2111
        private void UseScene(ApiCall call)
        {
            if (FindIn("scenes", call.Param("a")) == null || SceneLeft(call.User, call.Param("a")) == 0)
            {
                call.Fail(CodeSceneLocked);
                return;
            }
            call.User["scene"] = call.Param("a");
            call.Reply = new JObject();
        }

        // gashapon_spin: NiudanSpinParam {a egg id, b "1" free, c "1" ten} -> NiudanSpinResult {a [[NiudanReward {a type, b count, c image,
        // d material level}] a spin]}; a free spin takes one of the day's and the next comes after the egg's interval, else the price is
        // spent; each spin draws one reward from the egg's table by weight and gives it; unknown egg: 3, no free spin now: 2112, too little money: 908
        private void GashaponSpin(ApiCall call)
        {
            JToken egg = FindIn("gashapon", call.Param("a"));
            if (egg == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JObject user = call.User;
            bool ten = call.Param("c") == "1";
            long coins = 0;
            long diamonds = 0;
            if (call.Param("b") == "1")
            {
                JObject state = EggState(user, egg);
                if (ten || (int)state["left"] <= 0 || EggWait(state) > 0)
                {
                    call.Fail(CodeNoFreeEgg);
                    return;
                }
                state["left"] = (int)state["left"] - 1;
                state["next"] = DateTimeOffset.Now.ToUnixTimeSeconds() + (long)egg["freeInterval"];
            }
            else
            {
                long price = (long)egg[ten ? "tenPrice" : "oncePrice"];
                string money = (int)egg["moneyType"] == 2 ? "diamonds" : "coins";
                if ((long)user[money] < price)
                {
                    call.Fail(CodeNotEnoughMoney);
                    return;
                }
                coins = money == "coins" ? -price : 0;
                diamonds = money == "coins" ? 0 : -price;
            }

            JArray table = (JArray)_world["gashaponRewards"][(string)egg["id"]];
            int total = 0;
            foreach (JToken reward in table)
            {
                total += (int)reward["weight"];
            }
            JArray spins = new JArray();
            for (int i = 0; i < (ten ? 10 : 1); i++)
            {
                int pick = _eggRandom.Next(total);
                JToken reward = table[0];
                foreach (JToken r in table)
                {
                    reward = r;
                    pick -= (int)r["weight"];
                    if (pick < 0)
                    {
                        break;
                    }
                }
                if ((string)reward["type"] == "2")
                {
                    diamonds += (long)reward["count"];
                }
                else
                {
                    coins += (long)reward["count"];
                }
                spins.Add(new JArray { new JObject { ["a"] = (string)reward["type"], ["b"] = reward["count"].ToString(), ["c"] = (string)reward["img"], ["d"] = "0" } });
            }
            if (coins != 0)
            {
                GiveCoins(user, coins);
            }
            GiveDiamonds(user, diamonds);
            call.Reply = new JObject { ["a"] = spins };
        }

        // The account's state of an egg's free spins today: {day, left, next (unix time of the next free one)}.
        private JObject EggState(JObject user, JToken egg)
        {
            if (!(user["eggs"] is JObject))
            {
                user["eggs"] = new JObject();
            }
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            JObject state = user["eggs"][(string)egg["id"]] as JObject;
            if (state == null || (string)state["day"] != today)
            {
                state = new JObject { ["day"] = today, ["left"] = (int)egg["freeCount"], ["next"] = 0L };
                user["eggs"][(string)egg["id"]] = state;
            }
            return state;
        }

        // Seconds until the egg's next free spin (0: now, or none left).
        private static long EggWait(JObject state)
        {
            return (int)state["left"] <= 0 ? 0 : Math.Max(0, (long)state["next"] - DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        private static JObject OwnedScenes(JObject user)
        {
            if (!(user["ownedScenes"] is JObject))
            {
                user["ownedScenes"] = new JObject { [(string)user["scene"]] = -1 };
            }
            return (JObject)user["ownedScenes"];
        }

        // Seconds the scene stays the account's: -1 for ever, 0 not (or no longer) unlocked.
        private static long SceneLeft(JObject user, string id)
        {
            JToken until = OwnedScenes(user)[id];
            if (until == null || (long)until == -1)
            {
                return until == null ? 0 : -1;
            }
            return Math.Max(0, (long)until - DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        // The scene the account uses; one whose time has run out gives way to the one every account starts with.
        private string UsingScene(JObject user)
        {
            if (SceneLeft(user, (string)user["scene"]) == 0)
            {
                user["scene"] = (string)_world["player"]["scene"];
            }
            return (string)user["scene"];
        }
    }
}
