/*
 * Request parameters naming the player whose roles are fetched, sent as a single entry under key
 * a.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 查看谁的角色 get_user_base_role_info
    public class PersonalRoleDetailInfoParam : ApiParameter
    {
        public string v_Uid { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = v_Uid
            };
        }
    }
}
