/*
 * Declares string constants only and holds no state or logic. Most values equal their constant
 * names, but a few differ, and three are composite format strings that need an argument before
 * use.
 */
namespace VELLAVO.Manager
{
	public class AudioClipType
	{
		public const string NormalBgMusic = "NormalBgMusic";

		/// <summary>
		/// The {0} placeholder makes this a composite format string, so it must go through
		/// string.Format before use; for example, string.Format(TableBgMusic, 2) yields
		/// "TableBgMusic2".
		/// </summary>
		public const string TableBgMusic = "TableBgMusic{0}";

		public const string Common_SceneEnvMusic = "Common_SceneEnvMusic";

		public const string Login_ClickLoginBtn = "Login_ClickLoginBtn";

		/// <summary>
		/// The value "CommonClickBtn" has no underscore, unlike the constant's name, so anything
		/// matching by string must use the value and not the name.
		/// </summary>
		public const string Common_ClickBtn = "CommonClickBtn";

		public const string Common_SwitchTabBtn = "Common_SwitchTabBtn";

		/// <summary>
		/// As with Common_ClickBtn, the value drops the underscore that the name has, giving
		/// "CommonClosePopWindow".
		/// </summary>
		public const string Common_ClosePopWindow = "CommonClosePopWindow";

		public const string Common_OpenAwardPop = "Common_OpenAwardPop";

		public const string Common_LoginAwardRoll = "Common_LoginAwardRoll";

		public const string Common_EruptChips = "Common_EruptChips";

		public const string Common_DeleteItem = "Common_DeleteItem";

		public const string Common_Upgrade = "Common_Upgrade";

		public const string Common_EffectReward = "Common_EffectReward";

		public const string Common_AddChips = "Common_AddChips";

		public const string Common_ReduceChips = "Common_ReduceChips";

		public const string Common_ShowLoginReward = "Common_ShowLoginReward";

		public const string Common_TurningPage = "Common_TurningPage";

		public const string CommonOpenPopWindow = "CommonOpenPopWindow";

		public const string CommonSliderOpenPopWindow = "CommonSliderOpenPopWindow";

		public const string ChestOpen = "ChestOpen";

		public const string ChestEnterPop = "ChestEnterPop";

		public const string Role_Upgrade_Level = "Role_Upgrade_Level";

		public const string Role_Upgrade_Star = "Role_Upgrade_Star";

		public const string Skill_Active_Other = "Skill_Active_Other";

		public const string Skill_Active_Self = "Skill_Active_Self";

		public const string RechargeSuccess = "RechargeSuccess";

		public const string Niudan_Open = "Niudan_Open";

		public const string Niudan_OpenAfter = "Niudan_OpenAfter";

		public const string Table_GetChest = "Table_GetChest";

		public const string Table_EnterRoomSelf = "Table_EnterRoomSelf";

		public const string Table_EnterRoomOther = "Table_EnterRoomOther";

		public const string Table_DrawCard = "Table_DrawCard";

		public const string Table_OperateTip = "Table_OperateTip";

		public const string Table_Normal_Win = "Table_Normal_Win";

		public const string Table_SuperWin = "Table_SuperWin";

		public const string Table_SpecialSuperWin = "Table_SpecialSuperWin";

		public const string Table_PassiveSelfLose = "Table_PassiveSelfLose";

		public const string Table_InitiativeSelfLose = "Table_InitiativeSelfLose";

		public const string Table_OxHead = "Table_OxHead";

		public const string Table_Tomato = "Table_Tomato";

		public const string Table_Kiss = "Table_Kiss";

		public const string Table_Beer = "Table_Beer";

		public const string Table_Rose = "Table_Rose";

		public const string Table_Bucket = "Table_Bucket";

		public const string Table_CountDown = "Table_CountDown";

		public const string Table_GameBegin = "Table_GameBegin";

		public const string Table_AddFriend = "Table_AddFriend";

		public const string Table_AddFriendComplete = "Table_AddFriendComplete";

		/// <summary>
		/// Another format string; string.Format(Table_Discard, 1) yields "Table_Discard1", and
		/// using it unformatted leaves the literal "{0}" in the key.
		/// </summary>
		public const string Table_Discard = "Table_Discard{0}";

		public const string Table_EnterTrustee = "Table_EnterTrustee";

		public const string Table_EnterTrusteeVoice = "Table_EnterTrusteeVoice";

		public const string Table_OffTrusteeVoice = "Table_OffTrusteeVoice";

		public const string Table_VS = "Table_VS";

		/// <summary>
		/// Format string like Table_Discard; an argument of 3 gives "Table_Follow3".
		/// </summary>
		public const string Table_Follow = "Table_Follow{0}";

		public const string Table_FollowBoom = "Table_FollowBoom";

		public const string Table_MarkWinner = "Table_MarkWinner";
	}
}
