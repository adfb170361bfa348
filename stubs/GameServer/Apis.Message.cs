// The game server stand-in: the message center's APIs (system messages, attached rewards, delete), answered from the
// messages each account was sent (world.json's messages, copied to the account when first asked for) (stands in for the game's notice service).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeMsgNotFound = "1401";      // get_msg_reward / del_user_msg: no such message of the player's
        public const string CodeMsgRewardTaken = "1402";   // get_msg_reward: the attachment is taken already (or the message has none)

        // MessageCenterMsgItemData c: "0" unread, "1" read, "3" reward taken
        private const string MsgUnread = "0";
        private const string MsgRead = "1";
        private const string MsgTaken = "3";

        private void RegisterMessage()
        {
            _handlers["get_sys_message"] = GetSysMessage;
            _handlers["get_sys_message_new"] = GetSysMessageNew;
            _handlers["get_msg_reward"] = GetMsgReward;
            _handlers["del_user_msg"] = DelUserMsg;
            _handlers["del_all_msg"] = DelAllMsg;
            _connected.Add(PushMsgCount);
        }

        // get_sys_message -> MessageCenterMsgList {a [MessageCenterMsgItemData], b days a message is kept}: all messages; they are read now
        private void GetSysMessage(ApiCall call)
        {
            call.Reply = MsgList(call.User, null);
        }

        // get_sys_message_new: MessageType p {a "0" system / "1" reward} -> MessageCenterMsgList of that type; they are read now
        private void GetSysMessageNew(ApiCall call)
        {
            string type = call.Param("a");
            if (type != "0" && type != "1")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.Reply = MsgList(call.User, type);
        }

        // get_msg_reward: UserMsgIDList p {a [message ids]}: each a reward message whose attachment is not taken yet (else nothing
        // is given); its rewards go to the account (coins_change / diamonds_change pushed) and it is marked taken.
        private void GetMsgReward(ApiCall call)
        {
            JArray ids = call.Params["a"] as JArray;
            if (ids == null || ids.Count == 0)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            List<JObject> taking = new List<JObject>();
            foreach (JToken id in ids)
            {
                JObject message = FindMsg(call.User, (string)id);
                if (message == null)
                {
                    call.Fail(CodeMsgNotFound);
                    return;
                }
                if ((string)message["type"] != "1" || (string)message["status"] == MsgTaken || taking.Contains(message))
                {
                    call.Fail(CodeMsgRewardTaken);
                    return;
                }
                taking.Add(message);
            }
            bool unread = false;
            foreach (JObject message in taking)
            {
                unread |= (string)message["status"] == MsgUnread;
                message["status"] = MsgTaken;
                foreach (JToken reward in message["rewards"])
                {
                    if ((string)reward["type"] == "1")
                    {
                        GiveCoins(call.User, (long)reward["count"]);
                    }
                    else if ((string)reward["type"] == "2")
                    {
                        GiveDiamonds(call.User, (long)reward["count"]);
                    }
                }
            }
            if (unread)
            {
                PushMsgCount(call.User);
            }
        }

        // del_user_msg: UserMsgID p {a message id}
        private void DelUserMsg(ApiCall call)
        {
            JObject message = FindMsg(call.User, call.Param("a"));
            if (message == null)
            {
                call.Fail(CodeMsgNotFound);
                return;
            }
            message.Remove();
            if ((string)message["status"] == MsgUnread)
            {
                PushMsgCount(call.User);
            }
        }

        // del_all_msg: MessageType p {a "0" system / "1" reward}: all system messages, or the reward messages already taken
        // (as the client's one-key delete: MessageCenterModel.GetNormalCurMsgList / GetRewardReceivedList)
        private void DelAllMsg(ApiCall call)
        {
            string type = call.Param("a");
            if (type != "0" && type != "1")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray messages = Messages(call.User);
            bool unread = false;
            for (int i = messages.Count - 1; i >= 0; i--)
            {
                if ((string)messages[i]["type"] == type && (type == "0" || (string)messages[i]["status"] == MsgTaken))
                {
                    unread |= (string)messages[i]["status"] == MsgUnread;
                    messages.RemoveAt(i);
                }
            }
            if (unread)
            {
                PushMsgCount(call.User);
            }
        }

        // The messages of the type (null: all), newest first, as MessageCenterMsgList; the unread ones are read from now on.
        private JObject MsgList(JObject user, string type)
        {
            JArray list = new JArray();
            bool read = false;
            foreach (JToken message in Messages(user))
            {
                if (type != null && (string)message["type"] != type)
                {
                    continue;
                }
                JArray rewards = new JArray();
                foreach (JToken reward in message["rewards"])
                {
                    rewards.Add(Reward(reward));
                }
                list.Add(new JObject
                {
                    ["a"] = (string)message["id"],
                    ["b"] = (string)message["type"],
                    ["c"] = (string)message["status"],
                    ["d"] = (string)message["title"],
                    ["e"] = (string)message["content"],
                    ["f"] = message["time"].ToString(),
                    ["g"] = (string)message["icon"],
                    ["h"] = rewards,
                });
                if ((string)message["status"] == MsgUnread)
                {
                    message["status"] = MsgRead;
                    read = true;
                }
            }
            if (read)
            {
                PushMsgCount(user);
            }
            return new JObject { ["a"] = new JArray(list.OrderByDescending(m => long.Parse((string)m["f"]))), ["b"] = _world["messageKeepDays"].ToString() };
        }

        // The account's messages: world.json's messages, sent to the account the first time they are asked for
        // ("time" 0: sent then), each with its status.
        private JArray Messages(JObject user)
        {
            if (user["messages"] is JArray messages)
            {
                return messages;
            }
            messages = new JArray();
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (JToken sent in _world["messages"])
            {
                JObject message = (JObject)sent.DeepClone();
                if ((long)message["time"] == 0)
                {
                    message["time"] = now;
                }
                message["status"] = MsgUnread;
                messages.Add(message);
            }
            user["messages"] = messages;
            return messages;
        }

        private JObject FindMsg(JObject user, string id)
        {
            foreach (JToken message in Messages(user))
            {
                if ((string)message["id"] == id)
                {
                    return (JObject)message;
                }
            }
            return null;
        }

        // undispose_msg_count_new -> UndisposeMsgCountNew {a unread system messages, b unread reward messages}: the lobby's
        // message red point; pushed when the socket connects and when an unread message is read, taken or deleted.
        private void PushMsgCount(JObject user)
        {
            if (Push == null)
            {
                return;
            }
            int system = 0;
            int reward = 0;
            foreach (JToken message in Messages(user))
            {
                if ((string)message["status"] != MsgUnread)
                {
                    continue;
                }
                if ((string)message["type"] == "1")
                {
                    reward++;
                }
                else
                {
                    system++;
                }
            }
            Push((string)user["id"], "undispose_msg_count_new", new JObject { ["a"] = system.ToString(), ["b"] = reward.ToString() }.ToString(Formatting.None));
        }
    }
}
