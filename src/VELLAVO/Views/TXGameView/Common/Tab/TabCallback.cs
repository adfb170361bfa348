namespace VELLAVO.Views
{
    // TAB选项回调
    public delegate void TabCallback(int index);
}
