// The game server stand-in: personal info (own and others'): game stats, records, roles shown, the system head, the refuse-outcome
// setting and the cost of table props, answered from the accounts and world.json's info section (people who are no accounts).
// modify_base_info is answered in Apis.Lobby.cs, add_friend in Apis.Friend.cs.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeOutcomeRefused = "1535";   // get_user_base_outcome_info: the player keeps the records to themself

        private void RegisterInfo()
        {
            // user.direct / baseinfo
            _handlers["self_game_info"] = call => call.Reply = GameInfo(call.User);
            _handlers["other_game_info"] = OtherGameInfo;
            _handlers["other_base_info"] = OtherBaseInfo;
            _handlers["modify_sys_head"] = ModifySysHead;
            _handlers["get_user_base_outcome_info"] = GetUserBaseOutcomeInfo;
            _handlers["is_refuse_outcome"] = call => call.Reply = new JObject { ["a"] = ((int?)call.User["refuseOutcome"] ?? 0).ToString() };
            _handlers["set_base_outcome_refuse_status"] = SetBaseOutcomeRefuseStatus;
            // bag.direct / bag
            _handlers["get_user_base_role_info"] = GetUserBaseRoleInfo;
            _handlers["query_other_role"] = QueryOtherRole;
            _handlers["get_inter_prop_info"] = GetInterPropInfo;
        }

        // The info of a person by id: an account, or world.json's info.others (an empty entry for a person it doesn't list).
        private JToken InfoOf(string id)
        {
            JObject account = _world.FindById(id);
            if (account != null)
            {
                return account;
            }
            return _world["info"]["others"][id] ?? new JObject();
        }

        // A person who is no account, as the lists of world.json know them (friends, friend requests, table bots).
        private JToken StandInPerson(string id)
        {
            return FindPerson((JArray)_world["friends"], id) ?? FindPerson((JArray)_world["friendRequests"], id)
                ?? FindPerson((JArray)_world["table"]["bots"], id);
        }

        // UserGameInfo {a games, b win rate "N%", c biggest win}
        private static JObject GameInfo(JToken info)
        {
            int games = (int?)info["games"] ?? 0;
            int wins = (int?)info["wins"] ?? 0;
            return new JObject
            {
                ["a"] = games.ToString(),
                ["b"] = (games == 0 ? 0 : wins * 100 / games) + "%",
                ["c"] = ((long?)info["bigWin"] ?? 0).ToString(),
            };
        }

        // other_game_info: UserID p {a id} -> UserGameInfo
        private void OtherGameInfo(ApiCall call)
        {
            string id = call.Param("a");
            if (_world.FindById(id) == null && StandInPerson(id) == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.Reply = GameInfo(InfoOf(id));
        }

        // other_base_info: UserID p {a id} -> OtherBaseInfo {UserBaseInfo keys, l "1" friend, m "1" asked to be friends, n "1" takes requests, o account type}
        private void OtherBaseInfo(ApiCall call)
        {
            string id = call.Param("a");
            JObject account = _world.FindById(id);
            JToken person = StandInPerson(id);
            if (account == null && person == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JObject reply;
            bool refuses = false;
            bool asked = false;
            if (account != null)
            {
                reply = BaseInfo(account);
                JObject data = FriendData(account);
                refuses = (int)data["friendRefuse"] == 1;
                asked = FindPerson((JArray)data["friendRequests"], (string)call.User["id"]) != null;
            }
            else
            {
                int level = (int?)person["level"] ?? 1;
                reply = new JObject
                {
                    ["a"] = id,
                    ["b"] = (string)person["name"],
                    ["c"] = (string)person["sex"],
                    ["d"] = (string)person["head"],
                    ["e"] = person["coins"].ToString(),
                    ["f"] = "0",
                    ["g"] = new JObject { ["a"] = level.ToString(), ["b"] = "0", ["c"] = _world.MaxExp(level).ToString() },
                    ["h"] = "",
                    ["i"] = "",
                    ["j"] = "0",
                    ["k"] = "1",
                };
            }
            reply["l"] = Flag(FindPerson((JArray)FriendData(call.User)["friendList"], id) != null);
            reply["m"] = Flag(asked);
            reply["n"] = Flag(!refuses);
            reply["o"] = account != null ? ((string)account["loginType"] ?? "0") : Flag(person["facebook"] != null && (bool)person["facebook"]);
            call.Reply = reply;
        }

        // modify_sys_head: UserAvatar p {a "SystemAvatarN.png"}; the head becomes defaultavatar/SystemAvatarN.png (as the client shows it)
        private void ModifySysHead(ApiCall call)
        {
            string avatar = call.Param("a");
            if (!avatar.StartsWith("SystemAvatar") || !avatar.EndsWith(".png"))
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.User["head"] = "defaultavatar/" + avatar;
        }

        // get_user_base_outcome_info: PersonalRecordInfoParam p {a id} -> {a [PersonalGameRecordInfo {a win type, b chips won, c small blind,
        // d role image, e role level, f role star, g "1" experience role}]}; another's records kept to themself -> 1535
        private void GetUserBaseOutcomeInfo(ApiCall call)
        {
            string id = call.Param("a");
            JToken info = InfoOf(id);
            if (id != (string)call.User["id"] && ((int?)info["refuseOutcome"] ?? 0) == 1)
            {
                call.Fail(CodeOutcomeRefused);
                return;
            }
            JArray list = new JArray();
            foreach (JToken record in (JArray)info["records"] ?? new JArray())
            {
                JToken role = FindIn("roles", (string)record["role"]);
                list.Add(new JObject
                {
                    ["a"] = record["winType"].ToString(),
                    ["b"] = record["winChips"].ToString(),
                    ["c"] = record["blind"].ToString(),
                    ["d"] = role != null ? (string)role["img"] : "",
                    ["e"] = record["level"].ToString(),
                    ["f"] = record["star"].ToString(),
                    ["g"] = record["experience"].ToString(),
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // set_base_outcome_refuse_status: UserRefuseOutComeCfg p {a "1" refuse}
        private void SetBaseOutcomeRefuseStatus(ApiCall call)
        {
            string refuse = call.Param("a");
            if (refuse != "0" && refuse != "1")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.User["refuseOutcome"] = int.Parse(refuse);
        }

        // get_user_base_role_info: PersonalRoleDetailInfoParam p {a id} -> {a [PersonalRoleDetailInfo {a role id, b skin, c name, d level,
        // e star, f using time, g image, h "1" in use, i EM_RoleOwnState: 0 own, 1 experience}]}
        private void GetUserBaseRoleInfo(ApiCall call)
        {
            JToken info = InfoOf(call.Param("a"));
            JArray owned = (JArray)(info["ownedRoles"] ?? info["roles"]) ?? new JArray();
            string using_ = (string)info["role"];
            JArray list = new JArray();
            foreach (JToken role in _world["roles"])
            {
                string id = (string)role["id"];
                if (!owned.Any(r => (string)r == id))
                {
                    continue;
                }
                // the level and star of the role's group as the account grew it (level 1 before any growth); owned roles are for ever
                JToken group = GroupOfRole(id);
                JToken growth = group == null ? null : info["roleGroups"]?[(string)group["id"]];
                list.Add(new JObject
                {
                    ["a"] = id,
                    ["b"] = "",
                    ["c"] = (string)role["name"],
                    ["d"] = (growth?["level"] ?? 1).ToString(),
                    ["e"] = (growth?["star"] ?? 0).ToString(),
                    ["f"] = "0",
                    ["g"] = (string)role["img"],
                    ["h"] = Flag(id == using_),
                    ["i"] = "0",
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // query_other_role: FriendRoleInfo p {a id} -> TFBaseRoleInfo of the role in use
        private void QueryOtherRole(ApiCall call)
        {
            JToken role = FindIn("roles", (string)InfoOf(call.Param("a"))["role"]);
            call.Reply = role == null ? new JObject() : RoleInfo(role, true);
        }

        // get_inter_prop_info: GetPropCostInfoParam p {a small blind} -> PropCostInfo {a free uses, b chips a use costs}
        private void GetInterPropInfo(ApiCall call)
        {
            JToken prop = _world["info"]["interProp"];
            long.TryParse(call.Param("a"), out long blind);
            call.Reply = new JObject
            {
                ["a"] = prop["freeCount"].ToString(),
                ["b"] = (blind * (long)prop["chipsPerBlind"]).ToString(),
            };
        }
    }
}
