/*
 * Exception type derived from TFTPException whose four constructors forward a message, optional
 * message parameters and an optional inner exception unchanged to the corresponding base
 * constructor; it adds no state or behavior of its own.
 */
using System;

namespace TFTPServer.Service
{
    public class IncorrectTftpPacketException : TFTPException
    {

        public IncorrectTftpPacketException(string message)
            : base(message)
        {
        }

        public IncorrectTftpPacketException(string message, params object[] messageParameters)
            : base(message, messageParameters)
        {
        }

        public IncorrectTftpPacketException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        public IncorrectTftpPacketException(Exception innerException, string message,
                                            params object[] messageParameters)
            : base(innerException, message, messageParameters)
        {
        }
    }
}
