/*
 * Declares string constants only and has no logic, so nothing in this code builds, combines or
 * plays anything from these values; callers decide how they are joined and used.
 */
namespace VELLAVO.Manager
{
	public class AKPlayCardAudioClipType
	{
		public const string Male = "Male_";

		public const string Female = "Female_";

		public const string ComparePoker = "ComparePoker";

		public const string FollowPoker = "FollowPoker";

		public const string FollowPokerAgain = "FollowPokerAgain";

		public const string ThreeOfKindSuperWin = "ThreeOfKindSuperWin";

		public const string FourOfKindSuperWin = "FourOfKindSuperWin";

		public const string FlushSuperWin = "FlushSuperWin";

		public const string StraightSuperWin = "StraightSuperWin";

		public const string StraightFlushSuperWin = "StraightFlushSuperWin";

		public const string CucurbitSuperWin = "CucurbitSuperWin";

		public const string QuickQuotationPrefix = "QuickQuotation";
	}
}
