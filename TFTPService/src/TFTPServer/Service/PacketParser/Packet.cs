using System.Net;
using ValteMex.Logging;
using TFTPServerStringResources;

namespace TFTPServer.Service.PacketParser
{
    /// <summary>
    /// Base packet class that represents outgoing and incoming packets: <see cref="OutgoingPacket"/>, <see cref="IncomingPacket"/>.
    /// </summary>
    public abstract class Packet
    {


        private static readonly Log _log = new Log();

        /// <summary>
        /// These values are the wire opcodes: READ_REQUEST is 1 and the rest follow 2 to 6.
        /// Reordering the members changes the protocol.
        /// </summary>
        public enum OpCodes : ushort
        {
            READ_REQUEST = 1,
            WRITE_REQUEST,
            DATA,
            ACKNOWLEDGE,
            ERROR,
            OPTION_ACKNOWLEDGE
        };

        /// <summary>
        /// Is not null value containing a client's IP address.
        /// </summary>
        private readonly IPEndPoint sender;

        /// <summary>
        /// Gets a value containing OpCode for current packet.
        /// </summary>
        /// <remarks>
        /// This is an abstract proeprty that must be overridden in derived classes.
        /// </remarks>
        public abstract OpCodes OpCode { get; }

        protected Packet(IncomingPacket packet)
        {
            sender = packet.Sender;
        }


        /// <summary>
        /// Parses incoming packet to appropriate TFTP packet.
        /// </summary>
        public static Packet Parse(IncomingPacket packet)
        {
            // The opcode must be read first. Every subclass constructor continues reading from the
            // current index, right after it.
            OpCodes op = packet.ReadOpCode();
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Received packet, operation code: {0}", op);
            switch (op)
            {
                case OpCodes.READ_REQUEST:
                    return new ReadRequestPacket(packet);
                case OpCodes.WRITE_REQUEST:
                    return new WriteRequestPacket(packet);
                case OpCodes.DATA:
                    return new DataPacket(packet);
                case OpCodes.ACKNOWLEDGE:
                    return new AcknowledgePacket(packet);
                case OpCodes.ERROR:
                    return new ErrorPacket(packet);
                // The server only sends OACK; receiving one from a client is treated as an invalid
                // operation, not a malformed packet.
                case OpCodes.OPTION_ACKNOWLEDGE:
                    throw new IncorrectTftpOperationException(TFTPServerStringResources.TFTPServerStrings.TFTPServerService_Errors_IsOACKPacketFormatString, packet.Sender);
                // Any value outside 1 to 6 is reported as an unknown opcode.
                default:
                    throw new IncorrectTftpPacketException(TFTPServerStringResources.TFTPServerStrings.TFTPServerService_Errors_UnknownOperationCode, op, packet.Sender);
            }
        }

        /// <summary>
        /// IP address of a client.
        /// Value cannot be <see langword="null"/>.
        /// </summary>
        public IPEndPoint Sender
        {
            get { return sender; }
        }

        public override string ToString()
        {
            return OpCode.ToString() + " packet";
        }
    }
}
