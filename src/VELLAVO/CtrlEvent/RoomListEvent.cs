/*
 * String event keys for the room list view: showing it, fading it in and out, entering, opening it
 * from the hall, and the list reply.
 */
namespace VELLAVO.CtrlEvent
{
	public class RoomListEvent
	{
		public const string ShowRoomListView = "ShowRoomListView";

		public const string RoomListFadeIn = "RoomListFadeIn";

		public const string RoomListFadeOut = "RoomListFadeOut";

		public const string EnterRoomList = "EnterRoomList";

        public const string OpenRoomByEnterHall = "OpenRoomByEnterHall";

		public const string ResponseRoomListInfo = "ResponseRoomListInfo";
	}
}
