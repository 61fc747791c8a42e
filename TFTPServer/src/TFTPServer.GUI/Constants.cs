using TFTPServerStringResources;

namespace TFTPServer.GUI
{
    /// <summary>
    /// Texts of the service state and of the port-busy warning, in the selected language.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Format string: {0} receives the holder of the TFTP port, a process name or, failing
        /// that, the busy endpoint text.
        /// </summary>
        public static string TFTP_IS_BUSY_BODY
        {
            get { return TFTPServerStrings.TFTPServerGUI_Constants_TFTP_IS_BUSY_BODY; }
        }

        public static string TFTP_IS_BUSY_TITLE
        {
            get { return TFTPServerStrings.TFTPServerGUI_Constants_TFTP_IS_BUSY_TITLE; }
        }

        /// <summary>
        /// Status bar texts, set by the form's IsConnected setter.
        /// </summary>
        public static string TFTP_STATUS_ON
        {
            get { return TFTPServerStrings.TFTPServerGUI_Constants_TFTP_STATUS_ON; }
        }

        public static string TFTP_STATUS_OFF
        {
            get { return TFTPServerStrings.TFTPServerGUI_Constants_TFTP_STATUS_OFF; }
        }
    }
}
