// The game server stand-in: HTTP and TCP on 127.0.0.1, answering the client from world.json (stands in for the game's servers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameServer
    {
        // A blank 1x1 PNG, the answer to every image GET.
        private static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

        private readonly object _gate = new object();
        private readonly World _world;
        private readonly Apis _apis;
        private readonly SocketServer _socket;
        private readonly List<string> _calls = new List<string>();
        private HttpListener _http;

        public GameServer(string worldPath, int httpPort, int tcpPort)
        {
            HttpPort = httpPort;
            TcpPort = tcpPort;
            _world = new World(worldPath);
            _apis = new Apis(_world, httpPort, tcpPort);
            _apis.Push = Push;
            _socket = new SocketServer(tcpPort, Authenticate, Write);
            _socket.Authenticated = Connected;
        }

        public int HttpPort { get; private set; }

        public int TcpPort { get; private set; }

        // Each request and what it was answered, one line each.
        public Action<string> Log { get; set; }

        // The API names called so far, in order ("tcp:auth" and the like for the socket).
        public List<string> Calls
        {
            get
            {
                lock (_calls)
                {
                    return new List<string>(_calls);
                }
            }
        }

        public World World
        {
            get { return _world; }
        }

        public Apis Apis
        {
            get { return _apis; }
        }

        public void Start()
        {
            _http = new HttpListener();
            _http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", HttpPort));
            _http.Start();
            _socket.Start();
            _apis.StartTables();
            new Thread(HttpLoop) { IsBackground = true, Name = "GameServer HTTP" }.Start();
            Write(string.Format("GameServer listening: HTTP 127.0.0.1:{0}, TCP 127.0.0.1:{1}", HttpPort, TcpPort));
        }

        public void Stop()
        {
            if (_http != null)
            {
                _http.Close();
                _http = null;
            }
            _socket.Stop();
            _apis.StopTables();
        }

        public bool Push(string userId, string command, string json)
        {
            Record("push:" + command);
            return _socket.Push(userId, command, json);
        }

        // Moves the user's socket connections to another gateway address "ip:port".
        public bool Redirect(string userId, string host)
        {
            Record("redirect");
            return _socket.Redirect(userId, host);
        }

        private void HttpLoop()
        {
            HttpListener http = _http;
            while (http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                if (context.Request.HttpMethod == "GET" && path.StartsWith("/img/"))
                {
                    Record("image");
                    Write("HTTP image " + path);
                    Reply(context, "image/png", BlankImage);
                }
                else if (path.EndsWith("/ping"))
                {
                    Reply(context, Ping(body));
                }
                else if (path.StartsWith("/upload"))
                {
                    // the image host's post (?u=token&f=name): taken and answered; its GET answers the blank image
                    Record("upload");
                    Write("HTTP upload " + context.Request.QueryString["f"]);
                    Reply(context, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("ok"));
                }
                else if (path.StartsWith("/pay"))
                {
                    Reply(context, Pay(body));
                }
                else
                {
                    Reply(context, Api(body));
                }
            }
            catch (Exception e)
            {
                Write("HTTP error: " + e);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        // The client's WWWPackage: POST {url}?s={sign}, body the package JSON, plain (the _apiEncrypt form is not read).
        private string Api(string body)
        {
            ApiCall call = new ApiCall();
            try
            {
                JObject package = JObject.Parse(body);
                call.Seq = (string)package["s"];
                call.Module = (string)package["e"];
                call.Route = (string)package["q"];
                call.Token = (string)package["k"];
                JObject data = package["d"] as JObject;
                call.Name = data == null ? null : (string)data["a"];
                if (data != null && data["p"] is JObject)
                {
                    call.Params = (JObject)data["p"];
                }
            }
            catch (JsonException)
            {
                Record("?");
                Write("HTTP not a plain package (encrypted?): " + Shorten(body));
                call.Fail(Apis.CodeBadParameter);
                return Serialize(call.Answer());
            }

            string answer;
            lock (_gate)
            {
                if (call.Name != null && !_apis.Knows(call.Name))
                {
                    Write("HTTP unknown api " + call.Name);
                }
                _apis.Handle(call);
                answer = Serialize(call.Answer());
            }
            Record(call.Name);
            Write(string.Format("HTTP {0}/{1} {2} u={3} p={4} -> {5}", call.Module, call.Route, call.Name,
                call.User == null ? "-" : (string)call.User["id"], Serialize(call.Params), Shorten(answer)));
            return answer;
        }

        // AppDataReportManager's ping: {"k":token,"t":[client times]} -> {"r":"0","p":[the times]}
        private string Ping(string body)
        {
            Record("ping");
            Write("HTTP ping " + Shorten(body));
            JObject answer = new JObject();
            try
            {
                JObject ping = JObject.Parse(body);
                answer["r"] = "0";
                answer["p"] = ping["t"] is JArray ? ping["t"] : new JArray();
            }
            catch (JsonException)
            {
                answer["r"] = Apis.CodeBadParameter;
            }
            return Serialize(answer);
        }

        // Payment host (ShopOrderManager's SamplePackage): nothing is ever paid here.
        private string Pay(string body)
        {
            Record("pay");
            Write("HTTP payment refused (unpaid): " + Shorten(body));
            return Serialize(new JObject { ["r"] = Apis.CodeBadParameter });
        }

        private string Authenticate(string token)
        {
            Record("tcp:auth");
            lock (_gate)
            {
                JObject user = _world.FindByToken(token);
                return user == null ? null : (string)user["id"];
            }
        }

        // A user's socket has authenticated: the server pushes what the client hears on connecting (the message red point…).
        private void Connected(string userId)
        {
            lock (_gate)
            {
                _apis.Connected(userId);
            }
        }

        private static void Reply(HttpListenerContext context, string json)
        {
            Reply(context, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        private static void Reply(HttpListenerContext context, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = 200;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void Record(string call)
        {
            lock (_calls)
            {
                _calls.Add(call ?? "?");
            }
        }

        private void Write(string line)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(line);
            }
        }

        private static string Serialize(JToken json)
        {
            return json.ToString(Formatting.None);
        }

        private static string Shorten(string text)
        {
            return text.Length <= 300 ? text : text.Substring(0, 300) + "...";
        }
    }
}
