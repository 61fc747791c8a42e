/*
 * Builds outgoing option-acknowledgement packets; the class is abstract, and its static factory
 * assembles the packet. The factory writes the opcode, then one name/value string pair for each
 * non-null option, in the order blksize, tsize, timeout. For example, passing only a block size of
 * 1024 yields the opcode followed by "blksize" and "1024". A null argument leaves that option out
 * of the packet.
 */
using ValteMex.Logging;

namespace TFTPServer.Service.PacketParser
{
    public abstract class OptionAcknowledgePacket : Packet
    {
        protected OptionAcknowledgePacket(IncomingPacket packet)
            : base(packet)
        {

        }

        private static readonly Log _log = new Log();

        public override OpCodes OpCode
        {
            get { return OpCodes.OPTION_ACKNOWLEDGE; }
        }

        public static OutgoingPacket CreateOutgoingPacket(int? blkSize, ulong? tsize, int? timeout)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Constructing OptionAcknowledgePacket, block size:{0}, tsize:{1}, timeout:{2}", blkSize, tsize,timeout);

            // Created without a size because the number and length of the option strings vary.
            var packet = new OutgoingPacket();
            packet.WriteUShort((ushort)OpCodes.OPTION_ACKNOWLEDGE);
            if (blkSize != null)
            {
                packet.WriteString(OptionsNames.BLKSIZE);
                // ToString on a nullable with a value prints the underlying number, so 1024
                // becomes "1024".
                packet.WriteString(blkSize.ToString());
            }
            if (tsize != null)
            {
                packet.WriteString(OptionsNames.TSIZE);
                packet.WriteString(tsize.ToString());   
            }
            if (timeout != null)
            {
                packet.WriteString(OptionsNames.TIMEOUT);
                packet.WriteString(timeout.ToString());
            }
            return packet;
        }

    }
}
