/*
 * Keeps one TCP connection to a room server on a background thread and turns what arrives into
 * events for the main thread. Open starts a thread tagged with a new generation number. Close and
 * every later Open raise that number, and a thread whose number is stale stops and has its events
 * dropped. Each connection sends an auth package, waits for its ack, then sends heartbeats and
 * acknowledges server packages by echoing their sequence id. Received events wait in a locked
 * queue until FrameDispatch, called each frame on the main thread, hands them to the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Manager
{
    // 房间长连接：SocketPackage分包，连上后先认证，之后定时心跳；推送的数据在主线程(FrameDispatch)里派发
    public class RoomSocketClient : MonoBehaviour
    {
        /// <summary>
        /// Every package starts with this fixed-size header, which SocketPackage.DecodeHeader reads
        /// and which carries the payload length.
        /// </summary>
        private const int HEADER_LENGTH = 10;
        /// <summary>
        /// A connect that has not finished within this time counts as a failure and is retried.
        /// </summary>
        private const int CONNECT_TIMEOUT_MS = 5000;
        private const float HEARTBEAT_INTERVAL = 5f;    // 心跳间隔(秒)
        /// <summary>
        /// Also bounds the wait for the auth ack: without it within 15 s the connection fails and
        /// is retried.
        /// </summary>
        private const float HEARTBEAT_TIMEOUT = 15f;    // 多久没收到心跳回包算超时(秒)
        private const int RECONNECT_INTERVAL_MS = 3000; // 断线后隔多久自动重连

        /// <summary>
        /// Read by Open. A redirect overwrites it with the new address, so a later Open goes to the
        /// redirected server.
        /// </summary>
        public string _currentHost = "";    // "ip:port"
        public string _userToken = "";
        public string _deviceCode = "";
        public string _roomID = "";

        private IEventDispatcher _dispatcher;
        private Thread _thread;
        private TcpClient _tcpClient;
        private NetworkStream _stream;
        /// <summary>
        /// Cleared by Close; the network thread checks it together with the generation on each loop
        /// pass and before reconnecting.
        /// </summary>
        private volatile bool _running = false;
        /// <summary>
        /// Raised by every Open and Close. Each thread keeps the value it started with and stops,
        /// or drops its events, once the two differ.
        /// </summary>
        private int _generation = 0;
        /// <summary>
        /// Sequence id for packages this client starts; acks reuse the server's id instead.
        /// </summary>
        private uint _sequenceId = 0;
        /// <summary>
        /// Filled by the network thread and drained by FrameDispatch; every access holds its lock.
        /// </summary>
        private readonly Queue<KeyValuePair<string, object>> _events = new Queue<KeyValuePair<string, object>>();

        public void Init(IEventDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void Open()
        {
            // Closing first makes any thread from an earlier Open see its generation change and
            // stop.
            Close();
            string host;
            int port;
            if (!ParseHost(_currentHost, out host, out port))
            {
                Debug.LogErrorFormat("RoomSocketClient | invalid host: {0}", _currentHost);
                // With no thread started, this posts without a generation check, and FrameDispatch
                // delivers ConnectionFailed on the next frame.
                PostEvent(SocketManger.ConnectionEvent.ConnectionFailed, null);
                return;
            }
            _running = true;
            int generation = ++_generation;
            // Copies are taken now, so changing the fields later does not affect this thread's
            // reconnects; only a redirect rereads them.
            string token = _userToken;
            string deviceCode = _deviceCode;
            string roomID = _roomID;
            _thread = new Thread(() => Run(generation, host, port, token, deviceCode, roomID));
            _thread.IsBackground = true;
            _thread.Name = "RoomSocketClient";
            _thread.Start();
        }

        public void Close()
        {
            // Raising the generation is what stops the thread: it is not joined, and setting
            // _thread to null only drops the reference. Queued events from the old session are
            // cleared so none reach listeners after Close.
            _running = false;
            _generation++;
            CloseSocket();
            _thread = null;
            lock (_events)
            {
                _events.Clear();
            }
        }

        // 主线程每帧调用：派发收到的事件
        public void FrameDispatch()
        {
            // Events are taken one at a time under the lock and dispatched outside it, so the
            // network thread never waits on a handler. A throwing handler is logged and the rest
            // still go out; with no dispatcher, events are dropped.
            while (true)
            {
                KeyValuePair<string, object> evt;
                lock (_events)
                {
                    if (_events.Count == 0)
                    {
                        return;
                    }
                    evt = _events.Dequeue();
                }
                if (_dispatcher == null)
                {
                    continue;
                }
                try
                {
                    // Events without data, such as connection events or pushes whose model failed,
                    // are dispatched without an argument.
                    if (evt.Value != null)
                    {
                        _dispatcher.Dispatch(evt.Key, evt.Value);
                    }
                    else
                    {
                        _dispatcher.Dispatch(evt.Key);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void OnDestroy()
        {
            // Stops the network thread when the object is destroyed.
            Close();
        }

        #region 网络线程

        // 断线后自动重连：每次失败都派发ConnectionFailed，NetReconnectManager计数，自动重连次数用完后CloseChannel停止
        private void Run(int generation, string host, int port, string token, string deviceCode, string roomID)
        {
            // Connect returns true only after an exception while this generation was current, and
            // the loop then waits 3 s and retries. Auth failure, a redirect, a heartbeat timeout
            // or being superseded return false and end the loop.
            while (Connect(generation, host, port, token, deviceCode, roomID))
            {
                Thread.Sleep(RECONNECT_INTERVAL_MS);
                if (!_running || generation != _generation)
                {
                    return;
                }
            }
        }

        private bool Connect(int generation, string host, int port, string token, string deviceCode, string roomID)
        {
            bool failed = false;
            try
            {
                TcpClient client = new TcpClient();
                // ConnectAsync is waited on for at most 5000 ms. A timeout throws, and the catch
                // turns that into ConnectionFailed and a retry.
                if (!client.ConnectAsync(host, port).Wait(CONNECT_TIMEOUT_MS) || !client.Connected)
                {
                    client.Close();
                    throw new IOException("connect timeout");
                }
                lock (this)
                {
                    // Checked under the lock that CloseSocket takes, so a Close during the connect
                    // makes this thread drop the new client instead of installing it.
                    if (generation != _generation)
                    {
                        client.Close();
                        return false;
                    }
                    _tcpClient = client;
                    _stream = client.GetStream();
                }

                // 认证
                Dictionary<string, object> auth = new Dictionary<string, object>();
                // The auth payload is JSON with keys k, d and r; null values are sent as empty
                // strings.
                auth["k"] = token ?? "";
                auth["d"] = deviceCode ?? "";
                auth["r"] = roomID ?? "";
                Send(SocketCommand.CMD_AUTH, MiniJSON.Json.Serialize(auth));

                bool authed = false;
                DateTime lastHeartbeatSend = DateTime.UtcNow;
                // Until auth succeeds, this stamp marks when the auth was sent, so the same 15 s
                // limit times the wait for the auth ack.
                DateTime lastHeartbeatAck = DateTime.UtcNow;
                while (_running && generation == _generation)
                {
                    if (authed)
                    {
                        DateTime now = DateTime.UtcNow;
                        // For example, with the last ack at 0 s and heartbeats sent at 5, 10 and
                        // 15 s, none of them acked, HeartbeatTimeout is posted just after 15 s and
                        // Run does not retry.
                        if ((now - lastHeartbeatAck).TotalSeconds > HEARTBEAT_TIMEOUT)
                        {
                            Debug.LogWarning("RoomSocketClient | heartbeat timeout");
                            PostEvent(generation, SocketManger.ConnectionEvent.HeartbeatTimeout, null);
                            break;
                        }
                        if ((now - lastHeartbeatSend).TotalSeconds >= HEARTBEAT_INTERVAL)
                        {
                            Send(SocketCommand.CMD_HEARTBEAT, null);
                            lastHeartbeatSend = now;
                        }
                    }
                    else if ((DateTime.UtcNow - lastHeartbeatAck).TotalSeconds > HEARTBEAT_TIMEOUT)
                    {
                        throw new IOException("auth timeout");
                    }

                    // Polls for 100 ms, so the loop wakes several times a second to check timers
                    // and the running flag even with no traffic; a read starts only once data is
                    // waiting.
                    if (!_tcpClient.Client.Poll(100 * 1000, SelectMode.SelectRead))
                    {
                        continue;
                    }
                    SocketPackage package = ReadPackage();
                    if (package == null)
                    {
                        // A null package means the stream ended mid-read; throwing routes it to
                        // ConnectionFailed and a retry.
                        throw new IOException("connection closed");
                    }

                    switch ((SocketCommand)package._cmd)
                    {
                        case SocketCommand.CMD_AUTH_ACK:
                            // Both timers restart at auth, so the first heartbeat goes out 5 s
                            // later.
                            if (IsAuthSuccess(package))
                            {
                                authed = true;
                                lastHeartbeatAck = DateTime.UtcNow;
                                lastHeartbeatSend = DateTime.UtcNow;
                                PostEvent(generation, SocketManger.ConnectionEvent.ConnectionSuccess, null);
                            }
                            else
                            {
                                Debug.LogErrorFormat("RoomSocketClient | auth failed: {0}", PayloadText(package));
                                PostEvent(generation, SocketManger.ConnectionEvent.ConnectionFailed, null);
                                return false;
                            }
                            break;
                        case SocketCommand.CMD_HEARTBEAT_ACK:
                            lastHeartbeatAck = DateTime.UtcNow;
                            break;
                        case SocketCommand.CMD_PING:
                            // Packages the server starts are acknowledged with the server's own
                            // sequence id.
                            Send(SocketCommand.CMD_PING_ACK, null, package._sequenceid);
                            break;
                        case SocketCommand.CMD_AUTH_FINISH:
                            Send(SocketCommand.CMD_AUTH_FINISH_ACK, null, package._sequenceid);
                            break;
                        case SocketCommand.CMD_DATA:
                            Send(SocketCommand.CMD_DATA_ACK, null, package._sequenceid);
                            // The ack goes out before handling, so a push is acknowledged even
                            // when its content is invalid.
                            HandleData(generation, MiniJSON.Json.Deserialize(PayloadText(package)) as IDictionary);
                            break;
                        case SocketCommand.CMD_MULTI_DATA:
                            Send(SocketCommand.CMD_MULTI_DATA_ACK, null, package._sequenceid);
                            // A batch is a JSON array of pushes handled in order; any item that is
                            // not an object is logged as invalid.
                            IList list = MiniJSON.Json.Deserialize(PayloadText(package)) as IList;
                            if (list != null)
                            {
                                foreach (object item in list)
                                {
                                    HandleData(generation, item as IDictionary);
                                }
                            }
                            break;
                        case SocketCommand.CMD_REDIRECT:
                            Send(SocketCommand.CMD_REDIRECT_ACK, null, package._sequenceid);
                            HandleRedirect(generation, PayloadText(package));
                            // The redirected session has already run to its end inside
                            // HandleRedirect; returning false keeps Run from reconnecting to the
                            // old host.
                            return false;
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from a closed or superseded session post no event, and failed stays false
                // so Run stops.
                if (_running && generation == _generation)
                {
                    Debug.LogWarningFormat("RoomSocketClient | connection error: {0}", e.Message);
                    PostEvent(generation, SocketManger.ConnectionEvent.ConnectionFailed, null);
                    failed = true;
                }
            }
            finally
            {
                // Only the current generation closes the shared socket, so a stale thread does not
                // close one that a newer Open installed.
                if (generation == _generation)
                {
                    CloseSocket();
                }
            }
            return failed;
        }

        // 推送数据：{"a":接口名,"p":参数}
        private void HandleData(int generation, IDictionary msg)
        {
            // A message without a string "a" is logged and dropped.
            if (msg == null || !(msg["a"] is string))
            {
                Debug.LogError("RoomSocketClient | invalid data package");
                return;
            }
            string apiName = msg["a"] as string;
            object data = null;
            if (msg.Contains("p") && msg["p"] != null)
            {
                // The model type is chosen by api name. When none exists or parsing fails, the
                // event still goes out under the api name, with null data.
                IApiParameter parameter = ApiParameterBuilder.BuilderParameter(apiName) as IApiParameter;
                if (parameter == null)
                {
                    Debug.LogWarningFormat("RoomSocketClient | no model for api: {0}", apiName);
                }
                else if (!parameter.FromObject(msg["p"]))
                {
                    Debug.LogErrorFormat("RoomSocketClient | parse api: {0} failed", apiName);
                }
                else
                {
                    data = parameter;
                }
            }
            PostEvent(generation, apiName, data);
        }

        // 转接到另一个地址：{"h":"ip:port"}
        private void HandleRedirect(int generation, string payload)
        {
            IDictionary dict = MiniJSON.Json.Deserialize(payload) as IDictionary;
            string newHost = dict != null ? dict["h"] as string : null;
            // The old connection is closed before connecting elsewhere.
            CloseSocket();
            string host;
            int port;
            if (generation != _generation || !ParseHost(newHost, out host, out port))
            {
                PostEvent(generation, SocketManger.ConnectionEvent.ConnectionFailed, null);
                return;
            }
            _currentHost = newHost;
            // Runs the new host's whole session, reconnects included, nested on this thread;
            // token, device code and room ID are reread from the fields here.
            Run(generation, host, port, _userToken, _deviceCode, _roomID);
        }

        private bool IsAuthSuccess(SocketPackage package)
        {
            IDictionary dict = MiniJSON.Json.Deserialize(PayloadText(package)) as IDictionary;
            // Only the string "0" under "r" is success; a JSON number 0 is not a string and counts
            // as failure.
            return dict != null && "0".Equals(dict["r"] as string);
        }

        private SocketPackage ReadPackage()
        {
            // Reads the whole header, then exactly the payload length it declares. End of stream
            // at either step returns null, and a header that does not decode throws.
            byte[] header = ReadBytes(HEADER_LENGTH);
            if (header == null)
            {
                return null;
            }
            SocketPackage package = new SocketPackage();
            if (!package.DecodeHeader(header))
            {
                throw new IOException("bad package header");
            }
            if (package._payloadLength > 0)
            {
                byte[] payload = ReadBytes((int)package._payloadLength);
                if (payload == null)
                {
                    return null;
                }
                package._payload = payload;
            }
            return package;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                // Stream.Read may return fewer bytes than asked, so this loops until count bytes
                // are in; a result of 0 means the peer closed.
                int read = _stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    return null;
                }
                offset += read;
            }
            return buffer;
        }

        private void Send(SocketCommand cmd, string payload, uint sequenceId = 0)
        {
            SocketPackage package = new SocketPackage();
            package._cmd = (byte)cmd;
            package._sequenceid = sequenceId != 0 ? sequenceId : ++_sequenceId;
            if (payload != null)
            {
                package.AddPayload(payload);
            }
            byte[] data = package.Serialize();
            // Uses the same lock as CloseSocket, so a write never overlaps a close; after a close
            // the package is simply not written.
            lock (this)
            {
                if (_stream != null)
                {
                    _stream.Write(data, 0, data.Length);
                }
            }
        }

        private static string PayloadText(SocketPackage package)
        {
            // A missing or empty payload yields an empty string rather than null.
            if (package._payload == null || package._payload.Length == 0)
            {
                return "";
            }
            return System.Text.Encoding.UTF8.GetString(package._payload);
        }

        private void CloseSocket()
        {
            // Called from both threads; the lock and the nulled fields make a second call do
            // nothing.
            lock (this)
            {
                if (_stream != null)
                {
                    _stream.Close();
                    _stream = null;
                }
                if (_tcpClient != null)
                {
                    _tcpClient.Close();
                    _tcpClient = null;
                }
            }
        }

        #endregion

        private void PostEvent(string evt, object data)
        {
            lock (_events)
            {
                _events.Enqueue(new KeyValuePair<string, object>(evt, data));
            }
        }

        private void PostEvent(int generation, string evt, object data)
        {
            // Drops events from a thread whose session was closed or replaced.
            if (generation != _generation)
            {
                return;
            }
            PostEvent(evt, data);
        }

        private static bool ParseHost(string address, out string host, out int port)
        {
            host = null;
            port = 0;
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            string s = address.Trim();
            int scheme = s.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                s = s.Substring(scheme + 3);
            }
            s = s.TrimEnd('/');
            int colon = s.LastIndexOf(':');
            // Splits at the last colon. No colon, an empty host as in ":8302", or a non-numeric
            // port fails.
            if (colon <= 0 || !int.TryParse(s.Substring(colon + 1), out port))
            {
                return false;
            }
            host = s.Substring(0, colon);
            return true;
        }
    }
}
