namespace VELLAVO.Views
{
    // 角色展示弹窗标题
    public enum RoleShowTitleType
    {
        GetRoleTitle = 0,   // 获得角色
        GetSkinTitle = 1,   // 获得皮肤
        UseRoleTitle = 2,   // 使用角色
        UseSkinTitle = 3,   // 使用皮肤
    }
}
