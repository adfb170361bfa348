/*
 * Turns a duration in seconds into localized text such as hours plus minutes. It keeps at most len
 * non-zero units, taken from days down to the unit that maxIndex selects.
 */
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.CtrlEvent;
using VELLAVO.Utils;
using VELLAVO.ApiModel;

namespace VELLAVO.CtrlEvent
{
	public class BackpackUtil
	{
		// maxIndex 0->天 , 1->时 , 2->分 , 3->秒
		public static string FormatTime(int time, int len=2, int maxIndex=2)
		{
			// Negative input yields an empty string instead of a negative breakdown.
			if (time < 0) {
				return "";
			}

			// Splits the total by successive subtraction; 90061 gives 1 day, 1 hour, 1 minute and
			// 1 second.
			int day = time / (60 * 60 * 24);
			int hour = (time - day * 24 * 60 * 60) / (60 * 60);
			int minute = (time - day * 24 * 60 * 60 - hour * 60 * 60) / 60;
			int second = (time - day * 24 * 60 * 60 - hour * 60 * 60 - minute * 60);

			int[] timeArray = {day, hour, minute, second};
			// Singular labels are used when a unit is exactly 1; the plural set below is used for
			// values above 1.
			string[] strUnit = {StringBuilderHelper.GetPathString(new string[] {day.ToString (), LocalizationManager.Instance().GetLocalizationText("Day") }), StringBuilderHelper.GetPathString(new string[] {hour.ToString (), LocalizationManager.Instance().GetLocalizationText("Hour") }), StringBuilderHelper.GetPathString(new string[] {minute.ToString (), LocalizationManager.Instance().GetLocalizationText("Minute") }), StringBuilderHelper.GetPathString(new string[] {second.ToString (), LocalizationManager.Instance().GetLocalizationText("Second") })};
			string[] strUnits = {StringBuilderHelper.GetPathString(new string[] {day.ToString (), LocalizationManager.Instance().GetLocalizationText("Days") }), StringBuilderHelper.GetPathString(new string[] {hour.ToString (), LocalizationManager.Instance().GetLocalizationText("Hours") }), StringBuilderHelper.GetPathString(new string[] {minute.ToString (), LocalizationManager.Instance().GetLocalizationText("Minutes") }), StringBuilderHelper.GetPathString(new string[] {second.ToString (), LocalizationManager.Instance().GetLocalizationText("Seconds") })};
			int lastCount = 0;
			string returnStr = "";

			if (strUnit.Length == timeArray.Length && strUnits.Length == timeArray.Length) {

				// A maxIndex above 3 has no matching unit, so the result is empty.
				if (maxIndex + 1 > strUnit.Length) {
					return returnStr;
				}

				for (int i = 0; i < maxIndex + 1; ++i) {
					
					int timeTemp = timeArray [i];
					// Zero units add nothing and do not count toward len. With the defaults, 3725
					// skips the day and gives 1 hour plus 2 minutes. Input under 60 gives empty
					// text, because seconds lie outside the default range.
					if (timeTemp == 0) {
						returnStr = StringBuilderHelper.GetPathString(new string[] {returnStr, ""});
					} else {
						if (timeTemp == 1) {
							returnStr = StringBuilderHelper.GetPathString(new string[] {returnStr, strUnit [i]});
						} else if (timeTemp > 1) {
							returnStr = StringBuilderHelper.GetPathString(new string[] {returnStr, strUnits [i]});
						}
						lastCount++;
						if (lastCount >= len) {
							break;
						}
					}
				}
			}
			return returnStr;
		}
	}
}
