/*
 * Builds the upload request for the player's own Facebook id and friend ids. GetFbFriendIdList
 * turns FBUserInfo entries into id strings, and ToDictionary sends the self id under "a" and the
 * id list under "b".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // upload_fb_friend：上传自己的FB id和在玩游戏的FB好友id
    public class FbGameFriendsApiParameter : ApiParameter
    {
        public string v_selfFBId = "";
        public List<string> v_FbFriendIdList = new List<string>();

        public static List<string> GetFbFriendIdList(List<FBUserInfo> friendList)
        {
            if (friendList == null)
            {
                return null;
            }
            List<string> idList = new List<string>(friendList.Count);
            for (int i = 0; i < friendList.Count; i++)
            {
                // Null entries and entries with an empty _userID are dropped, so three friends
                // with one blank id yield a two-item list.
                if (friendList[i] != null && !string.IsNullOrEmpty(friendList[i]._userID))
                {
                    idList.Add(friendList[i]._userID);
                }
            }
            return idList;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["a"] = v_selfFBId;
            dict["b"] = v_FbFriendIdList;
            return dict;
        }
    }
}
