// The game server stand-in: one client socket connection and the account it authenticated as (stands in for a session on the game's socket gateway).
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class SocketSession
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _sendLock = new object();
        private readonly HashSet<uint> _unacked = new HashSet<uint>();
        private uint _pushSeq;

        public SocketSession(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public string UserId { get; set; }

        // From the auth packet: the client's device code and the room it says it is in ("" for none).
        public string DeviceCode { get; set; }

        public string RoomId { get; set; }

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

        // A packet the server starts (a notification, a redirect) gets the session's next sequence id, and waits for its ack.
        public void Push(byte cmd, string payload)
        {
            uint seq;
            lock (_sendLock)
            {
                seq = ++_pushSeq;
                _unacked.Add(seq);
            }
            Send(cmd, seq, payload);
        }

        // The client acked the packet of this sequence id; false when no such packet waits for an ack.
        public bool Acked(uint seq)
        {
            lock (_sendLock)
            {
                return _unacked.Remove(seq);
            }
        }

        public void Close()
        {
            _client.Close();
        }
    }
}
