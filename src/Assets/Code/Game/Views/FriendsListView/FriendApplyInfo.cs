using System.Collections;

namespace VELLAVO.ApiModel
{
    // 一条好友申请 pending_friend_list
    public class FriendApplyInfo : ApiParameter
    {
        public string _userId { get; set; }
        public string _name { get; set; }
        public int _sex { get; set; }               // 0女 1男
        public string _headUrl { get; set; }
        public long _chipCount { get; set; }
        public long _lateOnLineTime { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _name = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _sex = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _headUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _chipCount = ApiParamHelper.GetInt64FromIDict(dict, "e", 0);
            _lateOnLineTime = ApiParamHelper.GetInt64FromIDict(dict, "h", 0);
            return true;
        }
    }
}
