namespace VELLAVO.Utils
{
	//socket操作命令
	public enum SocketCommand
	{
		/// <summary>
		/// Numbering starts at 1, so each request is odd and its ACK is one higher; for example,
		/// CMD_AUTH_FINISH is 13 and its ACK is 14. Inserting a member mid-list shifts every later
		/// value.
		/// </summary>
		CMD_AUTH = 1,       //验证
		CMD_AUTH_ACK,       //验证返回
		CMD_HEARTBEAT,		//心跳
		CMD_HEARTBEAT_ACK,	//心跳返回
		CMD_DATA,           //通信数据包
		CMD_DATA_ACK,		//通信数据包返回
		CMD_MULTI_DATA,		//通信多条数据包
		CMD_MULTI_DATA_ACK,	//通信多条数据包返回
		CMD_PING,           //Ping
		CMD_PING_ACK,		//Pong
		CMD_REDIRECT,		//连接转接
		CMD_REDIRECT_ACK,	//连接转接返回
        CMD_AUTH_FINISH,    //验证完成通知，前一轮认证完成时发送，收到后开始继续下一轮认证
        CMD_AUTH_FINISH_ACK,//转发认证完成通知
    }
}
