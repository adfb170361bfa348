/*
 * Parses one role on the personal info page from keys "a" to "i". IsUsing and GetOwnState turn the
 * stored integers into a flag and an EM_RoleOwnState.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 个人信息角色页的一个角色 get_user_base_role_info
    public class PersonalRoleDetailInfo : ApiParameter
    {
        public string v_Role_ID { get; set; }
        public string v_Skin_ID { get; set; }
        public string v_Role_Name { get; set; }
        public int v_Role_Level { get; set; }
        public int v_Role_Star { get; set; }
        public int v_Using_Timer { get; set; }      // 使用次数
        public string v_RoleUrl { get; set; }
        public int v_IsUsing { get; set; }          // 1 当前使用中
        public int v_OwnState { get; set; }         // EM_RoleOwnState

        public bool IsUsing
        {
            // Only 1 counts as in use; any other value, including the default 0, is false.
            get { return v_IsUsing == 1; }
        }

        public EM_RoleOwnState GetOwnState
        {
            // The cast has no range check, so an unknown state yields an unnamed EM_RoleOwnState
            // instead of Own or Experience.
            get { return (EM_RoleOwnState)v_OwnState; }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            v_Role_ID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            v_Skin_ID = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            v_Role_Name = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            // Level defaults to 1, and every other number to 0, when its key is missing.
            v_Role_Level = ApiParamHelper.GetIntFromIDict(dict, "d", 1);
            v_Role_Star = ApiParamHelper.GetIntFromIDict(dict, "e", 0);
            v_Using_Timer = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            v_RoleUrl = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            v_IsUsing = ApiParamHelper.GetIntFromIDict(dict, "h", 0);
            v_OwnState = ApiParamHelper.GetIntFromIDict(dict, "i", 0);
            return true;
        }
    }
}
