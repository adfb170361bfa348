namespace VELLAVO.ApiModel
{
    // 个人信息里角色的拥有状态
    public enum EM_RoleOwnState
    {
        Own = 0,            // 已拥有
        Experience = 1,     // 体验中
    }
}
