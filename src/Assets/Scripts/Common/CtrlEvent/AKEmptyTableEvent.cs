/*
 * Names the events that show and hide the empty-table view and its tips, request a match,
 * immediate play and room lists, and report an escape press in that view; each value repeats its
 * identifier.
 */
using VELLAVO.Common;

namespace VELLAVO.CtrlEvent
{
    #region 捡漏，空桌子界面事件

    public static class AKEmptyTableEvent
    {
        public const string ShowAKEmptyTableView = "ShowAKEmptyTableView";
        public const string HideAKEmptyTableView = "HideAKEmptyTableView";

        public const string ShowAKEmptyDeskTips = "ShowAKEmptyDeskTips";
        public const string HideAKEmptyDeskTips = "HideAKEmptyDeskTips";

        public const string RequestMatchApply = "RequestMatchApply";
        public const string RequestEmptyDeskPlayNow = "RequestEmptyDeskPlayNow";
        public const string RequestEmptyDeskMatchGame = "RequestEmptyDeskMatchGame";
        public const string RequestRoomListInfo = "RequestRoomListInfo";

        public const string EmptyViewPressEscapeEvent = "EmptyViewPressEscapeEvent";
    }

    #endregion
}
