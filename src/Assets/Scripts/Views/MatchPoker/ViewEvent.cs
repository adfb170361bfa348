/*
 * String event names dispatched by views. Each constant's value equals its own name, so a listener
 * using the literal string and one using the constant receive the same event. They cover
 * empty-desk and room-list requests, room chat, bankrupt channel goods, and pop-up or guide
 * display.
 */
namespace VELLAVO.Views
{
    // 界面发出的事件名
    public static class ViewEvent
    {
        public const string EmptyViewPressEscapeEvent = "EmptyViewPressEscapeEvent";
        public const string RequestEmptyDeskMatchGame = "RequestEmptyDeskMatchGame";
        public const string RequestEmptyDeskPlayNow = "RequestEmptyDeskPlayNow";
        public const string RequestRoomListInfo = "RequestRoomListInfo";

        public const string HideRoomChat = "HideRoomChat";
        public const string SendRoomChat = "SendRoomChat";
        public const string SendRoomEmoji = "SendRoomEmoji";

        public const string BankruptInitData = "BankruptInitData";
        public const string HideBankruptChannelChoose = "HideBankruptChannelChoose";
        public const string LoadChannelGoods = "LoadChannelGoods";

        public const string RoomPopUpFadeOut = "RoomPopUpFadeOut";
        public const string ShowGameRecordShareView = "ShowGameRecordShareView";
        public const string ShowLobbyGuideView = "ShowLobbyGuideView";
        public const string ShowFirstHallEnterAnimOver = "ShowFirstHallEnterAnimOver";
    }
}
