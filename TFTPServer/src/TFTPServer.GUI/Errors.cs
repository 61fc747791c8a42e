/*
 * Exposes the validation messages of the IP range dialog as read-only properties. Each value is
 * fetched from TFTPServerStrings anew on every read and never cached.
 */
using TFTPServerStringResources;

namespace TFTPServer.GUI
{
    /// <summary>
    /// Error messages of the Add IP range dialog, in the selected language.
    /// </summary>
    public static class Errors
    {
        public static string STARTIPNOTVALID
        {
            get { return TFTPServerStrings.TFTPServerGUI_Errors_StartIpIsNotValid; }
        }

        public static string ENDIPNOTVALID
        {
            get { return TFTPServerStrings.TFTPServerGUI_Errors_EndIpIsNotValid; }
        }

        /// <summary>
        /// Used when the start address of a range comes after its end address.
        /// </summary>
        public static string STARTIPISGREATERENDIP
        {
            get { return TFTPServerStrings.TFTPServerGUI_Errors_StartIpIsGreaterEndIp; }
        }

        public static string STARTADDRESSALREADYEXIST
        {
            get { return TFTPServerStrings.TFTPServerGUI_Errors_StartAddressAlreadyExists; }
        }

        public static string IP_ADDRESS_INVALID
        {
            get { return TFTPServerStrings.TFTPServerGUI_Errors_IpAddressInvalid; }
        }
    }
}
