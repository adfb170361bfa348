// The game server stand-in: one packet of the client's SocketPackage framing (stands in for the game's socket gateway framing).
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    // Header of 10 bytes: [0] command, [1] check (OR of the header bytes), [2..5] sequence id, [6..9] payload length,
    // both big-endian; then the payload (UTF-8 JSON).
    public class SocketFrame
    {
        public const int HeaderLength = 10;

        // VELLAVO.Utils.SocketCommand
        public const byte CmdAuth = 1;
        public const byte CmdAuthAck = 2;
        public const byte CmdHeartbeat = 3;
        public const byte CmdHeartbeatAck = 4;
        public const byte CmdData = 5;
        public const byte CmdDataAck = 6;
        public const byte CmdMultiData = 7;
        public const byte CmdMultiDataAck = 8;
        public const byte CmdPing = 9;
        public const byte CmdPingAck = 10;
        public const byte CmdRedirect = 11;
        public const byte CmdRedirectAck = 12;
        public const byte CmdAuthFinish = 13;
        public const byte CmdAuthFinishAck = 14;

        public byte Cmd;
        public uint Seq;
        public byte[] Payload = new byte[0];

        public string Text
        {
            get { return Encoding.UTF8.GetString(Payload); }
        }

        public byte[] Serialize()
        {
            byte[] buffer = new byte[HeaderLength + Payload.Length];
            buffer[0] = Cmd;
            WriteBigEndian(buffer, 2, Seq);
            WriteBigEndian(buffer, 6, (uint)Payload.Length);
            byte check = 0;
            for (int i = 0; i < HeaderLength; i++)
            {
                check |= buffer[i];
            }
            buffer[1] = check;
            Array.Copy(Payload, 0, buffer, HeaderLength, Payload.Length);
            return buffer;
        }

        // Reads one packet; null when the stream ends. A header whose check does not match throws.
        public static SocketFrame Read(Stream stream)
        {
            byte[] header = new byte[HeaderLength];
            if (!ReadFully(stream, header))
            {
                return null;
            }
            byte check = 0;
            for (int i = 0; i < HeaderLength; i++)
            {
                check |= header[i];
            }
            if (check != header[1])
            {
                throw new InvalidDataException("bad socket header check");
            }
            SocketFrame frame = new SocketFrame();
            frame.Cmd = header[0];
            frame.Seq = ReadBigEndian(header, 2);
            frame.Payload = new byte[ReadBigEndian(header, 6)];
            if (!ReadFully(stream, frame.Payload))
            {
                return null;
            }
            return frame;
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }
}
