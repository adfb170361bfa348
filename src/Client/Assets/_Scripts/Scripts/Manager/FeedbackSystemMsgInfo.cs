using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 客服回复的消息
    public class FeedbackSystemMsgInfo : ApiParameter
    {
        public string m_itemType = "1";
        public string m_msgType = "";
        public string m_title = "";
        public string m_content = "";
        public string _time = "";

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
            return true;
        }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = m_msgType;
            dict["b"] = m_title;
            dict["c"] = m_content;
            dict["d"] = _time;
            return dict;
        }
    }
}
