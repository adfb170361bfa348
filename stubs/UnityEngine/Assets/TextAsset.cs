// Stand-in for Unity's TextAsset: a file's bytes and their text.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { _bytes = bytes ?? new byte[0]; }

        public byte[] bytes => (byte[])_bytes.Clone();

        /// <summary>The bytes read as UTF-8, less a byte order mark.</summary>
        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }
}
