using System;

namespace TFTPServer.Service
{
    /// <summary>
    /// An error of a TFTP request; its message is sent to the client.
    /// </summary>
    public class TFTPException : Exception
    {
        /// <summary>
        /// The message is used as is, so braces need no escaping.
        /// </summary>
        public TFTPException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The message is a composite format string. Literal braces must be doubled, or
        /// string.Format throws a FormatException.
        /// </summary>
        public TFTPException(string message, params object[] messageParameters)
            : base(string.Format(message, messageParameters))
        {
        }

        public TFTPException(Exception innerException, string message)
            : base(message, innerException)
        {
        }

        public TFTPException(Exception innerException, string message, params object[] messageParameters)
            : base(string.Format(message, messageParameters), innerException)
        {
        }
    }
}
