/*
 * A support reply or question list, parsed from a dictionary and written back in the same layout:
 * strings under a to e, a map of question ids to text under f, and a list of nested reply
 * dictionaries under g. m_itemType is not serialized.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 客服回复的消息
    public class FeedbackSystemMsgInfo : ApiParameter
    {
        public string m_itemType = "1";
        public string m_msgType = "";       // "0"/"3"回复 "2"常见问题列表
        public string m_title = "";
        public string m_content = "";
        public string _time = "";
        public string m_quesDesc = "";      // 所回复的问题
        public Dictionary<string, string> m_queslist = new Dictionary<string, string>();    // 问题id => 问题
        public List<FeedbackSystemReplyInfo> replyInfoList = new List<FeedbackSystemReplyInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_msgType = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            m_title = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            m_content = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _time = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            m_quesDesc = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            // The map and the list are replaced with new instances on each parse, so data from an
            // earlier message never mixes with new data.
            m_queslist = new Dictionary<string, string>();
            IDictionary quesDict = dict.Contains("f") ? dict["f"] as IDictionary : null;
            if (quesDict != null)
            {
                foreach (DictionaryEntry entry in quesDict)
                {
                    // Keys and values are turned into strings, and a null value becomes "": for
                    // example, {"7": null} gives m_queslist["7"] == "".
                    m_queslist[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
                }
            }
            replyInfoList = new List<FeedbackSystemReplyInfo>();
            // A missing g is fine and leaves the list empty, but a g that cannot be read as a list
            // fails the whole parse.
            if (dict.Contains("g") && !ApiParamHelper.TryGetListFromIDict(dict, "g", replyInfoList))
            {
                return false;
            }
            return true;
        }

        public override IDictionary ToDictionary()
        {
            List<object> replies = new List<object>();
            for (int i = 0; i < replyInfoList.Count; i++)
            {
                replies.Add(replyInfoList[i].ToDictionary());
            }
            IDictionary dict = new Dictionary<string, object>();
            dict["a"] = m_msgType;
            dict["b"] = m_title;
            dict["c"] = m_content;
            dict["d"] = _time;
            dict["e"] = m_quesDesc;
            dict["f"] = m_queslist;
            dict["g"] = replies;
            return dict;
        }
    }
}
