/*
 * Parses the friend list into _friendList and clears it on each call. A missing "a" key counts as
 * success with zero friends; otherwise the result comes from TryGetListFromIDict.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 好友列表 friend_list
    public class FriendListResponse : ApiParameter
    {
        public List<FriendInfo> _friendList = new List<FriendInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _friendList.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _friendList);
        }
    }
}
