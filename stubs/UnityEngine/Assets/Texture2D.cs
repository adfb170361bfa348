// Stand-in for Unity's Texture2D: keeps the PNG or JPEG bytes it was loaded from; no pixels are decoded.
namespace UnityEngine
{
    /// <summary>
    /// Its size is read from the image's header; what it encodes is those bytes or a blank image of its size.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private byte[] _encoded;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Takes a PNG or JPEG file's bytes; false when they are neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (!ImageCodec.TryReadSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            _encoded = data;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.IsPng(_encoded) ? (byte[])_encoded.Clone() : ImageCodec.BlankPng(width, height);
        }

        public byte[] EncodeToJPG()
        {
            return ImageCodec.IsJpeg(_encoded) ? (byte[])_encoded.Clone() : ImageCodec.BlankJpeg(width, height);
        }

        /// <summary>There is no EXR writer here: the bytes the texture holds, if any.</summary>
        public byte[] EncodeToEXR()
        {
            return _encoded != null ? (byte[])_encoded.Clone() : new byte[0];
        }

        /// <summary>Nothing is drawn headless, so the read pixels are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { _encoded = null; }

        public void Apply() { }
    }
}
