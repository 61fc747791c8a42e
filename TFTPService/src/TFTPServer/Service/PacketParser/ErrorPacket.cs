/*
 * Parses received TFTP error packets and builds outgoing ones, with TFTPErrors supplying the
 * numeric code and its text. Each TFTPErrors property builds a fresh value. Its description is
 * either a fixed English string or a resource string, chosen by TFTPSettings.ForceAsciiErrors at
 * the moment the property is read. The same flag decides how an outgoing message is measured and
 * how it is written, so the size calculation and the write follow matching branches. Incoming
 * codes become TFTPErrors through the int conversion, which maps anything outside 0..8 to a code
 * of -1.
 */
using System.Text;
using ValteMex.Logging;
using TFTPServerStringResources;

namespace TFTPServer.Service.PacketParser
{
    /// <summary>
    /// Represents class for <see cref="Packet.OpCodes.ERROR"/> type.
    /// </summary>
    public class ErrorPacket : Packet
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Different messages for the error packet.
        /// </summary>
        public static class Messages
        {
            /// <summary>
            /// Evaluated on every read, so a change to ForceAsciiErrors affects the next message
            /// fetched, not one already built.
            /// </summary>
            public static string CONNECTION_ISNT_ESTABLISHED_YET_SO_THIS_TYPE_OF_PACKET_IS_PROHIBITED
            {
                get
                {
                    if (TFTPSettings.ForceAsciiErrors) return "Connection isn't established yet, so this type of packet is prohibited.";
                    return TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_NoConnection;
                }
            }
        }
        
        /// <summary>
        /// Holds the code after conversion from the wire value. For wire values above 8 this is
        /// WRONG_ERROR_CODE, so the original number is not kept.
        /// </summary>
        private readonly TFTPErrors errorCode;
        private readonly string errorMessage;


        public ErrorPacket(IncomingPacket packet)
            : base(packet)
        {
            // The ushort widens to int and then passes through the implicit TFTPErrors conversion;
            // e.g. 1 gives FILE_NOT_FOUND and 42 gives WRONG_ERROR_CODE with code -1.
            errorCode = packet.ReadUShort();
            errorMessage = packet.ReadString();
            // An empty or missing message is replaced by the code's description; e.g. code 2 with
            // no text yields "Access denied" when ASCII errors are forced.
            errorMessage = string.IsNullOrEmpty(errorMessage) ? errorCode.ToString() : errorMessage;
            // Logged at Info level without a level check, unlike the debug messages that test
            // IsDebugEnabled first.
            _log.InfoFormat("Received error packet, code: {0}, message: {1}.", errorCode, errorMessage);

        }

        public TFTPErrors ErrorCode
        {
            get
            {
                return errorCode;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }


        public static OutgoingPacket CreateOutgoingPacket(TFTPErrors errorCode, string errorMessage)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Creating outgoing error packet with error code: {0} and message: '{1}'", errorCode,
                                 errorMessage);

            // The message size must be known before the packet is created, because OutgoingPacket
            // is constructed with a length.
            int length = 0;
            if (!TFTPSettings.ForceAsciiErrors)
            {
                // UTF-8 can need several bytes per character, so the byte count is used instead of
                // the character count; e.g. ten characters including two two-byte letters measure
                // 12 bytes.
                length = Encoding.UTF8.GetByteCount(errorMessage);
            }
            else
            {
                // Here the character count stands in for the byte count, which matches when
                // WriteString emits one byte per character.
                length = errorMessage.Length;
            }

            var packet =
                new OutgoingPacket(5 + length);
            packet.WriteUShort((ushort) OpCodes.ERROR);
            packet.WriteUShort((ushort) errorCode);
            // This tests the same flag as the length branch above; if the two branches disagreed,
            // the written byte count would not match the allocated size.
            if (!TFTPSettings.ForceAsciiErrors)
            {
                packet.WriteUtf8String(errorMessage);
            }
            else
            {
                packet.WriteString(errorMessage);
            }
            
