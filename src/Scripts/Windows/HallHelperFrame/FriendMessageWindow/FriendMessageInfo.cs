/*
 * Reads one friend message from a server dictionary into five string properties. Keys "a" to "e"
 * map in order to id, icon URL, title, content and timestamp.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 一条好友留言 get_fans_message
    public class FriendMessageInfo : ApiParameter
    {
        public string _messageId { get; set; }
        public string _iconUrl { get; set; }
        public string _title { get; set; }
        public string _content { get; set; }
        public string _timeStamp { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _messageId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _iconUrl = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _title = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _content = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            // The timestamp falls back to "0" rather than "", so a missing value still reads as a
            // number of seconds.
            _timeStamp = ApiParamHelper.GetStringFromIDict(dict, "e", "0");
            return true;
        }
    }
}
