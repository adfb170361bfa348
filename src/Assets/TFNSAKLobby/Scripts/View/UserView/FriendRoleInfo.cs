/*
 * Request body for querying another user's current role; Uid is sent as a string under key "a".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 查看他人正在使用的角色 query_other_role
    public class FriendRoleInfo : ApiParameter
    {
        public string Uid { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = Uid
            };
        }
    }
}
