// The game server stand-in: the HTTP APIs the client calls, one method an API, answered with the short keys its models read (stands in for the game's API servers).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeOk = "0";
        public const string CodeBadParameter = "3";     // LoginMainMediator: "LoginParameterError"
        public const string CodeTokenInvalid = "401";   // as the socket's kickout type 401: log in again
        public const string CodeUnknownApi = "404";
        public const string CodeNotInGame = "1701";     // ak_apply_game_status: the player is not in a game
        public const string CodeMaintenance = "405";    // login: the server is under maintenance
        public const string CodeUpdateNeeded = "406";   // login: the client's version is no longer served

        private readonly World _world;
        private readonly int _httpPort;
        private readonly int _tcpPort;
        private readonly Dictionary<string, Action<ApiCall>> _handlers = new Dictionary<string, Action<ApiCall>>();

        // Socket push to a user's connections (userId, command, json), set by GameServer.
        public Func<string, string, string, bool> Push { get; set; }

        // What the parts push to a user whose socket has just authenticated (added by their Register<Part>).
        private readonly List<Action<JObject>> _connected = new List<Action<JObject>>();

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
            _handlers["get_login_reward_time"] = GetLoginRewardTime;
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

            // each part of the game answers its own APIs (Apis.<Part>.cs)
            RegisterRecord();
            RegisterSettings();
            RegisterLobby();
            RegisterActivity();
            RegisterTable();
            RegisterShop();
            RegisterSignIn();
            RegisterFriend();
            RegisterChest();
            RegisterMessage();
            RegisterRooms();
            RegisterInfo();
            RegisterRoom();
            RegisterBag();
            RegisterRole();
            RegisterServices();
            RegisterPropShop();
        }

        // A user's socket has authenticated: each part pushes what the client hears on connecting.
        public void Connected(string userId)
        {
            JObject user = _world.FindById(userId);
            if (user == null)
            {
                return;
            }
            foreach (Action<JObject> connected in _connected)
            {
                connected(user);
            }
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

        // login: LoginRequestParameter p {a account (the guest's is the device code), c ad id, n name, d device code,
        // t type "0" guest / "1" Facebook, p platform, v version, b device model, w net, x/y screen, o os, h Facebook head, s Facebook sex}
        // -> LoginResponseParameter {k token, n "1" new, u user id, a upgrade Facebook friends, b load recall award,
        // d game logic report, e fps report, c latest version, f update text, g stop-serving text}; forbidden: code 401 {u, r reason, t until (0 for ever)}
        private void Login(ApiCall call)
        {
            string type = call.Param("t") == "" ? "0" : call.Param("t");
            string key = type == "0" && call.Param("d") != "" ? call.Param("d") : call.Param("a");
            if (key == "")
            {
                call.Fail(CodeBadParameter);
                return;
            }

            // A client older than the lowest version served must update first (406: the forced UpdateAnnounceView);
            // while the server is under maintenance no one logs in (405: its notice in a ConfirmWindow).
            JToken server = _world["server"];
            if (OlderVersion(call.Param("v"), (string)server["minVersion"]))
            {
                call.Code = CodeUpdateNeeded;
                call.Reply = new JObject { ["c"] = (string)server["latestVersion"], ["f"] = (string)server["updateContent"] };
                return;
            }
            if ((string)server["maintenance"] != "")
            {
                call.Code = CodeMaintenance;
                call.Reply = new JObject { ["g"] = (string)server["maintenance"] };
                return;
            }

            JObject user = _world.FindByLogin(type, key);
            bool isNew = user == null;
            if (isNew)
            {
                user = _world.CreateAccount(type, key, call.Param("n"));
                if (type == "1")
                {
                    if (call.Param("h") != "")
                    {
                        user["head"] = call.Param("h");
                    }
                    if (call.Param("s") != "")
                    {
                        user["sex"] = call.Param("s");
                    }
                }
            }
            call.User = user;

            JObject p = new JObject();
            p["u"] = (string)user["id"];
            if ((string)user["forbidden"] != "")
            {
                p["r"] = (string)user["forbidden"];
                p["t"] = user["forbiddenUntil"].ToString();
                call.Code = "401";
                call.Reply = p;
                return;
            }

            // Days away since the last login: a long absence brings the recall award (get_recall_login_reward).
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string last = (string)user["lastLogin"];
            int away = last == "" ? 0 : (DateTime.Today - DateTime.Parse(last, CultureInfo.InvariantCulture)).Days;
            user["awayDays"] = away;
            user["lastLogin"] = today;

            p["k"] = (string)user["token"];
            p["n"] = Flag(isNew);
            p["a"] = "0";
            bool recall = !isNew && away >= (int)_world["recallReward"]["afterDays"];
            if (recall)
            {
                // the recall award comes with the login that brings it: get_recall_login_reward shows what was given
                GiveCoins(user, (long)_world["recallReward"]["coins"]);
            }
            p["b"] = Flag(recall);
            p["d"] = Flag((bool)server["gameLogicSwitch"]);
            p["e"] = Flag((bool)server["fpsSwitch"]);
            p["c"] = (string)server["latestVersion"];
            p["f"] = (string)server["updateContent"];
            p["g"] = (string)server["stopServing"];
            call.Reply = p;
        }

        // Dotted versions compared number by number ("1.9.0" is older than "1.10.0"); an empty one is not older.
        private static bool OlderVersion(string version, string than)
        {
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(than))
            {
                return false;
            }
            string[] a = version.TrimStart('v', 'V').Split('.');
            string[] b = than.TrimStart('v', 'V').Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x, y;
                int.TryParse(i < a.Length ? a[i] : "0", out x);
                int.TryParse(i < b.Length ? b[i] : "0", out y);
                if (x != y)
                {
                    return x < y;
                }
            }
            return false;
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

        // get_host_config -> HostConfigInfo {a api, b image get, c image post, d payment, e ugw (socket ip:port)}
        private void GetHostConfig(ApiCall call)
        {
            call.Reply = new JObject
            {
                ["a"] = _world.Host("api", _httpPort, _tcpPort),
                ["b"] = _world.Host("imageGet", _httpPort, _tcpPort),
                ["c"] = _world.Host("imagePost", _httpPort, _tcpPort),
                ["d"] = _world.Host("payment", _httpPort, _tcpPort),
                ["e"] = _world.Host("ugw", _httpPort, _tcpPort),
            };
        }

        // get_url_config -> AppConfigPackageInfo {a app store, b app store web, c fan page app, d fan page web, e share}
        // (AppConfigPackageInfo is not written yet: keys to check against its FromDictionary)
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

        // get_reg_reward_info -> RegistRewardInfo {a "1" an award to take today, b today's award day (1-based), c role id, d role name,
        // e role text, f role image, g [CommonRewardInfo of each day], h [each day's valid time, "0" for ever]}
        private void GetRegRewardInfo(ApiCall call)
        {
            JToken table = _world["registerReward"];
            JArray days = (JArray)table["days"];
            JToken role = FindIn("roles", (string)table["role"]);
            int taken = (int)call.User["regRewardDays"];
            int sinceRegister = (DateTime.Today - DateTime.Parse((string)call.User["registered"], CultureInfo.InvariantCulture)).Days + 1;

            JArray rewards = new JArray();
            JArray valid = new JArray();
            foreach (JToken day in days)
            {
                rewards.Add(Reward(day));
                valid.Add(day["valid"].ToString());
            }
            call.Reply = new JObject
            {
                ["a"] = Flag(taken < sinceRegister && RegRewardDue(call.User)),
                ["b"] = Math.Min(taken + 1, days.Count).ToString(),
                ["c"] = role == null ? "" : (string)role["id"],
                ["d"] = role == null ? "" : (string)role["name"],
                ["e"] = role == null ? "" : (string)role["desc"],
                ["f"] = (string)table["img"],
                ["g"] = rewards,
                ["h"] = valid,
            };
        }

        // finish_guide: GuideData p {a the guide stages done, ENoviceGuideStage bits}: the stages are added to the player's guide state
        // (UserBaseInfo j), which the next login takes over (LoginMainMediator.OnLoadRequiredFinish).
        private void FinishGuide(ApiCall call)
        {
            int step;
            if (!int.TryParse(call.Param("a"), out step) || step < 0)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.User["guideState"] = (int)call.User["guideState"] | step;
        }

        // finish_op_guide: the new player has come in once (UserBaseInfo k "1"): the Guide scene, whose gift box shows
        // the chips the player starts with, is not shown again.
        private void FinishOpGuide(ApiCall call)
        {
            call.User["noviceAward"] = 1;
        }

        // get_signin_reward_info -> SignInDetailInfoResponse {a coins, b [yesterday, today, tomorrow: SignInDaysAward (Apis.SignIn.cs)]},
        // the three days SignInDaysListView shows in its Yesterday/Today/Tomorrow places.
        private void GetSigninRewardInfo(ApiCall call)
        {
            JArray list = new JArray { SigninDay(call.User, -1), SigninDay(call.User, 0), SigninDay(call.User, 1) };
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
                ["c"] = SigninFreeSpins(call.User).ToString(),
                ["d"] = signin["spinCost"].ToString(),
                ["e"] = awards,
                ["f"] = signin["multiSpinCount"].ToString(),
                ["g"] = signin["multiSpinCost"].ToString(),
            };
        }

        // get_recall_login_reward -> RecallAwardInfo {a days away, b coins, c image}
        private void GetRecallLoginReward(ApiCall call)
        {
            JToken recall = _world["recallReward"];
            call.Reply = new JObject
            {
                ["a"] = call.User["awayDays"].ToString(),
                ["b"] = recall["coins"].ToString(),
                ["c"] = (string)recall["img"],
            };
        }

        // get_login_reward_time -> LoginAwardInfo {a awards left today, b seconds until the next one can be taken}
        private void GetLoginRewardTime(ApiCall call)
        {
            JToken table = _world["loginReward"];
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            if ((string)call.User["loginRewardDay"] != today)
            {
                call.User["loginRewardDay"] = today;
                call.User["loginRewardTaken"] = 0;
                call.User["loginRewardNext"] = 0;
            }
            int left = Math.Max(0, (int)table["timesPerDay"] - (int)call.User["loginRewardTaken"]);
            long wait = left == 0 ? 0 : Math.Max(0, (long)call.User["loginRewardNext"] - DateTimeOffset.Now.ToUnixTimeSeconds());
            call.Reply = new JObject { ["a"] = left.ToString(), ["b"] = wait.ToString() };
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

        // goods_notice_page -> AdvertiseListResponse {a [AdvertiseInfo {a image, b jump event id}]}
        private void GoodsNoticePage(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken ad in _world["goods"]["advertises"])
            {
                list.Add(new JObject { ["a"] = (string)ad["img"], ["b"] = ad["jumpEventId"].ToString() });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // goods_switch -> ShopRoleSwitch, which reads no key: an empty object (a missing "p" would fail its parse).
        private void GoodsSwitch(ApiCall call)
        {
            call.Reply = new JObject();
        }

        // gashapon_info -> NiudanInfoList {a [NiudanInfo {a id, b money type 1 chips / 2 diamonds, c once price, d ten price, e "1" free now,
        // f free left, g seconds to free, h free interval, i least reward, j level 1..3}]}; the free spins are the account's (Apis.PropShop.cs)
        private void GashaponInfo(ApiCall call)
        {
            JArray eggs = new JArray();
            foreach (JToken egg in _world["gashapon"])
            {
                JObject state = EggState(call.User, egg);
                int free = (int)state["left"];
                long wait = EggWait(state);
                eggs.Add(new JObject
                {
                    ["a"] = (string)egg["id"],
                    ["b"] = egg["moneyType"].ToString(),
                    ["c"] = egg["oncePrice"].ToString(),
                    ["d"] = egg["tenPrice"].ToString(),
                    ["e"] = Flag(free > 0 && wait == 0),
                    ["f"] = free.ToString(),
                    ["g"] = wait.ToString(),
                    ["h"] = egg["freeInterval"].ToString(),
                    ["i"] = egg["rewardMin"].ToString(),
                    ["j"] = egg["level"].ToString(),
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

        // get_using_scene -> UsingThemeSceneParameter {a ThemeSceneInfo}
        private void GetUsingScene(ApiCall call)
        {
            JToken scene = FindIn("scenes", UsingScene(call.User));
            if (scene == null)
            {
                call.Reply = new JObject();
                return;
            }
            call.Reply = new JObject { ["a"] = SceneInfo(scene, true, true, SceneLeft(call.User, (string)scene["id"])) };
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

        // UserBaseInfo {a id, b name, c sex, d head, e coins, f diamonds, g UserLevelInfo {a level, b exp, c max exp}, h sign, i address, j guide state, k novice award}
        private JObject BaseInfo(JObject user)
        {
            int level = (int)user["level"];
            return new JObject
            {
                ["a"] = (string)user["id"],
                ["b"] = (string)user["name"],
                ["c"] = (string)user["sex"],
                ["d"] = (string)user["head"],
                ["e"] = user["coins"].ToString(),
                ["f"] = user["diamonds"].ToString(),
                ["g"] = new JObject { ["a"] = level.ToString(), ["b"] = user["exp"].ToString(), ["c"] = _world.MaxExp(level).ToString() },
                ["h"] = (string)user["sign"],
                ["i"] = (string)user["address"],
                ["j"] = user["guideState"].ToString(),
                ["k"] = user["noviceAward"].ToString(),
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

        // ThemeSceneInfo {a id, b image, c seconds left (-1 for ever), d "1" experience (unlocked for a time), e name, f "1" unlocked, g "1" in use,
        // h unlock by 1 money / 2 activity, i money 1 chips / 2 diamonds, j [{a seconds (-1 for ever), b price, c discount percent}],
        // k activity name, l activity text}
        private JObject SceneInfo(JToken scene, bool unlocked, bool inUse, long left = -1)
        {
            JArray sells = new JArray();
            foreach (JToken sell in scene["sells"])
            {
                sells.Add(new JObject
                {
                    ["a"] = sell["seconds"].ToString(),
                    ["b"] = sell["price"].ToString(),
                    ["c"] = sell["discount"].ToString(),
                });
            }
            return new JObject
            {
                ["a"] = (string)scene["id"],
                ["b"] = (string)scene["img"],
                ["c"] = left.ToString(),
                ["d"] = Flag(left > 0),
                ["e"] = (string)scene["name"],
                ["f"] = Flag(unlocked),
                ["g"] = Flag(inUse),
                ["h"] = scene["unlockType"].ToString(),
                ["i"] = scene["moneyType"].ToString(),
                ["j"] = sells,
                ["k"] = (string)scene["activityName"],
                ["l"] = (string)scene["activityDesc"],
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

        // CommonRewardInfo {a type, b count, c image, d image id, e text, f material level, g role card type, h role card time, i role card rounds}
        private JObject Reward(JToken reward)
        {
            return new JObject
            {
                ["a"] = (string)reward["type"],
                ["b"] = reward["count"].ToString(),
                ["c"] = (string)reward["img"],
                ["d"] = (string)reward["imgId"] ?? "",
                ["e"] = (string)reward["desc"] ?? "",
                ["f"] = ((int?)reward["matLevel"] ?? 0).ToString(),
                ["g"] = ((int?)reward["roleCardType"] ?? 0).ToString(),
                ["h"] = ((int?)reward["roleCardTime"] ?? 0).ToString(),
                ["i"] = ((int?)reward["roleCardRounds"] ?? 0).ToString(),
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
