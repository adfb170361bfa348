// The game server stand-in: one client socket connection and the account it authenticated as (stands in for a session on the game's socket gateway).
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class SocketSession
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _sendLock = new object();
        private uint _pushSeq;

        public SocketSession(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public string UserId { get; set; }

        public NetworkStream Stream
        {
            get { return _stream; }
        }

        public void Send(byte cmd, uint seq, string payload)
        {
            SocketFrame frame = new SocketFrame();
            frame.Cmd = cmd;
            frame.Seq = seq;
            frame.Payload = string.IsNullOrEmpty(payload) ? new byte[0] : Encoding.UTF8.GetBytes(payload);
            byte[] bytes = frame.Serialize();
            lock (_sendLock)
            {
                _stream.Write(bytes, 0, bytes.Length);
            }
        }

        // A packet the server starts (a notification) gets the session's next sequence id.
        public void Push(string payload)
        {
            uint seq;
            lock (_sendLock)
            {
                seq = ++_pushSeq;
            }
            Send(SocketFrame.CmdData, seq, payload);
        }

        public void Close()
        {
            _client.Close();
        }
    }
}
