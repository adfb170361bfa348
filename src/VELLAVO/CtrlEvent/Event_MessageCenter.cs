/*
 * Names the message center events: refreshing, requesting and receiving messages, the receive,
 * view and detail buttons, marking messages read, deleting them, and refreshing the bottom
 * buttons.
 */
namespace VELLAVO.CtrlEvent
{
    public static class MessageCenterEvent
    {
        public const string OnRefreshMessage = "OnRefreshMessage";

        public const string ShowMessageWindow = "ShowMessageWindow";

        public const string ReceiveBtnClick = "ReceiveBtnClick"; //用于处理 消息中心界面中 一键领取按钮的 点击

        public const string ViewBtnClick = "ViewBtnClick"; //用于处理消息中心界面的 查看 按钮（主要用于 处理活动跳转 功能）

        public const string ReceiveAllBtnClick = "ReceiveAllBtnClick"; //领取所有

        public const string ClickDetailBtn = "ClickDetailBtn"; //打开详情界面

        public const string SetMsgAlreadyRead = "SetMsgAlreadyRead"; //设置消息为已读

        public const string RequestDeleteMsg = "RequestDeleteMsg"; //请求删除消息

        /// <summary>
        /// The request, new-message and refresh keys are three separate strings, and each reaches
        /// only its own listeners.
        /// </summary>
        public const string OnRequestMessage = "OnRequestMessage";

        public const string OnRecevieNewMessage = "OnRecevieNewMessage";

        public const string MsgCenterFadeInEvent = "MsgCenterFadeInEvent"; //消息中心主界面打开完成后通知公告界面加载更新信息

        /// <summary>
        /// CheckData has a generic value, so any other constant with the same text would be the
        /// same key.
        /// </summary>
        public const string CheckData = "CheckData";

        public const string RequestDeleteReadMsg = "RequestDeleteReadMsg"; //删除系统消息第一栏中已删除的消息，只有在删除消息请求返回刷新消息列表后才左该调用 ，这是调用将会自动进入系统消息界面第一栏 “全部” 进行刷新

        public const string RefreshBottomBtnState = "RefreshBottomBtnState"; //刷新底部按钮状态
    }
}
