// Stand-in for Unity's DownloadHandler, DownloadHandlerBuffer and DownloadHandlerTexture.
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Keeps the whole body; DownloadHandlerTexture also gives it as a texture (the size read from the image's header).
    /// </summary>
    public class DownloadHandler
    {
        private volatile byte[] _data;

        /// <summary>The body received, or null before it has arrived.</summary>
        public byte[] data => _data;

        /// <summary>The body as UTF-8 less a byte order mark; "" when there is none.</summary>
        public string text
        {
            get
            {
                var b = _data;
                if (b == null || b.Length == 0) return "";
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>Called on the request's background task with the whole body.</summary>
        internal void Receive(byte[] body) { _data = body; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D _texture;

        /// <summary>Made on first use (on the main thread); a body that is not PNG or JPEG gives an 8x8 blank.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && data != null)
                {
                    _texture = new Texture2D(8, 8);
                    _texture.LoadImage(data);
                }
                return _texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return www.downloadHandler is DownloadHandlerTexture handler ? handler.texture : null;
        }
    }
}
