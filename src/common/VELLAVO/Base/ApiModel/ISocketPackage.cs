/*
 * Contract for one long-connection packet: its header fields and byte payload, with calls to
 * serialize it and to decode a header or a whole packet from bytes.
 */
using System;

namespace VELLAVO.ApiModel
{
    // 长连接的数据包：10字节包头(命令、校验、序号、长度) + 负载
    public interface ISocketPackage
    {
        Byte _cmd { get; set; }
        UInt32 _sequenceid { get; set; }
        UInt32 _payloadLength { get; set; }
        Byte[] _payload { get; set; }

        byte[] Serialize();
        bool DecodeHeader(Byte[] buffer);
        bool Deserialize(Byte[] buffer);
        void AddPayload(string strPayload);
    }
}
