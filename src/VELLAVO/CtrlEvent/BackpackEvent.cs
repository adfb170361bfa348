/*
 * Declares the string keys used as event names for the backpack screen and its store, role, prop
 * and experience-card actions, plus two integer column counts; each string key's value equals its
 * own name.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.CtrlEvent
{
	public class BackpackEvent
	{
		public const int RoleColumnCount = 3;

		public const int PropColumnCount = 5;

		public const string ShowBackpackView = "ShowBackpackView";

		public const string EventTabChange = "EventTabChange";

		public const string EventOpenStoreView = "EventOpenStoreView";

		public const string EventRoleItemSelected = "EventRoleItemSelected";

		public const string EventUseRole = "EventUseRole";

		public const string EventPropItemSelected = "EventPropItemSelected";

		public const string EventUseProp = "EventUseProp";

		public const string BackpackFadeIn = "BackpackFadeIn";

		/// <summary>
		/// Same value as RoleSystemEvent.EventClose, so code matching only on the string cannot
		/// tell the two close events apart.
		/// </summary>
		public const string EventClose = "EventClose";

		public const string EventEnterAniFinished = "EventEnterAniFinished";

		public const string EventRequestUsingRole = "EventRequestUsingRole";

		public const string ExperienceCardTimerMinusOne = "ExperienceCardTimerMinusOne";

		public const string EventStoreBuyRole = "EventStoreBuyRole";

		public const string EventStoreBuyProp = "EventStoreBuyProp";

		public const string EventExperienceCardTimeOut = "EventExperienceCardTimeOut";
	}
}
