/*
 * Wraps a received DATA packet as its block number plus the location of the payload inside a copy
 * of the raw buffer. It also builds outgoing DATA packets from a block number and a buffer.
 * Parsing starts after Packet.Parse has consumed the opcode, so the constructor reads the block
 * number first.
 */
using ValteMex.Logging;

namespace TFTPServer.Service.PacketParser
{
    public class DataPacket : Packet
    {
        private static readonly Log _log = new Log();
        private readonly ushort blockNumber;
        private readonly byte[] data;

        private readonly int startIndex;
        private readonly int length;
        public DataPacket(IncomingPacket packet) : base(packet)
        {
            blockNumber = packet.ReadUShort();
            // The whole received buffer is copied, header included. The payload starts at
            // StartIndex, so consumers must use StartIndex and Length rather than reading Data
            // from zero.
            data = (byte[])packet.Data.Clone();
            startIndex = packet.CurrentReadingIndex;
            // The payload is everything after the block number; e.g. a 516-byte packet read up to
            // index 4 gives 512 payload bytes.
            length = packet.Length - packet.CurrentReadingIndex;
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Received data packet, block number: {0}, length: {1}", blockNumber, length);
        }

        public ushort BlockNumber
        {
            get
            {
                return blockNumber;
            }
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
        }

        public int StartIndex
        {
            get { return startIndex; }
        }

        public int Length
        {
            get { return length; }
        }

        public static OutgoingPacket CreateOutgoingPacket(ushort blockNumber, byte[] buf, ushort bytesToSend)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Creating outgoing data packet with block number #{0} and {1} bytes long", blockNumber,
                                 bytesToSend);
            // Four header bytes plus the payload; the packet is sized for exactly bytesToSend
            // payload bytes, so the same count is passed to WriteBytes below.
            var packet = new OutgoingPacket(4 + bytesToSend);
            packet.WriteUShort((ushort) OpCodes.DATA);
            packet.WriteUShort(blockNumber);
            packet.WriteBytes(buf, bytesToSend);
            return packet;
        }

        public override OpCodes OpCode
        {
            get { return OpCodes.DATA; }
        }
    }
}
