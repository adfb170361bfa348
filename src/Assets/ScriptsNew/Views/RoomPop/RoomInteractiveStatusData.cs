/*
 * Keeps the room's interactive-emoji switch in the player's own prefs under one key, where the
 * stored int 1 means on.
 */
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class RoomInteractiveStatusData
    {
        public const string RoomInteractiveSwitch = "RoomInteractiveSwitch";

        /// <summary>
        /// true為開啟 false為關閉
        /// </summary>
        public static bool isRoomInteractiveStatus
        {
            get
            {
                // A key that was never written defaults to 1, so the switch starts on; any other
                // stored value reads as off.
                return UserInfoManager.SelfPlayerPrefs.GetInt(RoomInteractiveSwitch, 1).Equals(1);
            }
            private set
            {
                UserInfoManager.SelfPlayerPrefs.SetInt(RoomInteractiveSwitch, value ? 1 : 0);
            }
        }
    }
}
