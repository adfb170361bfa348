/*
 * String event keys for the role system screens. They cover group and role info requests, role
 * unlock and use, adding materials, skins, skills, level and star upgrades, and red dot refreshes.
 * Most values equal their names; the ones that do not are marked below. Code matching on the raw
 * string must use the value, not the constant's name.
 */
namespace VELLAVO.CtrlEvent
{
	public class RoleSystemEvent
	{
		public const string ShowRoleSystemView = "ShowRoleSystemView";

		public const string ShowRolePropertyUnlockView = "ShowRolePropertyUnlockView";

		public const string ShowRolePropertySelectMatsView = "ShowRolePropertySelectMatsView";

		/// <summary>
		/// Same value as BackpackEvent.EventClose, so the two cannot be told apart by their string.
		/// </summary>
		public const string EventClose = "EventClose";

		public const string EventOpen = "EventOpen";

		public const string AppRequestGroupInfo = "AppRequestGroupInfo";

		public const string AppRequestSingleGroupInfo = "AppRequestSingleGroupInfo";

		public const string AppRequestCheckRoleMsg = "AppRequestCheckRoleMsg";

		public const string SelectGroup = "SelectGroup";

		/// <summary>
		/// The value drops the "App" prefix that the constant name has.
		/// </summary>
		public const string AppRequestUseOneRole = "RequestUseOneRole";

		public const string TryUnlockRole = "TryUnlockRole";

		public const string CheckComingSoonRole = "CheckComingSoonRole";

		/// <summary>
		/// The name says Switch, but the value is "ShowCurSelectRoleProperty".
		/// </summary>
		public const string SwitchCurSelectRoleProperty = "ShowCurSelectRoleProperty";

        public const string RefreshSelectedGroupRoleProperty = "RefreshSelectedGroupRoleProperty";

		public const string SwitchPosInGroup = "SwitchPosInGroup";

		public const string SetLastAddMatList = "SetLastAddMatList";

		public const string FinishAddMat = "FinishAddMat";

		public const string RequestQuickAddMat = "RequestQuickAddMat";

		public const string RequestUnlockSkin = "RequestUnlockSkin";

		public const string RequestUseSkin = "RequestUseSkin";

		public const string RequestUnLockRole = "RequestUnLockRole";

		public const string RequestGetSkin = "RequestGetSkin";

		public const string AppRequestUpdateSkinDataInView = "AppRequestUpdateSkinDataInView";

		public const string AppRequestRefreshAfterAddMat = "AppRequestRefreshAfterAddMat";

		public const string RequestSwitchSkill = "RequestSwitchSkill";

		public const string RequestUpgradeRoleLevel = "RequestUpgradeRoleLevel";

		public const string RequestUpgradeRoleStar = "RequestUpgradeRoleStar";

		public const string SaveLevelInfoAfterAddMat = "SaveLevelInfoAfterAddMat";

		/// <summary>
		/// The value is spelled "PrewviewRoleSkin", which differs from the constant name.
		/// </summary>
		public const string PreviewRoleSkin = "PrewviewRoleSkin";

		public const string ShowUpgradeDot = "ShowUpgradeDot";

		public const string RequestGetRoleLevelList = "RequestGetRoleLevelList";

		public const string UpgradeStartSuccess = "UpgradeStartSuccess";

		public const string UpgradeLevelSuccess = "UpgradeLevelSuccess";

		public const string RefreshRoleSystemRedDot = "RefreshRoleSystemRedDot";

		public const string SelectRefreshRoleSkin = "SelectRefreshRoleSkin";

		public const string RefreshRequestGroupInfo = "RefreshRequestGroupInfo";
	}
}
