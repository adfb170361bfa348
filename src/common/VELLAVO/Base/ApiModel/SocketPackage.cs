/*
 * Binary frame for socket messages: a 10-byte header followed by an optional payload. Byte 0 holds
 * the command and byte 1 a check byte. Bytes 2–5 hold the sequence ID and bytes 6–9 the payload
 * length, both in network (big-endian) order. Serialize builds a frame from the properties, and
 * Deserialize parses a complete frame. DecodeHeader parses only the header and allocates an empty
 * payload buffer of the announced length for the caller to fill. The check byte is the bitwise OR
 * of the header bytes.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class SocketPackage : ISocketPackage
    {

        public SocketPackage()
        {
            _cmd = 0;
            _checkresult = 0;
            _sequenceid = 0;
            _payloadLength = 0;
            _payload = null;
            _payloadOffset = 0;
        }

        // Implement interface ISocketPackage
        public byte[] Serialize()
        {
            // The length always comes from the payload array, which overrides any value set on
            // _payloadLength earlier.
            if (_payload == null)
            {
                _payloadLength = 0;
            }
            else
            {
                _payloadLength = (UInt32)_payload.Length;
            }
            Byte[] buffer = new Byte[10 + _payloadLength];

            buffer[0] = (Byte)_cmd;
            buffer[1] = (Byte)0;

            // The cast to Int32 keeps the bit pattern, so HostToNetworkOrder only reorders bytes.
            // For example, sequence 1 is written as 00 00 00 01.
            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int32)_sequenceid)), 0, buffer, 2, 4);
            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int32)_payloadLength)), 0, buffer, 6, 4);

            // Byte 1 is still 0 here, so the check byte is the OR of the other nine bytes. For
            // example, cmd 0x05 with payload length 3 gives 0x05 | 0x03 = 0x07.
            byte resultCheck = 0;
            for (int i = 0; i < 10; ++i)
            {
                resultCheck |= buffer[i];
            }
            buffer[1] = resultCheck;

            if (_payloadLength > 0)
            {
                Array.Copy(_payload, 0, buffer, 10, _payloadLength);
            }
            return buffer;
        }

        /// <summary>
        /// The check loop below includes byte 1 itself. Because x | x = x, a header built by
        /// Serialize reproduces its own check byte. A buffer shorter than 10 bytes fails before any
        /// field is read.
        /// </summary>
        public bool DecodeHeader(Byte[] buffer)
        {
            if (buffer.Length < 10)
            {
                return false;
            }
            this._cmd = buffer[0];
            this._checkresult = buffer[1];
            this._sequenceid = BitConverter.ToUInt32(buffer, 2);
            this._sequenceid = (UInt32)IPAddress.NetworkToHostOrder((Int32)this._sequenceid);
            this._payloadLength = BitConverter.ToUInt32(buffer, 6);
            this._payloadLength = (UInt32)IPAddress.NetworkToHostOrder((Int32)this._payloadLength);

            Byte resultCheck = 0;
            for (int i = 0; i < 10; ++i)
            {
                resultCheck |= buffer[i];
            }
            if (resultCheck != _checkresult)
            {
                return false;
            }

            // Allocates a zero-filled payload of the announced size without copying any bytes. A
            // length of zero leaves _payload unchanged.
            if (this._payloadLength > 0)
            {
                _payload = new Byte[_payloadLength];
            }
            return true;
        }

        public bool Deserialize(Byte[] buffer)
        {
            if (buffer.Length < 10)
            {
                return false;
            }
            this._cmd = buffer[0];
            this._checkresult = buffer[1];
            this._sequenceid = BitConverter.ToUInt32(buffer, 2);
            this._sequenceid = (UInt32)IPAddress.NetworkToHostOrder((Int32)this._sequenceid);
            this._payloadLength = BitConverter.ToUInt32(buffer, 6);
            this._payloadLength = (UInt32)IPAddress.NetworkToHostOrder((Int32)this._payloadLength);

            Byte resultCheck = 0;
            for (int i = 0; i < 10; ++i)
            {
                resultCheck |= buffer[i];
            }
            if (resultCheck != _checkresult)
            {
                return false;
            }

            if (this._payloadLength > 0)
            {
                // Fails when the buffer is shorter than the header plus the announced length. For
                // example, a length of 20 in a 25-byte buffer needs 30 bytes.
                if ((10 + this._payloadLength) > buffer.Length)
                {
                    return false;
                }
                _payload = new Byte[_payloadLength];
                Array.Copy(buffer, 10, _payload, 0, this._payloadLength);
            }
            return true;
        }

        // Field for the socket package
        public Byte _cmd { get; set; }
        public Byte _checkresult { get; set; }
        public UInt32 _sequenceid { get; set; }
        public UInt32 _payloadLength { get; set; }
        public Byte[] _payload { get; set; }
        public UInt32 _payloadOffset { get; set; }

        // Give client a function
        public void AddPayload(string strPayload)
        {
            // Encodes the string as UTF-8 and keeps the length in step, so "héllo" gives 6 bytes.
            // A null string makes GetBytes throw ArgumentNullException.
            _payload = Encoding.UTF8.GetBytes(strPayload);
            _payloadLength = (UInt32)_payload.Length;
        }
    }
}
