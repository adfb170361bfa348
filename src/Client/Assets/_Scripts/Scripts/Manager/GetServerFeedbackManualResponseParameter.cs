/*
 * Wraps a pushed support reply. Each parse creates a new FeedbackSystemMsgInfo from the whole
 * dictionary and returns that object's parse result.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 feedback_reply：客服回复
    public class GetServerFeedbackManualResponseParameter : ApiParameter
    {
        public FeedbackSystemMsgInfo info { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            info = new FeedbackSystemMsgInfo();
            return info.FromDictionary(dict);
        }
    }
}
