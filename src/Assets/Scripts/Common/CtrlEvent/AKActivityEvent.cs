/*
 * Groups the string keys for one room activity: button identifiers, request names for activity
 * data and for free and regular rewards, tip and progress notices, a refresh-state reset, and an
 * enum of button click kinds.
 */
using VELLAVO.Common;

namespace VELLAVO.CtrlEvent
{
    #region 捡漏活动事件

    public static class AKActivityEvent
    {
        #region 捡碗活动

        /// <summary>
        /// None takes the default 0 and the explicit values run 1 to 3, so casting an int from 0 to
        /// 3 gives a named member; any other int yields an unnamed value that no comparison against
        /// these names would match.
        /// </summary>
        public enum EM_AKActivityClickType
        {
            None,
            /// <summary>
            /// GetAward and GetDetail have the same text as the AK_BtnGetAward and AK_BtnGetDetail
            /// values below, but GoToTarget does not match the AK_BtnGoToTargetRoom value, so
            /// turning a button key into this enum by name works only for the first two.
            /// </summary>
            GetAward = 1,
            GetDetail = 2,
            GoToTarget = 3,
        }

        /// <summary>
        /// 领取奖励按钮
        /// </summary>
        public const string AK_BtnGetAward = "GetAward";
        /// <summary>
        /// 查看游戏按钮
        /// </summary>
        public const string AK_BtnGetDetail = "GetDetail";
        /// <summary>
        /// 飞行前往指定房间按钮
        /// </summary>
        public const string AK_BtnGoToTargetRoom = "AK_BtnGoToTargetRoom";
        /// <summary>
        /// 确认飞行前往指定房间按钮
        /// </summary>
        public const string AK_ConfirmGoToTargetRoom = "AK_ConfirmGoToTargetRoom";
        /// <summary>
        /// 申请获取捡碗活动数据
        /// </summary>
        public const string AK_ApplyGetActivityListInfo = "AK_ApplyGetActivityListInfo";

        /// <summary>
        /// 领取免费领取总次数
        /// </summary>
        public const string AK_Apply_Free_Award_Info = "ApplyFreeAwardInfo";

        /// <summary>
        /// 申请领取免费领取
        /// </summary>
        public const string AK_Apply_Take_Free_Award = "ApplyTakeFreeAward";

        /// <summary>
        /// 捡碗活动领取奖励提示
        /// </summary>
        public const string AK_TIPS_TAKE_AWARD = "TipsTakeAward";

        /// <summary>
        /// 房间活动详情的7项数据
        /// </summary>
        public const string get_r_act_detail_game_8 = "get_r_act_detail_game_8";

        /// <summary>
        /// 请求捡碗活动领奖
        /// </summary>
        public const string get_room_activity_reward_of_game = "get_room_activity_reward_of_game";

        /// <summary>
        /// 显示活动任务进度提示
        /// </summary>
        public const string Show_Activity_Progress_Tip = "Show_Activity_Progress_Tip";

        /// <summary>
        /// 捡漏赠送活动，重置活动刷新状态
        /// </summary>
        public const string AK_OnResetDataRefreshState = "AK_OnResetDataRefreshState";

        #endregion

    }

    #endregion

}
