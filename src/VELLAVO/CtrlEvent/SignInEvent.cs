/*
 * String event keys for the sign-in screen and its sub-views. They cover loading lottery awards,
 * exchange, help and record data; showing each view; spin and free lottery requests; and the mask,
 * icon animation and role award flags.
 */
namespace VELLAVO.CtrlEvent
{
	public class SignInEvent
	{
		public const string FadeInSignInView = "FadeInSignInView";

		public const string LoadSignLotteryAward = "LoadSignLotteryAward";

		public const string LoadSignInExchangeInfo = "LoadSignInExchangeInfo";

		public const string LoadSignInHelpInfo = "LoadSignInHelpInfo";

		public const string ShowSignInAwardView = "ShowSignInAwardView";

		public const string ShowSignInExchangeView = "ShowSignInExchangeView";

		public const string ShowSignInHelpView = "ShowSignInHelpView";

		public const string LoadLotteryRecordInfo = "LoadLotteryRecordInfo";

		public const string ApplyFreeLotteryReward = "ApplyFreeLotteryReward";

		/// <summary>
		/// The single and the repeated chip spin requests are separate keys, as is the free lottery
		/// request above.
		/// </summary>
		public const string ApplyChipSpinRewardOnce = "ApplyChipSpinRewardOnce";

		public const string ApplyChipSpinRewardMultiTimes = "ApplyChipSpinRewardMultiTimes";

		public const string LoadChipsBuyGoods = "LoadChipsBuyGoods";

		public const string SignInMaskIsShow = "SignInMaskIsShow";

		public const string SignInIconAnimation = "SignInIconAnimation";

		public const string IsHaveRoleAward = "IsHaveRoleAward";
	}
}
