/*
 * Chooses which animator controller is used. RoomController is 0, which is the default value.
 */
namespace VELLAVO.Manager
{
	public enum AnimControllType
	{
		RoomController,          //房间动画控制器
		HallController,
	}
}
