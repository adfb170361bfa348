// The game server stand-in: the HTTP APIs the client calls, one method an API, answered with the short keys its models read (stands in for the game's API servers).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Apis
    {
        public const string CodeOk = "0";
        public const string CodeBadParameter = "3";     // LoginMainMediator: "LoginParameterError"
        public const string CodeTokenInvalid = "401";   // as the socket's kickout type 401: log in again
        public const string CodeUnknownApi = "404";
        public const string CodeNotInGame = "1701";     // ak_apply_game_status: the player is not in a game

        private readonly World _world;
        private readonly int _httpPort;
        private readonly int _tcpPort;
        private readonly Dictionary<string, Action<ApiCall>> _handlers = new Dictionary<string, Action<ApiCall>>();

        // APIs answered without a valid token.
        private readonly HashSet<string> _noToken = new HashSet<string> { "login", "is_fb_trouble", "get_host_config", "get_url_config", "get_loading_tips" };

        public Apis(World world, int httpPort, int tcpPort)
        {
            _world = world;
            _httpPort = httpPort;
            _tcpPort = tcpPort;

            // login.direct / login
            _handlers["login"] = Login;
            _handlers["is_fb_trouble"] = IsFbTrouble;
            // user.direct / baseinfo, user.status
            _handlers["self_base_info"] = SelfBaseInfo;
            _handlers["get_host_config"] = GetHostConfig;
            _handlers["get_url_config"] = GetUrlConfig;
            _handlers["get_loading_tips"] = GetLoadingTips;
            _handlers["module_disable"] = ModuleDisable;
            _handlers["get_reg_reward_info"] = GetRegRewardInfo;
            _handlers["finish_guide"] = FinishGuide;
            // freecoins.direct / freecoins
            _handlers["finish_op_guide"] = FinishOpGuide;
            _handlers["get_signin_reward_info"] = GetSigninRewardInfo;
            _handlers["get_signin_spin_info"] = GetSigninSpinInfo;
            _handlers["get_recall_login_reward"] = GetRecallLoginReward;
            // goods.direct / goods
            _handlers["goods_hall_offer"] = GoodsHallOffer;
            _handlers["is_open_self_pay"] = IsOpenSelfPay;
            _handlers["goods_notice_page"] = GoodsNoticePage;
            _handlers["goods_switch"] = GoodsSwitch;
            // bag.direct / bag
            _handlers["gashapon_info"] = GashaponInfo;
            _handlers["query_using_role"] = QueryUsingRole;
            _handlers["is_have_new_msg"] = IsHaveNewMsg;
            _handlers["role_growth_config"] = RoleGrowthConfig;
            _handlers["get_using_scene"] = GetUsingScene;
            // match.direct / ak.game.match
            _handlers["ak_apply_game_status"] = AkApplyGameStatus;
        }

        public bool Knows(string name)
        {
            return _handlers.ContainsKey(name);
        }

        public void Handle(ApiCall call)
        {
            Action<ApiCall> handler;
            if (string.IsNullOrEmpty(call.Name) || !_handlers.TryGetValue(call.Name, out handler))
            {
                call.Fail(CodeUnknownApi);
                return;
            }
            call.User = _world.FindByToken(call.Token);
            if (call.User == null && !_noToken.Contains(call.Name))
            {
                call.Fail(CodeTokenInvalid);
                return;
            }
            handler(call);
        }

        // login: p {a account, d device code, t type "0" guest / "1" Facebook, n name, ...} -> LoginResponseParameter
        private void Login(ApiCall call)
        {
            string type = call.Param("t") == "" ? "0" : call.Param("t");
            string key = type == "0" && call.Param("d") != "" ? call.Param("d") : call.Param("a");
            if (key == "")
            {
                call.Fail(CodeBadParameter);
                return;
            }

            JObject user = _world.FindByLogin(type, key);
            bool isNew = user == null;
            if (isNew)
            {
                user = _world.CreateAccount(type, key, call.Param("n"));
            }
            call.User = user;

            JToken server = _world["server"];
            JObject p = new JObject();
            p["u"] = (string)user["id"];
            if ((string)user["forbidden"] != "")
            {
                p["r"] = (string)user["forbidden"];
                p["t"] = "0";
                call.Code = "401";
                call.Reply = p;
                return;
            }
            p["k"] = (string)user["token"];
            p["n"] = Flag(isNew);
            p["a"] = "0";
            p["b"] = "0";
            p["d"] = Flag((bool)server["gameLogicSwitch"]);
            p["e"] = Flag((bool)server["fpsSwitch"]);
            p["c"] = (string)server["latestVersion"];
            p["f"] = (string)server["updateContent"];
            p["g"] = (string)server["stopServing"];
            call.Reply = p;
        }

        // is_fb_trouble -> FBLoginTrouble {a}
        private void IsFbTrouble(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = Flag((bool)_world["server"]["fbTrouble"]) };
        }

        // self_base_info -> UserBaseInfo
        private void SelfBaseInfo(ApiCall call)
        {
            call.Reply = BaseInfo(call.User);
        }

        // get_host_config -> HostConfigInfo {a api, b ugw (socket host:port), c image get, d image post, e payment}
        private void GetHostConfig(ApiCall call)
        {
            call.Reply = new JObject
            {
                ["a"] = _world.Host("api", _httpPort, _tcpPort),
                ["b"] = _world.Host("ugw", _httpPort, _tcpPort),
                ["c"] = _world.Host("imageGet", _httpPort, _tcpPort),
                ["d"] = _world.Host("imagePost", _httpPort, _tcpPort),
                ["e"] = _world.Host("payment", _httpPort, _tcpPort),
            };
        }

        // get_url_config -> AppConfigPackageInfo {a app store, b app store web, c fan page app, d fan page web, e share}
        private void GetUrlConfig(ApiCall call)
        {
            JToken urls = _world["urls"];
            call.Reply = new JObject
            {
                ["a"] = (string)urls["appStore"],
                ["b"] = (string)urls["appStoreWebView"],
                ["c"] = (string)urls["facebookFanApp"],
                ["d"] = (string)urls["facebookFanWeb"],
                ["e"] = (string)urls["facebookShare"],
            };
        }

        // get_loading_tips -> LoadingTipsApi {a [tips]}
        private void GetLoadingTips(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = _world["loadingTips"].DeepClone() };
        }

        // module_disable -> RewardDisableResponse {a sign-in award disabled}
        private void ModuleDisable(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = Flag((bool)_world["modules"]["signinAwardDisabled"]) };
        }

        // get_reg_reward_info -> RegistRewardInfo {a has award, b award day, c image, d [rewards], e [valid time texts]}
        private void GetRegRewardInfo(ApiCall call)
        {
            JToken table = _world["registerReward"];
            JArray days = (JArray)table["days"];
            int taken = (int)call.User["regRewardDays"];
            int sinceRegister = (DateTime.Today - DateTime.Parse((string)call.User["registered"], CultureInfo.InvariantCulture)).Days + 1;

            JArray rewards = new JArray();
            JArray texts = new JArray();
            foreach (JToken day in days)
            {
                rewards.Add(Reward(day));
                texts.Add((string)day["desc"]);
            }
            call.Reply = new JObject
            {
                ["a"] = Flag(taken < days.Count && taken < sinceRegister),
                ["b"] = Math.Min(taken + 1, days.Count).ToString(),
                ["c"] = (string)table["img"],
                ["d"] = rewards,
                ["e"] = texts,
            };
        }

        // finish_guide: p {a guide step} (GuideData)
        private void FinishGuide(ApiCall call)
        {
            int step;
            if (!int.TryParse(call.Param("a"), out step))
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (step > (int)call.User["guideState"])
            {
                call.User["guideState"] = step;
            }
        }

        // finish_op_guide: the player has come in once; the novice award is given the first time.
        private void FinishOpGuide(ApiCall call)
        {
            if ((int)call.User["noviceAward"] == 0)
            {
                call.User["noviceAward"] = 1;
                call.User["coins"] = (long)call.User["coins"] + (long)_world["noviceAwardCoins"];
            }
        }

        // get_signin_reward_info -> SignInDetailInfoResponse {a coins, b [{a day time, b status 1 later / 2 taken / 3 take today, c total, d basic, e added, f day number, g 0 last day, h image}]}
        private void GetSigninRewardInfo(ApiCall call)
        {
            JArray table = (JArray)_world["signin"]["days"];
            DateTime today = DateTime.Today;
            string last = (string)call.User["signinLast"];
            bool signedToday = last == today.ToString("yyyy-MM-dd");
            bool signedYesterday = last == today.AddDays(-1).ToString("yyyy-MM-dd");
            int streak = signedToday || signedYesterday ? (int)call.User["signinDays"] : 0;
            if (streak >= table.Count && !signedToday)
            {
                streak = 0;
            }
            DateTime first = today.AddDays(signedToday ? 1 - streak : -streak);

            JArray list = new JArray();
            for (int i = 0; i < table.Count; i++)
            {
                JToken day = table[i];
                string status = i < streak ? "2" : (i == streak && !signedToday ? "3" : "1");
                list.Add(new JObject
                {
                    ["a"] = Timestamp(first.AddDays(i).AddHours(12)).ToString(),
                    ["b"] = status,
                    ["c"] = ((long)day["coins"] + (long)day["add"]).ToString(),
                    ["d"] = day["coins"].ToString(),
                    ["e"] = day["add"].ToString(),
                    ["f"] = (i + 1).ToString(),
                    ["g"] = i == table.Count - 1 ? "0" : "1",
                    ["h"] = (string)day["img"],
                });
            }
            call.Reply = new JObject { ["a"] = call.User["coins"].ToString(), ["b"] = list };
        }

        // get_signin_spin_info -> SignInSpineInfoResponse {c free spins, d spin cost, e [{i id, a type, b name, c image, d image id, e role/prop id, f time, g special, h count}], f multi count, g multi cost}
        private void GetSigninSpinInfo(ApiCall call)
        {
            JToken signin = _world["signin"];
            JArray awards = new JArray();
            foreach (JToken award in signin["spinAwards"])
            {
                awards.Add(new JObject
                {
                    ["i"] = (string)award["id"],
                    ["a"] = (string)award["type"],
                    ["b"] = (string)award["name"],
                    ["c"] = (string)award["img"],
                    ["d"] = (string)award["id"],
                    ["e"] = (string)award["role"] ?? "",
                    ["f"] = ((int?)award["time"] ?? 0).ToString(),
                    ["g"] = (string)award["special"],
                    ["h"] = award["count"].ToString(),
                });
            }
            call.Reply = new JObject
            {
                ["c"] = call.User["freeSpins"].ToString(),
                ["d"] = signin["spinCost"].ToString(),
                ["e"] = awards,
                ["f"] = signin["multiSpinCount"].ToString(),
                ["g"] = signin["multiSpinCost"].ToString(),
            };
        }

        // get_recall_login_reward -> RecallAwardInfo {a coins, b image}
        private void GetRecallLoginReward(ApiCall call)
        {
            JToken recall = _world["recallReward"];
            call.Reply = new JObject { ["a"] = recall["coins"].ToString(), ["b"] = (string)recall["img"] };
        }

        // goods_hall_offer -> ShopDiscountInfo {a discount percent}
        private void GoodsHallOffer(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = _world["goods"]["hallOfferDiscount"].ToString() };
        }

        // is_open_self_pay -> ShopLocalPaySwitch {a open}
        private void IsOpenSelfPay(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = Flag((bool)_world["goods"]["selfPay"]) };
        }

        // goods_notice_page -> AdvertiseListResponse {a [{a id, b image, c jump event id}]}
        private void GoodsNoticePage(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken ad in _world["goods"]["advertises"])
            {
                list.Add(new JObject { ["a"] = (string)ad["id"], ["b"] = (string)ad["img"], ["c"] = ad["jumpEventId"].ToString() });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // goods_switch -> ShopRoleSwitch {a role shop open}
        private void GoodsSwitch(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = Flag((bool)_world["goods"]["roleSwitch"]) };
        }

        // gashapon_info -> NiudanInfoList {a [{a id, b money type 1 chips / 2 diamonds, c once price, d ten price, e free now, f free left, g seconds to free, h free interval, i least reward}]}
        private void GashaponInfo(ApiCall call)
        {
            JArray eggs = new JArray();
            foreach (JToken egg in _world["gashapon"])
            {
                int free = (int)egg["freeCount"];
                eggs.Add(new JObject
                {
                    ["a"] = (string)egg["id"],
                    ["b"] = egg["moneyType"].ToString(),
                    ["c"] = egg["oncePrice"].ToString(),
                    ["d"] = egg["tenPrice"].ToString(),
                    ["e"] = Flag(free > 0),
                    ["f"] = free.ToString(),
                    ["g"] = "0",
                    ["h"] = egg["freeInterval"].ToString(),
                    ["i"] = egg["rewardMin"].ToString(),
                });
            }
            call.Reply = new JObject { ["a"] = eggs };
        }

        // query_using_role -> TFBaseRoleInfo
        private void QueryUsingRole(ApiCall call)
        {
            JToken role = FindIn("roles", (string)call.User["role"]);
            if (role == null)
            {
                call.Reply = new JObject();
                return;
            }
            call.Reply = RoleInfo(role, true);
        }

        // is_have_new_msg -> IsHaveNewMsgApi {a [new role ids], b [new avatar ids], c [role ids that can level up]}
        private void IsHaveNewMsg(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = new JArray(), ["b"] = new JArray(), ["c"] = new JArray() };
        }

        // role_growth_config -> RoleGrowthCfgApi {a [{a skill id, b [{a star, b chance, c [effect ids]}]}]}
        private void RoleGrowthConfig(ApiCall call)
        {
            JArray skills = new JArray();
            foreach (JToken skill in _world["roleGrowth"])
            {
                JArray stars = new JArray();
                foreach (JToken star in skill["stars"])
                {
                    JArray effects = new JArray();
                    foreach (JToken effect in star["effects"])
                    {
                        effects.Add(effect.ToString());
                    }
                    stars.Add(new JObject
                    {
                        ["a"] = star["star"].ToString(),
                        ["b"] = ((double)star["chance"]).ToString(CultureInfo.InvariantCulture),
                        ["c"] = effects,
                    });
                }
                skills.Add(new JObject { ["a"] = (string)skill["skill"], ["b"] = stars });
            }
            call.Reply = new JObject { ["a"] = skills };
        }

        // get_using_scene -> UsingThemeSceneParameter {a {a scene id, b image, c seconds left (-1 for ever), d is experience}}
        private void GetUsingScene(ApiCall call)
        {
            JToken scene = FindIn("scenes", (string)call.User["scene"]);
            if (scene == null)
            {
                call.Reply = new JObject();
                return;
            }
            call.Reply = new JObject
            {
                ["a"] = new JObject { ["a"] = (string)scene["id"], ["b"] = (string)scene["img"], ["c"] = "-1", ["d"] = "0" },
            };
        }

        // ak_apply_game_status -> AKRoomInfo {a room id, b carry min, c carry max, d small blind, e seats, f in room}, or 1701 when not in a game
        private void AkApplyGameStatus(ApiCall call)
        {
            JToken room = FindIn("rooms", (string)call.User["room"]);
            if (room == null)
            {
                call.Fail(CodeNotInGame);
                return;
            }
            call.Reply = RoomInfo(room, true);
        }

        // UserBaseInfo {a id, b name, c sex, d head, e sign, f address, g coins, h diamonds, i {a level, b exp, c max exp}, j novice award, k guide state, l vip}
        private JObject BaseInfo(JObject user)
        {
            int level = (int)user["level"];
            return new JObject
            {
                ["a"] = (string)user["id"],
                ["b"] = (string)user["name"],
                ["c"] = (string)user["sex"],
                ["d"] = (string)user["head"],
                ["e"] = (string)user["sign"],
                ["f"] = (string)user["address"],
                ["g"] = user["coins"].ToString(),
                ["h"] = user["diamonds"].ToString(),
                ["i"] = new JObject { ["a"] = level.ToString(), ["b"] = user["exp"].ToString(), ["c"] = _world.MaxExp(level).ToString() },
                ["j"] = user["noviceAward"].ToString(),
                ["k"] = user["guideState"].ToString(),
                ["l"] = user["vip"].ToString(),
            };
        }

        // TFBaseRoleInfo keys
        private JObject RoleInfo(JToken role, bool owned)
        {
            return new JObject
            {
                ["a"] = (string)role["id"],
                ["b"] = (string)role["name"],
                ["c"] = role["rarity"].ToString(),
                ["d"] = (string)role["price"],
                ["e"] = role["type"].ToString(),
                ["f"] = (string)role["sellPrice"],
                ["g"] = (string)role["desc"],
                ["h"] = Flag((bool)role["man"]),
                ["i"] = (string)role["constellation"],
                ["j"] = (string)role["interest"],
                ["k"] = (string)role["img"],
                ["l"] = (string)role["imgId"],
                ["q"] = "-1",
                ["r"] = "0",
                ["s"] = "",
                ["w"] = (string)role["rewardType"],
                ["y"] = Flag(owned),
                ["z"] = (string)role["discountPrice"],
            };
        }

        // AKRoomInfo keys
        private JObject RoomInfo(JToken room, bool inRoom)
        {
            return new JObject
            {
                ["a"] = (string)room["id"],
                ["b"] = room["carryMin"].ToString(),
                ["c"] = room["carryMax"].ToString(),
                ["d"] = room["smallBlind"].ToString(),
                ["e"] = room["seats"].ToString(),
                ["f"] = Flag(inRoom),
            };
        }

        // CommonRewardInfo {a type, b count, c image, d image id, e text}
        private JObject Reward(JToken reward)
        {
            return new JObject
            {
                ["a"] = (string)reward["type"],
                ["b"] = reward["count"].ToString(),
                ["c"] = (string)reward["img"],
                ["d"] = (string)reward["id"] ?? "",
                ["e"] = (string)reward["desc"] ?? "",
            };
        }

        private JToken FindIn(string section, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (JToken item in _world[section])
            {
                if ((string)item["id"] == id)
                {
                    return item;
                }
            }
            return null;
        }

        private static string Flag(bool value)
        {
            return value ? "1" : "0";
        }

        private static long Timestamp(DateTime localTime)
        {
            return new DateTimeOffset(localTime).ToUnixTimeSeconds();
        }
    }
}
