// Stand-in for Unity's WWWForm: fields as application/x-www-form-urlencoded, or multipart/form-data with binary data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> _fields = new List<(string, byte[], string, string)>();
        private readonly string _boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        private bool _multipart;

        public void AddField(string fieldName, string value)
        {
            _fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            _multipart = true;
            _fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = _multipart ? "multipart/form-data; boundary=" + _boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var s = new MemoryStream();
                if (!_multipart)
                {
                    var pairs = new List<string>();
                    foreach (var f in _fields) pairs.Add(WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)));
                    Write(s, string.Join("&", pairs));
                    return s.ToArray();
                }
                foreach (var f in _fields)
                {
                    Write(s, "--" + _boundary + "\r\n");
                    Write(s, "Content-Type: " + f.mimeType + "\r\n");
                    Write(s, "Content-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n\r\n");
                    s.Write(f.data, 0, f.data.Length);
                    Write(s, "\r\n");
                }
                Write(s, "--" + _boundary + "--\r\n");
                return s.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            var b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
