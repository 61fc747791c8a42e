/*
 * Parses an incoming acknowledgement into its block number and builds outgoing acknowledgements
 * from a block number. Packet.Parse has already read the opcode before this constructor runs, so
 * the constructor only reads the block number that follows it.
 */
using ValteMex.Logging;

namespace TFTPServer.Service.PacketParser
{
    /// <summary>
    /// Represents class for <see cref="Packet.OpCodes.ACKNOWLEDGE"/> type.
    /// </summary>
    public class AcknowledgePacket : Packet
    {
        private static readonly Log _log = new Log();
        private readonly ushort blockNumber;

        public AcknowledgePacket(IncomingPacket packet)
            : base(packet)
        {
            // The reader is already past the opcode here, so this reads the block number directly.
            blockNumber = packet.ReadUShort();
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Received acknowledge packet, block number: {0}", blockNumber);
        }


        public static OutgoingPacket CreateOutgoingPacket(ushort blockNumber)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Creating outgoing acknowledge packet with block number: {0}", blockNumber);
            // Four bytes: a two-byte opcode followed by a two-byte block number.
            var packet = new OutgoingPacket(4); //code and block number
            packet.WriteUShort((ushort) OpCodes.ACKNOWLEDGE);
            packet.WriteUShort(blockNumber);
            return packet;
        }

        public ushort BlockNumber
        {
            get { return blockNumber; }
        }

        public override OpCodes OpCode
        {
            get { return OpCodes.ACKNOWLEDGE; }
        }
    }
}
