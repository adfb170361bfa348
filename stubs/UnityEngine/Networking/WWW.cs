// Stand-in for Unity's legacy WWW: a UnityWebRequest started by the constructor, as in Unity 2018 and later.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// A yield instruction that waits for the request.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            _request = UnityWebRequest.Post(url, form);
            _request.SendWebRequest();
        }

        public bool isDone => _request.isDone;
        public override bool keepWaiting => !_request.isDone;

        /// <summary>Null while loading and when the request succeeded.</summary>
        public string error => _request.isDone ? _request.error : null;

        public byte[] bytes => _request.isDone ? _request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => _request.isDone ? _request.downloadHandler.text : "";

        /// <summary>A new texture each time, as Unity's; a body that is not PNG or JPEG gives an 8x8 blank.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { _request.Dispose(); }
    }
}
