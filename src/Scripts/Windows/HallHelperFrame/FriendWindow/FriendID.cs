/*
 * Request body holding one user id, sent under key "a" as the dictionary's only entry.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 好友的用户id del_friend accept_friend refuse_friend
    public class FriendID : ApiParameter
    {
        public string _id { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _id
            };
        }
    }
}
