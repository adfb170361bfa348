/*
 * Ownership values that a role group's group_haveState integer is read as.
 */
namespace VELLAVO.ApiModel
{
    // 角色组拥有状态(RoleGroupCfgApi.group_haveState)
    public enum EM_RoleGroupState
    {
        NotOwn = 0,     //未拥有
        Own = 1,        //已拥有
    }
}
