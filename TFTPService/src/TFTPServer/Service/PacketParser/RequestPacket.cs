/*
 * Parses read and write requests in order: the file name, the transfer mode, then name/value
 * option pairs until no unread bytes remain. Packet.Parse has already consumed the opcode, so
 * reading starts at the file name. The name is normalized to a relative backslash path and
 * rejected when it is empty or contains "..". An unrecognized mode is also rejected. Both
 * rejections raise IncorrectTftpPacketException, so no request object is created for them.
 * Out-of-range values, unknown options and malformed pairs are logged and ignored rather than
 * rejected.
 */
using System;
using ValteMex.Logging;
using TFTPServerStringResources;

namespace TFTPServer.Service.PacketParser
{
    /// <summary>
    /// Represents class for <see cref="Packet.OpCodes.READ_REQUEST"/> and <see cref="Packet.OpCodes.WRITE_REQUEST"/> types.
    /// </summary>
    public abstract class RequestPacket : Packet
    {
        private static readonly Log _log = new Log();

        private TransferMode transferMode;
        private string fileName;
        /// <summary>
        /// Null means the option was absent, or its value failed parsing or the range check.
        /// </summary>
        private int? blockSize;
        private int? timeout;
        private ulong? tsize;


        public RequestPacket(IncomingPacket packet)
            : base(packet)
        {
            // This runs before the log line because the log reports the fields it fills in.
            ReadRequestEssentialParameters(packet);

            // The file name is cut to 256 characters with "..." appended, so long client-supplied
            // names stay short in the log.
            _log.InfoFormat("Received request packet, file name: {0}, transfer mode: {1}, block size: {2}, tsize: {3}, timeout: {4}", TFTPUtils.String.Trim(fileName, 256), transferMode, blockSize, tsize, timeout);


            if (packet.UnreadBytes > 0) //so packet has "extra" bytes
                _log.InfoFormat("Read packet has {0} bytes, but parsed only {1}. Though, it's considered as normal packet.", packet.Length, packet.CurrentReadingIndex);
        }

        private void ReadRequestEssentialParameters(IncomingPacket packet)
        {
            fileName = packet.ReadString();
            // Forward slashes become backslashes; e.g. "/boot/pxe.0" becomes "\boot\pxe.0".
            fileName = fileName.Replace('/', '\\');

            // Strips leading separators so the name cannot be rooted; e.g. "\\boot\pxe.0" becomes
            // "boot\pxe.0". TrimStart removes all of them at once, so the loop ends after one
            // pass.
            while (fileName.Length > 0 && fileName.IndexOf('\\') == 0)
            {
                fileName = fileName.TrimStart(new[] {'\\'});
            }

            // This is a plain substring test, so a name like "a..b.txt" is rejected along with
            // "..\secret".
            if (fileName.Length == 0 || fileName.Contains(".."))
            {
                _log.ErrorFormat("Incorrect file name in request packet: {0}", fileName);
                // Path traversal
                throw new IncorrectTftpPacketException(TFTPServerStringResources.TFTPServerStrings.TFTPServerService_Errors_IncorrectTftpPacketException_IncorrectFileName);
            }

            // Fields are null-terminated strings read in sequence, so the mode must be read before
            // the options.
            transferMode = ReadTransferMode(packet);
            ReadOptions(packet);

        }

        private static TransferMode ReadTransferMode(IncomingPacket packet)
        {
            string transferModeIncomeString = packet.ReadString();
            try
            {
                // Parsing is case-insensitive, so "OCTET" and "Octet" both succeed. binary and
                // octet share the value 1 and therefore produce the same TransferMode.
                return (TransferMode)Enum.Parse(typeof(TransferMode), transferModeIncomeString, true);
            }
            catch
            {
                _log.InfoFormat("Can't read transfer mode");
                // Any failure of Enum.Parse, including a null or unknown mode such as "mail", is
                // turned into this exception.
                throw new IncorrectTftpPacketException(TFTPServerStringResources.TFTPServerStrings.TFTPServerService_Errors_IncorrectTftpPacketException_CantReadTransferMode);
            }
        }

        private void ReadOptions(IncomingPacket packet)
        {
            while (packet.UnreadBytes > 0)
            {
                var optName = packet.ReadString();
                var optValue = packet.ReadString();

                //so something went wrong while reading data
                if (optName == null || optValue == null)
                {
                    _log.InfoFormat("Incorrect option name('{0}') or/and value('{1}') read. Option is ignorred. Packet are considered as well-formed.", optName, optValue);
                }
                else
                {

                    int intTmp;
                    ulong ulongTmp;
                    // Names are lowercased so they match the OptionsNames constants whatever case
                    // the client used. When an option appears twice, the later valid value
                    // overwrites the earlier one.
                    switch (optName.ToLower())
                    {
                        case OptionsNames.BLKSIZE:
                            if (int.TryParse(optValue, out intTmp))
                            {
                                // Sizes outside 8..65464 are ignored rather than rejected; e.g.
                                // "blksize" "4" leaves BlockSize null.
                                if (intTmp >= 8 && intTmp <= 65464)
                                {
                                    blockSize = intTmp;
                                }
                            }
                            break;
                        case OptionsNames.TSIZE:
                            // Any value that fits in a ulong is accepted; no range check is
                            // applied.
                            if (ulong.TryParse(optValue, out ulongTmp))
                                tsize = ulongTmp;
                            break;
                        case OptionsNames.TIMEOUT:
                            if (int.TryParse(optValue, out intTmp))
                            {
                                // The timeout must be 1..255 seconds; e.g. "0" or "300" leaves
                                // Timeout null.
                                if (intTmp >= 1 && intTmp <= 255)
                                {
                                    timeout = intTmp;
                                }
                            }
                            break;
                        default:
                            if (_log.IsWarnEnabled)
                                _log.WarnFormat("Found unknown option in RRQ-packet: name: '{0}' value: '{1}. Option is ignorred. Packet are considered as well-formed.", optName, optValue);
                            
                            break;
                    }
                }
                // Logged for every pair, including ignored and malformed ones.
                _log.InfoFormat("Read option with name: '{0}', value: '{1}'", optName, optValue);
            }
        }

        public string OpCodeString
        {
            get
            {
                // Returns GET or PUT according to the OpCode of the derived request type.
                if (OpCode == OpCodes.READ_REQUEST) return "GET";
                if (OpCode == OpCodes.WRITE_REQUEST) return "PUT";
                return "OTHER";
            }
        }

        /// <summary>
        /// Name of a file to read/write. May be changed by TFTP server.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Transfer mode: octet.
        /// </summary>
        public TransferMode TransferMode
        {
            get { return transferMode; }
        }

        /// <summary>
        /// <em>Optional</em> option, block size for transferring data.
        /// </summary>
        public int? BlockSize
        {
            get { return blockSize; }
        }

        /// <summary>
        /// <em>Optional</em> option, total file size for transferring from client to server.
        /// </summary>
        public ulong? TransferSize
        {
            get { return tsize; }
        }

        /// <summary>
        /// <em>Optional</em> option, timeout <em>in seconds</em> between retransmission.
        /// </summary>
        public int? Timeout
        {
            get { return timeout; }
        }


        ~RequestPacket()
        {
            fileName = null;
        }
    }
}
