/*
 * Builds the localized chip reward label, joining the amount and the localized word "Chip" through
 * StringBuilderHelper.GetPathString in the order the current language needs.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;


namespace VELLAVO.CtrlEvent
{
	public class CommonRewardUtil
	{
		/// <summary>
		/// Chinese puts the number before the word; English, Indonesian and Thai put the word
		/// first. Any localization type not in the switch returns an empty string.
		/// </summary>
		public static string SplicingChip(long chipCount)
		{
			string chipStr = "";

			string chip = LocalizationManager.Instance().GetLocalizationText("Chip");

			switch (LocalizationManager.Instance()._localizition) {
				case LocalizationManager.LocalizationType.Chinese:
					chipStr = StringBuilderHelper.GetPathString(new string[] {chipCount.ToString (), chip});
					break;

				case LocalizationManager.LocalizationType.English:
					chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount.ToString ()});
					break;

				case LocalizationManager.LocalizationType.Indonesian:
					chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount.ToString ()});
					break;

				case LocalizationManager.LocalizationType.Thai:
					chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount.ToString ()});
					break;
			}

			return chipStr;
		}

		/// <summary>
		/// Uses the same per-language ordering as the long overload, but first passes the text
		/// through FormatUtil.GetFormatSize before joining.
		/// </summary>
		public static string SplicingChip(string chipCount)
		{
			string chipStr = "";

			// Null or empty input returns empty text without any localization lookup.
			if (!string.IsNullOrEmpty (chipCount)) {

				chipCount = FormatUtil.GetFormatSize (chipCount);
				string chip = LocalizationManager.Instance().GetLocalizationText("Chip");

				switch (LocalizationManager.Instance()._localizition) {
				case LocalizationManager.LocalizationType.Chinese:
						chipStr = StringBuilderHelper.GetPathString(new string[] {chipCount, chip});
					break;

				case LocalizationManager.LocalizationType.English:
						chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount});
					break;

				case LocalizationManager.LocalizationType.Indonesian:
						chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount});
					break;

				case LocalizationManager.LocalizationType.Thai:
						chipStr = StringBuilderHelper.GetPathString(new string[] {chip, chipCount});
					break;
				}
			}

			return chipStr;
		}
	}
}
