// The game server stand-in: the settings APIs, CD-key redeem (freecoins.direct / freecoins) and the customer service feedback
// (user.direct / feedback), answered from world.json's cdkeys / feedback and the account (stands in for the game's gift-code and service desk).
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeCDKeyUsedUp = "822";            // use_cdkey: CDKeyMediator shows "CDKey_ExchangeTimesNotEnough"
        public const string CodeCDKeyAlreadyExchanged = "823";  // use_cdkey: this account has redeemed the key
        public const string CodeCDKeyWrong = "824";             // use_cdkey: no such key, CDKeyMediator shows "InputError"

        // The service desk's reply to a player's own message comes over the socket a little after the message.
        private const int FeedbackReplyDelayMs = 300;

        private void RegisterSettings()
        {
            _handlers["use_cdkey"] = UseCdkey;
            _handlers["get_question_type"] = GetQuestionType;
            _handlers["get_question_list"] = GetQuestionList;
            _handlers["send_feedback"] = SendFeedback;
        }

        // use_cdkey: CDKeyRewardParam {a key, upper case} -> CDKeyRewardList {a [CommonRewardInfo]}: each key once an account,
        // and a key with a "limit" only that many times in all; the rewards go to the account.
        private void UseCdkey(ApiCall call)
        {
            string code = call.Param("a").ToUpperInvariant();
            JToken key = null;
            foreach (JToken item in _world["cdkeys"])
            {
                if (((string)item["code"]).ToUpperInvariant() == code)
                {
                    key = item;
                }
            }
            if (key == null)
            {
                call.Fail(CodeCDKeyWrong);
                return;
            }
            JObject user = call.User;
            JArray used = (JArray)user["cdkeysUsed"];
            foreach (JToken done in used)
            {
                if ((string)done == code)
                {
                    call.Fail(CodeCDKeyAlreadyExchanged);
                    return;
                }
            }
            int limit = (int?)key["limit"] ?? 0;
            int times = (int?)key["used"] ?? 0;
            if (limit > 0 && times >= limit)
            {
                call.Fail(CodeCDKeyUsedUp);
                return;
            }

            key["used"] = times + 1;
            used.Add(code);
            JArray rewards = new JArray();
            foreach (JToken reward in key["rewards"])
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
                rewards.Add(Reward(reward));
            }
            call.Reply = new JObject { ["a"] = rewards };
        }

        // get_question_type -> QuestionTypeList {a [QuestionTypeInfo {a type id, b name}]}, the buttons under the feedback input
        private void GetQuestionType(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken type in _world["feedback"]["questionTypes"])
            {
                list.Add(new JObject { ["a"] = (string)type["id"], ["b"] = (string)type["name"] });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // get_question_list: QuestionTypeInfo {a type id} -> FeedbackSystemMsgInfo {a "2" question list, b title, d time, f {question id: question}}
        private void GetQuestionList(ApiCall call)
        {
            JToken type = FindFeedback("questionTypes", call.Param("a"));
            if (type == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JObject questions = new JObject();
            foreach (JToken question in _world["feedback"]["questions"])
            {
                if ((string)question["type"] == (string)type["id"])
                {
                    questions[(string)question["id"]] = (string)question["question"];
                }
            }
            call.Reply = new JObject
            {
                ["a"] = "2",
                ["b"] = string.Format((string)_world["feedback"]["questionListTitle"], (string)type["name"]),
                ["d"] = Now(),
                ["f"] = questions,
            };
        }

        // send_feedback: FeedBackPlayerMsgInfo {a "1" a common question / "0" the player's own words, b question id, c text, d uploaded image,
        // e local image name, f sent, g time} -> FeedbackSystemMsgInfo {a type, c text, d time, e the question, g [FeedbackSystemReplyInfo {a text, b [image urls]}]}:
        // a common question is answered at once ("1", with the help link to the service desk); the player's own words are kept with the
        // account, acknowledged ("3") and answered by the service desk over the socket (feedback_reply, "0").
        private void SendFeedback(ApiCall call)
        {
            JToken desk = _world["feedback"];
            string text = call.Param("c");
            if (call.Param("a") == "1")
            {
                JToken question = FindFeedback("questions", call.Param("b"));
                if (question == null)
                {
                    call.Fail(CodeBadParameter);
                    return;
                }
                call.Reply = FeedbackAnswer("1", (string)question["answer"], (string)question["question"], new JArray());
                return;
            }
            if (text.Trim() == "" && call.Param("d") == "")
            {
                call.Fail(CodeBadParameter);
                return;
            }

            JObject user = call.User;
            ((JArray)user["feedback"]).Add(new JObject { ["text"] = text, ["image"] = call.Param("d"), ["time"] = call.Param("g") });
            call.Reply = FeedbackAnswer("3", (string)desk["receivedTip"], text, new JArray());

            JToken reply = desk["reply"];
            JObject push = FeedbackAnswer("0", (string)reply["text"], text, (JArray)reply["images"].DeepClone());
            string id = (string)user["id"];
            Task.Delay(FeedbackReplyDelayMs).ContinueWith(_ =>
            {
                if (Push != null)
                {
                    Push(id, "feedback_reply", push.ToString(Formatting.None));
                }
            });
        }

        private JObject FeedbackAnswer(string type, string text, string question, JArray images)
        {
            return new JObject
            {
                ["a"] = type,
                ["b"] = "",
                ["c"] = text,
                ["d"] = Now(),
                ["e"] = question,
                ["g"] = new JArray { new JObject { ["a"] = text, ["b"] = images } },
            };
        }

        private JToken FindFeedback(string list, string id)
        {
            foreach (JToken item in _world["feedback"][list])
            {
                if ((string)item["id"] == id)
                {
                    return item;
                }
            }
            return null;
        }

        private static string Now()
        {
            return DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
        }
    }
}
