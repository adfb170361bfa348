/*
 * String event keys for the login award screen: showing it, fading it in, requesting an award, the
 * two Resp replies and its close notice.
 */
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.CtrlEvent
{
	public class LoginAwardEvent
	{
		public const string ShowLoginAwardView = "ShowLoginAwardView";

		public const string RespLoginAwardInfo = "RespLoginAwardInfo";

		public const string RequestGetLoginAward = "RequestGetLoginAward";

		public const string RespGetLoginAward = "RespGetLoginAward";

		public const string LoginAwardFadeIn = "LoginAwardFadeIn";

		public const string LoginAwardCloseed = "LoginAwardCloseed";
	}
}
