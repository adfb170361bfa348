/*
 * States of one queued lobby popup; no member has the value 0.
 */
namespace VELLAVO.Manager
{
    // 大厅连弹窗中一个窗口的状态
    public enum PopViewState
    {
        State_Ready = 1,        // 需要弹出
        State_Finished = 2,     // 不需要弹出或已弹出
    }
}
