/*
 * Parses a response whose "data" entry holds a list into v_FriendList of FBUserInfo; a null
 * dictionary or a missing "data" key returns false and leaves the earlier list untouched.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // Facebook 的 /me/friends 结果：在玩本游戏的好友(Graph API 的字段名)
    public class FBGameFriendInfo : ApiParameter
    {
        public List<FBUserInfo> v_FriendList = new List<FBUserInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null || !dict.Contains("data"))
            {
                return false;
            }
            v_FriendList.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "data", v_FriendList);
        }
    }
}
