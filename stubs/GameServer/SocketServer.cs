// The game server stand-in: the TCP channel the client's socket (SocketManger's RoomSocketClient) talks to (stands in for the game's socket gateway).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class SocketServer
    {
        // The client (RoomSocketClient) heartbeats every 5 s once authenticated and gives up after 15 s without an ack;
        // a connection that sends nothing for this long is closed.
        public const int IdleTimeoutMs = 30000;

        private readonly int _port;
        private readonly Func<string, string> _authenticate;
        private readonly Action<string> _log;
        private readonly List<SocketSession> _sessions = new List<SocketSession>();
        private TcpListener _listener;

        // Called with the user id when a connection has authenticated (after its ack).
        public Action<string> Authenticated { get; set; }

        // authenticate: token -> user id, or null for an unknown token.
        public SocketServer(int port, Func<string, string> authenticate, Action<string> log)
        {
            _port = port;
            _authenticate = authenticate;
            _log = log;
        }

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, _port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer TCP" }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_sessions)
            {
                foreach (SocketSession session in _sessions)
                {
                    session.Close();
                }
                _sessions.Clear();
            }
        }

        // Sends a notification, a CMD_DATA packet {"a":command,"p":json}, to each authenticated connection of the user;
        // the client acks it with CMD_DATA_ACK under the same sequence id. False when the user has no connection.
        public bool Push(string userId, string command, string json)
        {
            JObject packet = new JObject();
            packet["a"] = command;
            packet["p"] = string.IsNullOrEmpty(json) ? new JObject() : JToken.Parse(json);
            string payload = packet.ToString(Newtonsoft.Json.Formatting.None);

            List<SocketSession> targets = SessionsOf(userId);
            foreach (SocketSession session in targets)
            {
                try
                {
                    session.Push(SocketFrame.CmdData, payload);
                }
                catch (IOException)
                {
                    session.Close();
                }
            }
            _log(string.Format("TCP push u={0} {1} {2} -> {3} connection(s)", userId, command, payload, targets.Count));
            return targets.Count > 0;
        }

        // Sends CMD_REDIRECT {"h":"ip:port"} to each connection of the user: the client acks, closes and connects there.
        public bool Redirect(string userId, string host)
        {
            string payload = new JObject { ["h"] = host }.ToString(Newtonsoft.Json.Formatting.None);
            List<SocketSession> targets = SessionsOf(userId);
            foreach (SocketSession session in targets)
            {
                try
                {
                    session.Push(SocketFrame.CmdRedirect, payload);
                }
                catch (IOException)
                {
                    session.Close();
                }
            }
            _log(string.Format("TCP redirect u={0} {1} -> {2} connection(s)", userId, payload, targets.Count));
            return targets.Count > 0;
        }

        private List<SocketSession> SessionsOf(string userId)
        {
            lock (_sessions)
            {
                return _sessions.FindAll(s => s.UserId != null && s.UserId == userId);
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.ReceiveTimeout = IdleTimeoutMs;
                SocketSession session = new SocketSession(client);
                lock (_sessions)
                {
                    _sessions.Add(session);
                }
                new Thread(() => Serve(session)) { IsBackground = true, Name = "GameServer TCP session" }.Start();
            }
        }

        private void Serve(SocketSession session)
        {
            try
            {
                SocketFrame frame;
                while ((frame = SocketFrame.Read(session.Stream)) != null && Handle(session, frame))
                {
                }
            }
            catch (Exception e)
            {
                _log("TCP connection error: " + e.Message);
            }
            finally
            {
                session.Close();
                lock (_sessions)
                {
                    _sessions.Remove(session);
                }
                _log("TCP closed u=" + session.UserId);
            }
        }

        // What RoomSocketClient sends: CMD_AUTH {"k":token,"d":device code,"r":room id}, answered CMD_AUTH_ACK {"r":"0"}
        // (else {"r":"401"} and the connection is closed); then CMD_HEARTBEAT every 5 s (empty), answered CMD_HEARTBEAT_ACK
        // (empty) under the same sequence id; and the acks of what the server sends (CMD_DATA_ACK, CMD_MULTI_DATA_ACK,
        // CMD_PING_ACK, CMD_AUTH_FINISH_ACK, CMD_REDIRECT_ACK), each under the sequence id of the packet it acks.
        // False when the connection is to be closed.
        private bool Handle(SocketSession session, SocketFrame frame)
        {
            switch (frame.Cmd)
            {
                case SocketFrame.CmdAuth:
                    JObject auth = AuthOf(frame.Text);
                    string token = (string)auth["k"] ?? "";
                    session.DeviceCode = (string)auth["d"] ?? "";
                    session.RoomId = (string)auth["r"] ?? "";
                    string userId = _authenticate(token);
                    if (userId == null)
                    {
                        _log(string.Format("TCP auth refused, token '{0}' d={1}", token, session.DeviceCode));
                        session.Send(SocketFrame.CmdAuthAck, frame.Seq, "{\"r\":\"" + Apis.CodeTokenInvalid + "\"}");
                        return false;
                    }
                    session.UserId = userId;
                    _log(string.Format("TCP auth u={0} d={1} r={2}", userId, session.DeviceCode, session.RoomId));
                    session.Send(SocketFrame.CmdAuthAck, frame.Seq, "{\"r\":\"0\"}");
                    if (Authenticated != null)
                    {
                        Authenticated(userId);
                    }
                    break;
                case SocketFrame.CmdHeartbeat:
                    if (session.UserId == null)
                    {
                        _log("TCP heartbeat before auth, closed");
                        return false;
                    }
                    session.Send(SocketFrame.CmdHeartbeatAck, frame.Seq, null);
                    break;
                case SocketFrame.CmdData:
                    // RoomSocketClient sends no data of its own; a data packet is acked and logged.
                    _log(string.Format("TCP data u={0} {1}", session.UserId, frame.Text));
                    session.Send(SocketFrame.CmdDataAck, frame.Seq, null);
                    break;
                case SocketFrame.CmdDataAck:
                case SocketFrame.CmdMultiDataAck:
                case SocketFrame.CmdPingAck:
                case SocketFrame.CmdAuthFinishAck:
                    if (!session.Acked(frame.Seq))
                    {
                        _log(string.Format("TCP ack {0} of unknown sequence id {1} u={2}", frame.Cmd, frame.Seq, session.UserId));
                    }
                    break;
                case SocketFrame.CmdRedirectAck:
                    session.Acked(frame.Seq);
                    _log("TCP redirect acked u=" + session.UserId);
                    return false;
                default:
                    _log(string.Format("TCP command {0} not handled u={1}", frame.Cmd, session.UserId));
                    break;
            }
            return true;
        }

        // The auth payload: {"k":token,"d":device code,"r":room id}; anything else reads as no token.
        private static JObject AuthOf(string payload)
        {
            try
            {
                return JObject.Parse(payload);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return new JObject();
            }
        }
    }
}
