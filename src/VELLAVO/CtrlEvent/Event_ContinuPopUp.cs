/*
 * Names the events for the chained popup sequences in the hall and in rooms. Each value is the
 * same as its constant's name, and the Chinese notes say when each one is raised.
 */
namespace VELLAVO.CtrlEvent
{
    public static class ContinuPopEvent
    {
        public const string HallContinuPopAllFinished = "HallContinuPopAllFinished"; //大厅连弹窗机制：所有弹窗播放或者展示完成后通知外部

        public const string ShowContinuPopupView = "ShowContinuPopupView"; //开始显示连弹窗

        public const string StartToRecieveMsg = "StartToRecieveMsg"; //每一个弹窗开始接收消息后发送

        public const string StartToShowPopUp = "StartToShowPopUp";//开始播关闭动画

        public const string RoomPopUpFadeOut = "RoomPopUpFadeOut"; //房间连弹窗FadeOut发出事件

        public const string RoomPopUpSuperWinFinish = "RoomPopUpSuperWinFinish"; //房间连弹窗, 炸金花图片大赢飘完通知外部
    }
}
