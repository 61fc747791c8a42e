/*
 * Exception type derived from TFTPException whose four constructors each pass their message,
 * optional message parameters and optional inner exception unchanged to the matching base
 * constructor, adding nothing else.
 */
using System;

namespace TFTPServer.Service
{
    public class IncorrectTftpOperationException : TFTPException
    {
        public IncorrectTftpOperationException(string message, params object[] messageParameters)
            : base(message, messageParameters)
        {
        }

        public IncorrectTftpOperationException(string message)
            : base(message)
        {
        }

        public IncorrectTftpOperationException(Exception innerException, string message, params object[] messageParameters)
            : base(innerException, message, messageParameters)
        {
        }

        public IncorrectTftpOperationException(Exception innerException, string message)
            : base(innerException, message)
        {
        }
    }
}
