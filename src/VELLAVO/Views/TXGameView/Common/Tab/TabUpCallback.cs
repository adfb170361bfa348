namespace VELLAVO.Views
{
    // TAB抬起回调, 返回是否选中
    public delegate bool TabUpCallback(int index);
}
