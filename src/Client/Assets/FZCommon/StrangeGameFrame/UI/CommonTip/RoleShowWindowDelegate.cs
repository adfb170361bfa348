namespace VELLAVO.Views
{
    // 角色展示弹窗按钮回调
    public delegate void RoleShowWindowDelegate();
}
