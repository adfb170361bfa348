/*
 * String constants naming socket connection events: connect success or failure, authentication,
 * stream errors, host redirect and heartbeat timeout.
 */
namespace VELLAVO.Utils
{
	public class SocketStatus
	{
		public const string ConnectSuccess = "ConnectSuccess";
		public const string ConnectFailed ="ConnectFailed";
		public const string AuthSuccess = "AuthSuccess";
		public const string StreamError = "StreamError";
		public const string RedirectHost = "RedirectHost";
		public const string HeartbeatTimeout = "HeartbeatTimeout";
	}
}
