// Stand-in for Unity's legacy WWW: as in Unity 2018 and later, a UnityWebRequest started by the constructor and a
// yield instruction that waits for it.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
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

        public string url => _request.url;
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
