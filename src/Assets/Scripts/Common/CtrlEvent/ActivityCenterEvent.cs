using VELLAVO.Common;


namespace VELLAVO.CtrlEvent
{
    #region 活动界面控制器事件

    /// <summary>
    /// Several similarly named constants are distinct events. Examples are GetAllCanRewards and
    /// GetAllActivityRewards, LoadRankWindow and LoadRankActivity, and ShowRankWindow and
    /// ShowActivityWindow. Each value equals its name.
    /// </summary>
    public static class ActivityCenterEvent
    {
        #region UI和逻辑

        /// <summary>
        /// 活动界面是否显示
        /// </summary>
        public const string ShowActivityWindow = "ShowActivityWindow";
       
        /// <summary>
        /// 积分帮助界面是否显示
        /// </summary>
        public const string ShowIntegralHelpWindow = "ShowIntegralHelpWindow";
        
        /// <summary>
        /// 排行列表界面是否显示
        /// </summary>
        public const string ShowRankWindow = "ShowRankWindow";

        /// <summary>
        /// 加载赛季排行界面信息
        /// </summary>
        public const string LoadRankWindow = "LoadRankWindow";

        /// <summary>
        /// Get and Set here are two separate events for the integral help data. Both differ from
        /// ShowIntegralHelpWindow, so raising one does not trigger the others.
        /// </summary>
        public const string GetIntegralHelpData = "GetIntegralHelpData";
          public const string SetIntegralHelpData = "SetIntegralHelpData";

        /// <summary>
        /// 请求左边活动数据
        /// </summary>
        public const string RequestLeftBarData = "RequestLeftBarData";

        /// <summary>
        /// 请求领奖
        /// </summary>
        public const string RequestGetAwardData = "RequestGetAwardData";

        /// <summary>
        /// 请求已领取的活动不再显示
        /// </summary>
        public const string RequestCancelNew = "RequestCancelNew";

        /// <summary>
        /// 请求领取名次奖励
        /// </summary>
        public const string RequestRankReward = "RequestRankReward";

        /// <summary>
        /// 一键领取可领奖的功能
        /// </summary>
        public const string GetAllCanRewards = "GetAllCanRewards";

        /// <summary>
        /// 一键领取活动奖励
        /// </summary>
        public const string GetAllActivityRewards = "GetAllActivityRewards";

        /// <summary>
        /// 初始化精选活动界面
        /// </summary>
        public const string LoadChoiceActivity = "LoadChoiceActivity";
        
        /// <summary>
        /// 初始化好友大咖秀活动界面
        /// </summary>
        public const string LoadBigShowActivity = "LoadBigShowActivity";

        /// <summary>
        /// 加载玩牌送福卡活动界面
        /// </summary>
        public const string LoadPlayCardActivity = "LoadPlayCardActivity";
        
        /// <summary>
        /// 加载排行榜活动界面
        /// </summary>
        public const string LoadRankActivity = "LoadRankActivity";
        
        /// <summary>
        /// 加载冲值有礼活动界面
        /// </summary>
        public const string LoadPayActivity = "LoadPayActivity";
        #endregion

        #region 从外部界面控制入口跳到活动界面

        /// <summary>
        /// 跳转到活动界面指定Tab界面
        /// </summary>
        public const string SkipActivityLabel = "SkipActivityLabel";

        #endregion

        #region 活动列表面板中的逻辑

        #region 邮箱中的按钮处理

        /// <summary>
        /// 显示活动小图标
        /// </summary>
        public const string RefreshHallAnimation = "RefreshHallAnimation";

        /// <summary>
        /// 请求领取活动仙好成就信息
        /// </summary>
        public const string RequestLeftBigShowData = "RequestLeftBigShowData";

        /// <summary>
        /// 领取邮箱和好友大咖秀公告奖励
        /// </summary>
        public const string GetNoticeRewards = "GetNoticeRewards";

        /// <summary>
        /// 具体活动暂时不需要，操先隐藏
        /// </summary>
        public const string HideAllPage = "HideAllPage";

        #endregion

        #endregion
    }

    #endregion
}
