using System;
using System.Text;
using System.Net;
using TFTPServer.Service.PacketParser;
using ValteMex.Logging;
using TFTPServerStringResources;

namespace TFTPServer.Service
{
    public class IncomingPacket
    {
        #region private members
        private readonly int length;
        private readonly IPEndPoint sender;
        private readonly byte[] data;
        private int currentReadingIndex;
        #endregion

        public IncomingPacket(int length, IPEndPoint sender, byte[] data)
        {
            if (length < TFTPSettings.MIN_TFTP_PACKET_SIZE)
                throw new IncorrectTftpPacketException(TFTPServerStrings.TFTPServerService_IncomingPacket_ZeroPacketFormatString,
                    length);
            this.length = length;
            this.sender = sender;
            this.data = data;
            currentReadingIndex = 0;
        }

        public int Length
        {
            get { return length; }
        }

        public IPEndPoint Sender
        {
            get { return sender; }
        }

        public byte[] Data
        {
            get { return data; }
        }

        public int CurrentReadingIndex
        {
            get { return currentReadingIndex; }
        }

        public int UnreadBytes
        {
            get { return length - currentReadingIndex; }
        }

        public string ReadString()
        {
            int zeroIndex = -1;
            if (currentReadingIndex < length)
            {
                zeroIndex = Array.IndexOf(data, (byte)0, currentReadingIndex, length - currentReadingIndex);
            }
            if (zeroIndex == currentReadingIndex)
            {
                _log.InfoFormat("Zero-length string at offset: {0}", currentReadingIndex);
                currentReadingIndex++;
                return "";
            }
            if (zeroIndex == -1)
            {
                _log.InfoFormat("String without ending zero at offset: {0}", currentReadingIndex);
                return null;
            }
            string result = Encoding.ASCII.GetString(data, currentReadingIndex, zeroIndex - currentReadingIndex);
            currentReadingIndex = zeroIndex + 1;
            return result;
        }

        public ushort ReadUShort()
        {
            if (length - currentReadingIndex < 2)
                throw new IncorrectTftpPacketException(TFTPServerStrings.TFTPServerService_IncomingPacket_ZeroPacketFormatString,
                    length);
            return (ushort)((data[currentReadingIndex++] << 8) + data[currentReadingIndex++]);
        }

        public Packet.OpCodes ReadOpCode()
        {
            return (Packet.OpCodes)this.ReadUShort();
        }

        #region logger
        private static readonly Log _log = new Log();
        #endregion
    }
}