            return packet;
        }

        public override OpCodes OpCode
        {
            get
            {
                return OpCodes.ERROR;
            }
        }

        /// <summary>
        /// Formats the message and then defers to the two-argument overload. A call with only a
        /// code and a string binds to that overload, so braces in such a message are not treated as
        /// placeholders.
        /// </summary>
        public static OutgoingPacket CreateOutgoingPacket(TFTPErrors errorCode, string errorMessageFormat, params object[] args)
        {
            return CreateOutgoingPacket(errorCode, string.Format(errorMessageFormat, args));
        }

    }

    /// <summary>
    /// Represents type of error for <see cref="ErrorPacket"/>.
    /// </summary>
    public struct TFTPErrors
    {
        /// <summary>
        /// Code -1 marks a wire value outside 0..8. It is produced only by the default branch of
        /// the int conversion.
        /// </summary>
        public static TFTPErrors WRONG_ERROR_CODE
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(-1, "Wrong error code");
                }
                return new TFTPErrors(-1, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_WrongErrorCode);
            }
        }

        public static TFTPErrors NOT_DEFINED_SEE_ERROR_MESSAGE
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(0, "Unknown");
                }
                return new TFTPErrors(0, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_Unknown);
            }
        }

        public static TFTPErrors FILE_NOT_FOUND
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(1, "File not found");
                }
                return new TFTPErrors(1, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_FileNotFound);
            }
        }

        public static TFTPErrors ACCESS_VIOLATION
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(2, "Access denied");
                }
                return new TFTPErrors(2, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_AccessDenied);
            }
        }

        public static TFTPErrors DISK_FULL_OR_ALLOCATION_EXCEEDED
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(3, "Disk full or allocation exceeded");
                }
                return new TFTPErrors(3, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_DiskFull);
            }
        }

        public static TFTPErrors ILLEGAL_TFTP_OPERATION
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(4, "Illegal TFTP operation");
                }
                return new TFTPErrors(4, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_IllegalOperation);
            }
        }

        public static TFTPErrors UNKNOWN_TRANSFER_ID
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(5, "Unknown transfer ID");
                }
                return new TFTPErrors(5, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_UnknownTransferId);
            }
        }

        public static TFTPErrors FILE_ALREADY_EXISTS
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(6, "File already exists");
                }
                return new TFTPErrors(6, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_FileExists);
            }
        }

        public static TFTPErrors NO_SUCH_USER
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(7, "No such user");
                }
                return new TFTPErrors(7, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_NoSuchUser);
            }
        }


        /// <summary>
        /// Shares code 0 with NOT_DEFINED_SEE_ERROR_MESSAGE and differs only in its text.
        /// Converting its code back through the int operator therefore yields
        /// NOT_DEFINED_SEE_ERROR_MESSAGE, not TIMEOUT.
        /// </summary>
        public static TFTPErrors TIMEOUT
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(0, "Connection timeout");
                }
                return new TFTPErrors(0, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_Timeout);
            }
        }


        public static TFTPErrors VALUE_OF_A_SUPPORTED_OPTION_IS_INVALID
        {
            get
            {
                if (TFTPSettings.ForceAsciiErrors)
                {
                    return new TFTPErrors(8, "Value of a supported option is invalid");
                }
                return new TFTPErrors(8, TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_InvalidOption);
            }
        }

        /// <summary>
        /// These are public mutable fields on a struct, so each copy is independent. Changing Code
        /// on one value affects neither other copies nor the static properties, which build a new
        /// value on every read.
        /// </summary>
        public int Code;
        public string Description;

        private TFTPErrors(int code, string description)
        {
            Code = code;
            Description = description;
        }

        /// <summary>
        /// Lets a raw number be used wherever a TFTPErrors is expected. Values 0 through 8 map to
        /// the matching property, and every other value, including negatives, maps to
        /// WRONG_ERROR_CODE.
        /// </summary>
        public static implicit operator TFTPErrors(int i)
        {
            switch (i)
            {
                case 0:
                    return NOT_DEFINED_SEE_ERROR_MESSAGE;
                case 1:
                    return FILE_NOT_FOUND;
                case 2:
                    return ACCESS_VIOLATION;
                case 3:
                    return DISK_FULL_OR_ALLOCATION_EXCEEDED;
                case 4:
                    return ILLEGAL_TFTP_OPERATION;
                case 5:
                    return UNKNOWN_TRANSFER_ID;
                case 6:
                    return FILE_ALREADY_EXISTS;
                case 7:
                    return NO_SUCH_USER;
                case 8:
                    return VALUE_OF_A_SUPPORTED_OPTION_IS_INVALID;
                default:
                    return WRONG_ERROR_CODE;
            }
        }

        /// <summary>
        /// Returns only the code, so TIMEOUT and NOT_DEFINED_SEE_ERROR_MESSAGE both convert to 0.
        /// </summary>
        public static implicit operator int(TFTPErrors error)
        {
            return error.Code;
        }

        /// <summary>
        /// Returns the description rather than the number; the log calls and the empty-message
        /// fallback in the constructor rely on this.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }

}
