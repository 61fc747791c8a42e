using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TFTPServerStringResources;

namespace TFTPServer.Service
{
    public class OutgoingPacket
    {
        #region private members
        private readonly List<byte> data;
        private int maxPacketPayload;
        #endregion

        public OutgoingPacket() : this(1024)
        {
        }

        public OutgoingPacket(int dataLength)
        {
            data = new List<byte>(dataLength);
            maxPacketPayload = dataLength - 1; // 1 is string null terminator
        }

        public byte[] Data
        {
            get { return data.ToArray(); }
        }

        public uint PDUType
        {
            get
            {
                // Reads the first two bytes as a big-endian opcode, e.g. 0x00,0x05 gives 5; throws
                // if fewer than two bytes have been written.
                return ((uint)data[0] << 8) + data[1];
            }
        }

        public void WriteUShort(ushort number)
        {
            // High byte first (network order): 0x1234 is written as 0x12, 0x34.
            data.Add((byte)((number >> 8) & 0xFF));
            data.Add((byte)(number & 0xFF));
        }

        private static string TRUNCATED
        {
            get { return TFTPSettings.ForceAsciiErrors ? "[MESSAGE TRUNCATED]" : TFTPServerStrings.TFTPServerService_TFTPServer_MessageTruncated; }
        }

        public void WriteString(string str)
        {
            System.Diagnostics.Debug.Assert(maxPacketPayload > 3);
            // Length is counted in chars, which matches bytes only because ASCII encodes one byte
            // per char. With the default 1024, a longer message is cut to 1023 chars ending in the
            // marker, plus the terminator.
            if (str.Length > maxPacketPayload)
            {
                str = str.Substring(0, maxPacketPayload - TRUNCATED.Length) + TRUNCATED;
            }
            byte[] strBytes = Encoding.ASCII.GetBytes(str);
            data.AddRange(strBytes);
            data.Add(0);
        }

        public void WriteUtf8String(string str)
        {
            int strByteCount = Encoding.UTF8.GetByteCount(str);
            List<byte> strBytes;
            if (Encoding.UTF8.GetByteCount(str) > maxPacketPayload)
                {
                var truncatedBytes = Encoding.UTF8.GetBytes(TRUNCATED);
                // Drops one char at a time until the UTF-8 byte count plus the marker fits, since
                // chars and bytes differ here.
                while (strByteCount + truncatedBytes.Length > maxPacketPayload)
                {
                    // remove last char from message by one
                    str = str.Remove(str.Length - 1, 1);
                    strByteCount = Encoding.UTF8.GetByteCount(str);
                }
                strBytes = new List<byte>(Encoding.UTF8.GetBytes(str));
                strBytes.AddRange(truncatedBytes);
            }
            else
            {
                strBytes = new List<byte>(Encoding.UTF8.GetBytes(str));
            }
            data.AddRange(strBytes);
            data.Add(0);
        }

        public void WriteBytes(byte[] buffer, ushort numberOfBytesToSend)
        {
            // Copies only the leading numberOfBytesToSend bytes, so a larger reused buffer sends
            // no stale tail.
            byte[] toSend = new byte[numberOfBytesToSend];
            Array.Copy(buffer, 0, toSend, 0, numberOfBytesToSend);
            data.AddRange(toSend);
        }
    }
}
