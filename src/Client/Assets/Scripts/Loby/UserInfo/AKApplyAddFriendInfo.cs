/*
 * Request parameters for a friend application. ToDictionary maps the two ids, the name and the
 * room to short keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 申请加好友 add_friend
    public class AKApplyAddFriendInfo : ApiParameter
    {
        public string _recId { get; set; }      // 被申请人
        public string _sendId { get; set; }     // 申请人（自己）
        public string _name { get; set; }       // 被申请人昵称
        public string _roomId { get; set; }     // 在牌桌上申请时的房间号

        public override IDictionary ToDictionary()
        {
            // Null properties are sent as empty strings, so keys a to d are always present; an
            // application made away from a table sends d as "".
            return new Dictionary<string, string>
            {
                ["a"] = _recId ?? "",
                ["b"] = _sendId ?? "",
                ["c"] = _name ?? "",
                ["d"] = _roomId ?? ""
            };
        }
    }
}
