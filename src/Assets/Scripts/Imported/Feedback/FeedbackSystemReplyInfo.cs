/*
 * Holds one part of a support reply, with the text under "a" and picture URLs under "b", and
 * converts both ways. Reading always starts a fresh URL list. A missing "b" is allowed, but a "b"
 * that does not parse as a string list fails. ToDictionary puts the list object itself under "b",
 * not a copy.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 客服回复里的一段：文字和附带的图片
    public class FeedbackSystemReplyInfo : ApiParameter
    {
        public string m_content = "";
        public List<string> m_replyPicUrlList = new List<string>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_content = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            m_replyPicUrlList = new List<string>();
            if (dict.Contains("b") && !ApiParamHelper.TryGetStringListFromIDict(dict, "b", m_replyPicUrlList))
            {
                return false;
            }
            return true;
        }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, object>();
            dict["a"] = m_content;
            dict["b"] = m_replyPicUrlList;
            return dict;
        }
    }
}
