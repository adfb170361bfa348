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
        private readonly int _port;
        private readonly Func<string, string> _authenticate;
        private readonly Action<string> _log;
        private readonly List<SocketSession> _sessions = new List<SocketSession>();
        private TcpListener _listener;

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

        // Sends a notification {"a":command,"p":json} to each connection of the user; false when the user has none.
        public bool Push(string userId, string command, string json)
        {
            JObject packet = new JObject();
            packet["a"] = command;
            packet["p"] = string.IsNullOrEmpty(json) ? new JObject() : JToken.Parse(json);
            string payload = packet.ToString(Newtonsoft.Json.Formatting.None);

            List<SocketSession> targets;
            lock (_sessions)
            {
                targets = _sessions.FindAll(s => s.UserId == userId);
            }
            foreach (SocketSession session in targets)
            {
                try
                {
                    session.Push(payload);
                }
                catch (IOException)
                {
                    session.Close();
                }
            }
            _log(string.Format("TCP push u={0} {1} {2} -> {3} connection(s)", userId, command, payload, targets.Count));
            return targets.Count > 0;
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

        // False when the connection is to be closed.
        private bool Handle(SocketSession session, SocketFrame frame)
        {
            switch (frame.Cmd)
            {
                case SocketFrame.CmdAuth:
                    string token = TokenOf(frame.Text);
                    string userId = _authenticate(token);
                    if (userId == null)
                    {
                        _log("TCP auth refused, token " + token);
                        session.Send(SocketFrame.CmdAuthAck, frame.Seq, "{\"r\":\"" + Apis.CodeTokenInvalid + "\"}");
                        return false;
                    }
                    session.UserId = userId;
                    _log("TCP auth u=" + userId);
                    session.Send(SocketFrame.CmdAuthAck, frame.Seq, "{\"r\":\"0\",\"p\":{\"u\":\"" + userId + "\"}}");
                    break;
                case SocketFrame.CmdHeartbeat:
                    session.Send(SocketFrame.CmdHeartbeatAck, frame.Seq, null);
                    break;
                case SocketFrame.CmdPing:
                    session.Send(SocketFrame.CmdPingAck, frame.Seq, frame.Text);
                    break;
                case SocketFrame.CmdData:
                    _log(string.Format("TCP data u={0} {1}", session.UserId, frame.Text));
                    session.Send(SocketFrame.CmdDataAck, frame.Seq, null);
                    break;
                case SocketFrame.CmdDataAck:
                case SocketFrame.CmdMultiDataAck:
                case SocketFrame.CmdAuthFinishAck:
                    break;
                default:
                    _log(string.Format("TCP command {0} not handled u={1}", frame.Cmd, session.UserId));
                    break;
            }
            return true;
        }

        // The auth payload is the token, either bare or as JSON {"k":token,...} like the HTTP package.
        private static string TokenOf(string payload)
        {
            string text = payload.Trim();
            if (text.StartsWith("{"))
            {
                try
                {
                    JObject auth = JObject.Parse(text);
                    return (string)(auth["k"] ?? auth["token"]) ?? "";
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    return "";
                }
            }
            return text;
        }
    }
}
