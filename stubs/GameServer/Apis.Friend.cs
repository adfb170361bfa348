// The game server stand-in: friends — list, delete, requests (accept / refuse, refuse-all setting), friends' messages, recall list,
// and the socket pushes pending_friend / pending_fans_msg_count when those counts change (stands in for the game's fans service).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeSelfFriendsFull = "1002";   // add_friend / accept_friend: "SelfFriendOverLimit"
        public const string CodeOtherFriendsFull = "1003";  // add_friend / accept_friend: "OtherFriendOverLimit"
        public const string CodeFriendRefused = "1004";     // add_friend: the other refuses all requests ("AddFriendFailedTip")

        private void RegisterFriend()
        {
            // user.direct / baseinfo
            _handlers["friend_list"] = FriendList;
            _handlers["pending_friend_list"] = PendingFriendList;
            // fans.direct / fans
            _handlers["del_friend"] = DelFriend;
            _handlers["add_friend"] = AddFriend;
            _handlers["accept_friend"] = AcceptFriend;
            _handlers["refuse_friend"] = RefuseFriend;
            _handlers["get_friend_refuse_status"] = GetFriendRefuseStatus;
            _handlers["set_friend_refuse_status"] = SetFriendRefuseStatus;
            _handlers["get_pending_count"] = GetPendingCount;
            // notice.direct / notice.reader
            _handlers["get_fans_message"] = GetFansMessage;
            _handlers["del_fans_msg"] = DelFansMsg;
            // freecoins.direct / freecoins
            _handlers["get_recall_friend_list"] = GetRecallFriendList;
        }

        // friend_list -> FriendListResponse {a [FriendInfo {a id, b name, c sex, d head, e coins, f state 0 offline / 1 lobby / 2 at a table,
        // g the table's bet, h last online time, i "1" Facebook friend}]}
        private void FriendList(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken friend in FriendData(call.User)["friendList"])
            {
                JToken person = Live(friend);
                bool online = (bool)person["online"];
                long bet = (long)person["roomBet"];
                list.Add(new JObject
                {
                    ["a"] = (string)person["id"],
                    ["b"] = (string)person["name"],
                    ["c"] = (string)person["sex"],
                    ["d"] = (string)person["head"],
                    ["e"] = person["coins"].ToString(),
                    ["f"] = (online ? (bet > 0 ? 2 : 1) : 0).ToString(),
                    ["g"] = bet.ToString(),
                    ["h"] = LastOnline(person).ToString(),
                    ["i"] = Flag((bool)person["facebook"]),
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // pending_friend_list -> FriendApplyList {a [FriendApplyInfo {a id, b name, c sex, d head, e coins, h last online time}]}
        private void PendingFriendList(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken asking in FriendData(call.User)["friendRequests"])
            {
                JToken person = Live(asking);
                list.Add(new JObject
                {
                    ["a"] = (string)person["id"],
                    ["b"] = (string)person["name"],
                    ["c"] = (string)person["sex"],
                    ["d"] = (string)person["head"],
                    ["e"] = person["coins"].ToString(),
                    ["h"] = LastOnline(person).ToString(),
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // del_friend: FriendID p {a friend's id}; a friend who is an account loses this one too.
        private void DelFriend(ApiCall call)
        {
            JObject data = FriendData(call.User);
            JToken friend = FindPerson((JArray)data["friendList"], call.Param("a"));
            if (friend == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            friend.Remove();
            JObject other = _world.FindById((string)friend["id"]);
            if (other != null)
            {
                JToken me = FindPerson((JArray)FriendData(other)["friendList"], (string)call.User["id"]);
                if (me != null)
                {
                    me.Remove();
                }
            }
        }

        // add_friend: AKApplyAddFriendInfo p {a the one asked, b the asker (self), c the one's name, d room id}.
        // The request waits in the other account's requests (pushed as pending_friend), unless that one refuses all requests.
        private void AddFriend(ApiCall call)
        {
            string toId = call.Param("a");
            JObject data = FriendData(call.User);
            if (toId == "" || toId == (string)call.User["id"])
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (FindPerson((JArray)data["friendList"], toId) != null)
            {
                return;
            }
            if (((JArray)data["friendList"]).Count >= (int)_world["friendLimit"])
            {
                call.Fail(CodeSelfFriendsFull);
                return;
            }
            JObject other = _world.FindById(toId);
            if (other == null)
            {
                // a stand-in person of world.json (friends, requests, table bots): nobody is there to answer the request
                if (StandInPerson(toId) == null)
                {
                    call.Fail(CodeBadParameter);
                }
                return;
            }
            JObject otherData = FriendData(other);
            if ((int)otherData["friendRefuse"] == 1)
            {
                call.Fail(CodeFriendRefused);
                return;
            }
            if (((JArray)otherData["friendList"]).Count >= (int)_world["friendLimit"])
            {
                call.Fail(CodeOtherFriendsFull);
                return;
            }
            JArray requests = (JArray)otherData["friendRequests"];
            if (FindPerson(requests, (string)call.User["id"]) == null)
            {
                requests.Add(PersonOf(call.User));
                PushPendingFriend(other);
            }
        }

        // accept_friend: FriendID p {a the asker's id}; both become friends, and an asker who is an account gets a message.
        private void AcceptFriend(ApiCall call)
        {
            JObject data = FriendData(call.User);
            JToken asking = FindPerson((JArray)data["friendRequests"], call.Param("a"));
            if (asking == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JObject other = _world.FindById((string)asking["id"]);
            if (((JArray)data["friendList"]).Count >= (int)_world["friendLimit"])
            {
                call.Fail(CodeSelfFriendsFull);
                return;
            }
            if (other != null && ((JArray)FriendData(other)["friendList"]).Count >= (int)_world["friendLimit"])
            {
                call.Fail(CodeOtherFriendsFull);
                return;
            }
            asking.Remove();
            if (FindPerson((JArray)data["friendList"], (string)asking["id"]) == null)
            {
                ((JArray)data["friendList"]).Add(asking);
            }
            PushPendingFriend(call.User);
            if (other != null)
            {
                JObject otherData = FriendData(other);
                if (FindPerson((JArray)otherData["friendList"], (string)call.User["id"]) == null)
                {
                    ((JArray)otherData["friendList"]).Add(PersonOf(call.User));
                }
                JToken mine = FindPerson((JArray)otherData["friendRequests"], (string)call.User["id"]);
                if (mine != null)
                {
                    mine.Remove();
                    PushPendingFriend(other);
                }
                AddFansMessage(other, "Friend", string.Format("<color=#CE7b04FF>{0}</color> accepted your friend request", (string)call.User["name"]));
            }
        }

        // refuse_friend: FriendID p {a the asker's id}
        private void RefuseFriend(ApiCall call)
        {
            JToken asking = FindPerson((JArray)FriendData(call.User)["friendRequests"], call.Param("a"));
            if (asking == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            asking.Remove();
            PushPendingFriend(call.User);
        }

        // get_friend_refuse_status -> GetNoAcceptApplyResponse {a 1 refuse all requests / 0 accept them}
        private void GetFriendRefuseStatus(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = FriendData(call.User)["friendRefuse"].ToString() };
        }

        // set_friend_refuse_status: NoAcceptApply p {a "1" refuse all new requests / "0" accept them}
        private void SetFriendRefuseStatus(ApiCall call)
        {
            string status = call.Param("a");
            if (status != "0" && status != "1")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            FriendData(call.User)["friendRefuse"] = int.Parse(status);
        }

        // get_pending_count -> MessageFriend {a requests waiting}
        private void GetPendingCount(ApiCall call)
        {
            call.Reply = new JObject { ["a"] = ((JArray)FriendData(call.User)["friendRequests"]).Count.ToString() };
        }

        // get_fans_message -> FriendMessageListData {a [FriendMessageInfo {a id, b icon, c title, d content, e time}]}, newest first; all are read then.
        private void GetFansMessage(ApiCall call)
        {
            JArray messages = (JArray)FriendData(call.User)["fansMessages"];
            JArray list = new JArray();
            bool hadUnread = false;
            foreach (JToken message in messages)
            {
                hadUnread |= !(bool)message["read"];
                message["read"] = true;
                list.Add(new JObject
                {
                    ["a"] = (string)message["id"],
                    ["b"] = (string)message["icon"],
                    ["c"] = (string)message["title"],
                    ["d"] = (string)message["content"],
                    ["e"] = message["time"].ToString(),
                });
            }
            if (hadUnread)
            {
                PushFansMessageCount(call.User);
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // del_fans_msg: DeleteID p {a message id}
        private void DelFansMsg(ApiCall call)
        {
            JToken message = FindPerson((JArray)FriendData(call.User)["fansMessages"], call.Param("a"));
            if (message == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            message.Remove();
            if (!(bool)message["read"])
            {
                PushFansMessageCount(call.User);
            }
        }

        // get_recall_friend_list -> FriendReCallList {a [FriendReCallInfo {a id, b name, c sex, d head, f state 0 to recall}]}:
        // the friends away for recallReward.afterDays days or more.
        private void GetRecallFriendList(ApiCall call)
        {
            long awaySeconds = (long)_world["recallReward"]["afterDays"] * 86400L;
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            JArray list = new JArray();
            foreach (JToken friend in FriendData(call.User)["friendList"])
            {
                JToken person = Live(friend);
                if ((bool)person["online"] || now - LastOnline(person) < awaySeconds)
                {
                    continue;
                }
                list.Add(new JObject
                {
                    ["a"] = (string)person["id"],
                    ["b"] = (string)person["name"],
                    ["c"] = (string)person["sex"],
                    ["d"] = (string)person["head"],
                    ["f"] = "0",
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // The account's friends, requests, messages and refuse-all setting: world.json's, copied on its first friend call.
        private JObject FriendData(JObject user)
        {
            if (user["friendList"] == null)
            {
                long now = DateTimeOffset.Now.ToUnixTimeSeconds();
                user["friendList"] = _world["friends"].DeepClone();
                user["friendRequests"] = _world["friendRequests"].DeepClone();
                JArray messages = new JArray();
                foreach (JToken message in _world["fansMessages"])
                {
                    JObject copy = (JObject)message.DeepClone();
                    copy["time"] = now - (long)message["hoursAgo"] * 3600L;
                    copy["read"] = false;
                    messages.Add(copy);
                }
                user["fansMessages"] = messages;
                user["friendRefuse"] = 0;
            }
            return user;
        }

        // A person as the friend lists keep one, made from an account.
        private static JObject PersonOf(JObject user)
        {
            return new JObject
            {
                ["id"] = (string)user["id"],
                ["name"] = (string)user["name"],
                ["head"] = (string)user["head"],
                ["sex"] = (string)user["sex"],
                ["level"] = (int)user["level"],
                ["coins"] = (long)user["coins"],
                ["online"] = true,
                ["roomBet"] = 0,
                ["offlineHours"] = 0,
                ["facebook"] = (string)user["loginType"] == "1",
            };
        }

        // A listed person who is an account shows that account as it is now.
        private JToken Live(JToken person)
        {
            JObject account = _world.FindById((string)person["id"]);
            if (account == null)
            {
                return person;
            }
            JObject live = PersonOf(account);
            live["online"] = person["online"];
            live["roomBet"] = person["roomBet"];
            live["offlineHours"] = person["offlineHours"];
            return live;
        }

        private static long LastOnline(JToken person)
        {
            return DateTimeOffset.Now.ToUnixTimeSeconds() - (long)person["offlineHours"] * 3600L;
        }

        private static JToken FindPerson(JArray list, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (JToken item in list)
            {
                if ((string)item["id"] == id)
                {
                    return item;
                }
            }
            return null;
        }

        private void AddFansMessage(JObject user, string title, string content)
        {
            JArray messages = (JArray)FriendData(user)["fansMessages"];
            int next = 1;
            foreach (JToken message in messages)
            {
                next = Math.Max(next, int.Parse((string)message["id"]) + 1);
            }
            messages.Insert(0, new JObject
            {
                ["id"] = next.ToString(),
                ["icon"] = "fans_friend.png",
                ["title"] = title,
                ["content"] = content,
                ["time"] = DateTimeOffset.Now.ToUnixTimeSeconds(),
                ["read"] = false,
            });
            PushFansMessageCount(user);
        }

        // pending_friend -> PendingFriend {a requests waiting}
        private void PushPendingFriend(JObject user)
        {
            if (Push != null)
            {
                Push((string)user["id"], "pending_friend", new JObject { ["a"] = ((JArray)user["friendRequests"]).Count.ToString() }.ToString());
            }
        }

        // pending_fans_msg_count -> MessageFriend {a unread messages}
        private void PushFansMessageCount(JObject user)
        {
            if (Push == null)
            {
                return;
            }
            int unread = 0;
            foreach (JToken message in user["fansMessages"])
            {
                if (!(bool)message["read"])
                {
                    unread++;
                }
            }
            Push((string)user["id"], "pending_fans_msg_count", new JObject { ["a"] = unread.ToString() }.ToString());
        }
    }
}
