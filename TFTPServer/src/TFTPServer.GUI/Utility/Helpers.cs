/*
 * Gathers every unicast address of every network interface into one array, with no filtering, so
 * loopback addresses and interfaces that are down are included.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace TFTPServer.GUI.Utility
{
    public static class Helpers
    {
        /// <summary>
        /// The addresses of this machine's network interfaces, IPv4 and IPv6.
        /// </summary>
        public static IPAddress[] GetIPAddresses()
        {
            List<IPAddress> addresses = new List<IPAddress>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    // IPv4 and IPv6 addresses are both kept; a caller that needs only IPv4 must
                    // filter by AddressFamily.
                    addresses.Add(address.Address);
                }
            }
            return addresses.ToArray();
        }
    }
}
