// Stand-in for Unity's UnityWebRequest: real HTTP through System.Net.Http, sent on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// isDone turns true once the whole response has arrived. "file://" URLs and Android's
    /// "jar:file://…!/assets/…" URLs (the folder StreamingAssets beside the program) read local files.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            UseCookies = false,
            AutomaticDecompression = DecompressionMethods.All
        }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource _cancel;
        private volatile bool _done;
        private bool _aborted;

        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        /// <summary>
        /// The url, method, timeout and handlers can still be set after SendWebRequest in this
        /// stub, unlike Unity, which throws an InvalidOperationException for any such change once
        /// the request has been sent.
        /// </summary>
        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone => _done;
        public long responseCode { get; private set; }
        /// <summary>Null when the request succeeded.</summary>
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) request.SetRequestHeader(h.Key, h.Value);
            return request;
        }

        /// <summary>
        /// Any name and value are stored with no check, even after sending, unlike Unity, which
        /// throws for a null or empty name and for any header change once the request has been
        /// sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) { _headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_cancel != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            _cancel = new CancellationTokenSource();
            if (timeout > 0) _cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            string path = LocalPath(url);
            var token = _cancel.Token;
            if (path != null) Task.Run(() => ReadFile(path));
            else Task.Run(() => Send(token));
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>The file a local URL names, or null for a network URL.</summary>
        private static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
            {
                int bang = url.IndexOf("!/", StringComparison.Ordinal);
                string inner = bang < 0 ? "" : url.Substring(bang + 2);
                if (inner.StartsWith("assets/")) inner = inner.Substring("assets/".Length);
                return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(inner));
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file:".Length));
                while (path.StartsWith("//")) path = path.Substring(1);
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                return path;
            }
            if (!url.Contains("://") && Path.IsPathRooted(url)) return url;
            return null;
        }

        private void ReadFile(string path)
        {
            try
            {
                if (!File.Exists(path)) Fail("Cannot connect to destination host");
                else
                {
                    byte[] body = File.ReadAllBytes(path);
                    responseCode = 200;
                    downloadHandler?.Receive(body);
                }
            }
            catch (Exception e) { Fail(e.Message); }
            finally { _done = true; }
        }

        private async Task Send(CancellationToken token)
        {
            try
            {
                string target = url.Contains("://") ? url : "http://" + url;
                if (!Uri.TryCreate(target, UriKind.Absolute, out var uri))
                {
                    Fail("Malformed URL");
                    return;
                }
                using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (uploadHandler != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                        string type = _headers.TryGetValue("Content-Type", out var t) ? t : uploadHandler.contentType ?? "application/octet-stream";
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                    }
                    foreach (var h in _headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (var response = await _client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(token);
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        downloadHandler?.Receive(body);
                    }
                }
            }
            catch (OperationCanceledException) { Fail(_aborted ? "Request aborted" : "Request timeout"); }
            catch (HttpRequestException e) when (e.InnerException is SocketException s)
            {
                bool unresolved = s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData || s.SocketErrorCode == SocketError.TryAgain;
                Fail(unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e) { Fail(e.Message); }
            finally { _done = true; }
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            responseCode = 0;
            error = message;
        }

        /// <summary>Stops a request still on its way, as Unity's Dispose does.</summary>
        public void Dispose()
        {
            // Only the pending send is cancelled here; the download and upload handlers are not
            // disposed, so their data stays readable, unlike Unity, which by default disposes both
            // handlers as well.
            if (_cancel == null || _done) return;
            _aborted = true;
            try { _cancel.Cancel(); } catch (ObjectDisposedException) { }
        }
    }
}
