/*
 * Holds one permitted address range as the two strings the user typed, without parsing or checking
 * them.
 */
using TFTPServerStringResources;

namespace TFTPServer.GUI
{
    /// <summary>
    /// An entry of the permit list: the range from StartAddress to EndAddress.
    /// </summary>
    public class IpRangeDescriptor
    {
        public IpRangeDescriptor(string startAddress, string endAddress)
        {
            StartAddress = startAddress;
            EndAddress = endAddress;
        }

        public string StartAddress { get; private set; }

        public string EndAddress { get; private set; }

        public override string ToString()
        {
            // The format string gets four arguments in order: the localized word for "from", the
            // start address, the word for "to" and the end address.
            return string.Format(TFTPServerStrings.TFTPServerGUI_PermListFormatString,
                TFTPServerStrings.TFTPServerGUI_PermListFrom, StartAddress,
                TFTPServerStrings.TFTPServerGUI_PermListTo, EndAddress);
        }
    }
}
