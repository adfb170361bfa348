namespace VELLAVO.Views
{
    // 授权框按钮回调
    public delegate void CommonAuthorizeViewDelegate();
}
