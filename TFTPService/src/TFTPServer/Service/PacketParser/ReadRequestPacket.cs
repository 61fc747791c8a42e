/*
 * Read-request packet; parsing is inherited from RequestPacket, and only the reported opcode
 * differs.
 */
namespace TFTPServer.Service.PacketParser
{
    public class ReadRequestPacket : RequestPacket
    {
        public ReadRequestPacket(IncomingPacket packet) : base(packet)
        {
        }

        public override OpCodes OpCode
        {
            get { return OpCodes.READ_REQUEST; }
        }
    }
}
