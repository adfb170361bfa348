/*
 * Represents one message-center system message that round-trips between a dictionary and fields.
 * FromDictionary reads the one-letter keys "a" to "h", and ToDictionary writes the same keys back,
 * so a record saved from ToDictionary can be parsed again by FromDictionary. Field defaults match
 * the parse defaults, so a fresh instance reads as an unread plain message.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 消息中心的一条系统消息，也原样存到本地数据库
    public class MessageCenterMsgItemData : ApiParameter
    {
        public string _msgID = "";
        public string _msgType = "0";       // "0"普通 "1"奖励
        public string _msgStatus = "0";     // "0"未读 "1"已读 "3"已领奖
        public string _msgTitle = "";
        public string _msgContent = "";
        public string _msgTimestamp = "";
        public string _iconUrl = "";
        public List<CommonRewardInfo> _rewardInfo = new List<CommonRewardInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _msgID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _msgType = ApiParamHelper.GetStringFromIDict(dict, "b", "0");
            _msgStatus = ApiParamHelper.GetStringFromIDict(dict, "c", "0");
            _msgTitle = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _msgContent = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            _msgTimestamp = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            _iconUrl = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            // A fresh list is assigned rather than cleared, so a list handed out by an earlier
            // parse is left untouched.
            _rewardInfo = new List<CommonRewardInfo>();
            // Rewards are optional: a missing "h" is accepted, but one that is present and fails
            // to parse fails the whole message.
            if (dict.Contains("h") && !ApiParamHelper.TryGetListFromIDict(dict, "h", _rewardInfo))
            {
                return false;
            }
            // A message without an id is rejected even when every other field parsed.
            return !string.IsNullOrEmpty(_msgID);
        }

        public override IDictionary ToDictionary()
        {
            // Each reward becomes its own dictionary, so the result holds only dictionaries, lists
            // and strings, matching the shape FromDictionary reads.
            List<object> rewards = new List<object>();
            for (int i = 0; i < _rewardInfo.Count; i++)
            {
                rewards.Add(_rewardInfo[i].ToDictionary());
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["a"] = _msgID;
            dict["b"] = _msgType;
            dict["c"] = _msgStatus;
            dict["d"] = _msgTitle;
            dict["e"] = _msgContent;
            dict["f"] = _msgTimestamp;
            dict["g"] = _iconUrl;
            dict["h"] = rewards;
            return dict;
        }
    }
}
