/*
 * Write-request packet; parsing is inherited from RequestPacket, and only the reported opcode
 * differs.
 */
namespace TFTPServer.Service.PacketParser
{
    public class WriteRequestPacket : RequestPacket
    {
        public WriteRequestPacket(IncomingPacket packet) : base(packet)
        {
        }

        public override OpCodes OpCode
        {
            get { return OpCodes.WRITE_REQUEST; }
        }
    }
}
