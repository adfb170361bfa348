/*
 * Parses the role-page reply into one reused list. GetList hands out that same list, so callers
 * see it cleared and refilled on every parse.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 个人信息角色页 get_user_base_role_info
    public class PersonalRoleDetailInfoDictApi : ApiParameter
    {
        private List<PersonalRoleDetailInfo> _list = new List<PersonalRoleDetailInfo>();

        public List<PersonalRoleDetailInfo> GetList
        {
            get { return _list; }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _list.Clear();
            // A reply without key a counts as success with an empty list.
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _list);
        }
    }
}
