/*
 * Names the personal info events: editing the profile, name and avatar, loading base, game, role
 * and prop-cost info for the player and for others, using interactive props, level-up animation,
 * refusing to show cards, sex setting, opening the big head image, and fading panels out. Values
 * are matched as exact text.
 */
namespace VELLAVO.CtrlEvent
{
    public static class PersonalInfoEvent
    {
        public const string ShowInfoEditView = "ShowInfoEditView";

        public const string ShowAvatarEditView = "ShowAvatarEditView"; //打开头像编辑界面

        /// <summary>
        /// The value is SaveEditInfo, not UpdateEditInfo, and keys match on the value.
        /// </summary>
        public const string UpdateEditInfo = "SaveEditInfo"; //请求更新个人信息详细

        public const string UpdateUserName = "UpdateUserName"; //UserInfo更新用户名成功后通知UI显示改名后的名字

        public const string RequestUpdateUserName = "RequestUpdateUserName"; //请求更新用户名

        public const string ChangeHeadSysImage = "ChangeHeadSysImage"; //打开系统头像选择面板

        public const string ChangeHeadLocalImage = "ChangeHeadLocalImage"; //从本地图库获取图片

        public const string RefreshHeadImage = "RefreshHeadImage"; //通知PersonalInfoView显示新的头像

        public const string ShowSelfInfoWindow = "ShowSelfInfoWindow"; //显示自己的个人面板

        public const string LoadSelfBaseInfo = "LoadSelfBaseInfo";

        public const string LoadSelfGameInfo = "LoadSelfGameInfo";

        public const string ShowOtherInfoWindow = "ShowOtherInfoWindow"; //显示其他玩家的个人信息面板

        /// <summary>
        /// The base and game info loads for the player and for others are four separate keys.
        /// </summary>
        public const string LoadOtherBaseInfo = "LoadOtherBaseInfo";

        public const string LoadOtherGameInfo = "LoadOtherGameInfo";

        public const string UseInteractiveProps = "UseInteractiveProps";

        public const string ClosePanel = "ClosePanel"; //关闭个人账户面板

        public const string LoadPropCostInfo = "LoadPropCostInfo";

        public const string LoadOtherRoleInfo = "LoadOtherRoleInfo";

        /// <summary>
        /// The text is the same as TXGameEvent.ShowLevelUpAnimation, so these two constants are one
        /// key.
        /// </summary>
        public const string ShowLevelUpAnimation = "ShowLevelUpAnimation";

        /// <summary>
        /// The value is the generic FadeOut, so it is a different key from PersonalFadeOut below,
        /// and any other constant with the text FadeOut would share it.
        /// </summary>
        public const string FadeOut = "FadeOut";

        public const string UpdatePropCostInfo = "UpdatePropCostInfo";

        public const string PersonalNoticeFadeIn = "PersonalNoticeFadeIn"; //通知个人中心UI模块，个人中心的主界面已经淡入了

        public const string RequestOwnRolesInfo = "RequestOwnRolesInfo";//请求玩家拥有的形象信息

        public const string RequestRecordInfo = "RequestRecordInfo";//请求玩家相关的牌局数据

        public const string TryToUseProp = "TryToUseProp"; //其他模块请求PersonalInfoWindow，打开弹出道具提示框

        public const string CheckIsRefuseOutcome = "CheckIsRefuseOutcome"; //其他玩家模块请求检查玩家是否拒绝开牌

        public const string SetOutcomeRefuseStatus = "SetOutcomeRefuseStatus"; //玩家设置自己是否允许开牌

        public const string ShowBigHeadImage = "ShowBigHeadImage"; //打开头像大图

        public const string HideBigHeadImage = "HideBigHeadImage"; //关闭头像大图

        public const string TryToAddFriend = "TryToAddFriend";

        public const string JumpToShowRoleSystem = "JumpToShowRoleSystem"; //跳转到形象系统

        public const string SetSelfSexStatus = "SetSelfSexStatus"; //设置自己的性别

        public const string PersonalFadeOut = "PersonalFadeOut"; //个人信息FadeOut

        public const string RequestUpgradeInfo = "RequestUpgradeInfo"; //从服务器请求升级信息
    }
}
