/*
 * Formats a count of seconds as a zero-padded clock, with or without colons and with an optional
 * hour field.
 */
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.CtrlEvent
{
	public class LoginAwardUtil
	{
		// 格式化时间int:123321
		public static string FomatTimeOfSeconds(int outTime, bool bIsShowHour = true)
		{
			// Hours wrap at 24, so whole days are dropped. 123321 gives 10 hours, 15 minutes and
			// 21 seconds, shown as "10:15:21", or as "15:21" without the hour.
			int hour = outTime / 3600 % 24;
			int minute = outTime % 3600 / 60;
			int second = outTime % 60;

			string time = "";

			if (bIsShowHour) {
				time = StringBuilderHelper.GetPathString (new string[] {hour.ToString ().PadLeft (2, '0'), ":", minute.ToString ().PadLeft (2, '0'), ":", second.ToString ().PadLeft (2, '0')});
			} else {
				time = StringBuilderHelper.GetPathString (new string[] {minute.ToString ().PadLeft (2, '0'), ":", second.ToString ().PadLeft (2, '0')});
			}
			return time;
		}

		//格式化时间int:123321
		public static string FomatTimeOfSecondsNoSeg(int outTime, bool bIsShowHour)
		{
			// Same split as above but without separators: 123321 becomes "101521", or "1521"
			// without the hour.
			int hour = outTime / 3600 % 24;
			int minute = outTime % 3600 / 60;
			int second = outTime % 60;

			string time = "";

			if (bIsShowHour) {
				time = StringBuilderHelper.GetPathString (new string[] {hour.ToString ().PadLeft (2, '0'), minute.ToString ().PadLeft (2, '0'), second.ToString ().PadLeft (2, '0')});
			} else {
				time = StringBuilderHelper.GetPathString (new string[] {minute.ToString ().PadLeft (2, '0'), second.ToString ().PadLeft (2, '0')});
			}
			return time;
		}
	}
}
