using System;
using System.Net;
using System.Net.Sockets;

namespace DataStorage
{
    /// <summary>
    /// methods related to IP Addresses and subnets
    /// </summary>
    public static class IPHelper
    {
        /// <summary>
        /// Tells whether the last ':' part of a server binding string is its option ("All" or "First"),
        /// and not the end of an IPv6 address.
        /// </summary>
        public static bool IsBindingOption(string part)
        {
            // Surrounding spaces and letter case are ignored, so " all " counts.
            part = part.Trim();
            return part.Equals("All", StringComparison.OrdinalIgnoreCase) || part.Equals("First", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Transforms an IP-Address or an "address/prefix" string
        /// (for example: "10.1.2.3/24" or "127.0.0.1")
        /// into the subnet address with its CIDR prefix
        /// (for "10.1.2.3/24" => "10.1.2.0/24"; a single address gets /32 or /128).
        /// If an invalid IP or subnet mask is found, an empty string is returned.         
        /// </summary>
        /// <param name="input">a potentially wrong IP-Address</param>
        /// <returns>the subnet as "address/prefix", or an empty string</returns>
        public static string GetSubnetFromString(string input)
        {
            // Exactly one '/' selects the address/prefix form. Any other count is tried as a
            // single address.
            string[] parts = input.Trim().Split(new char[] { '/' });
            IPAddress ip;
            AddressFamily aFamily;
            if (parts.Length == 2)
            {
                aFamily = AddressFamily.InterNetwork;
                // The prefix limit is chosen before the address is validated. An unparsable
                // address keeps the IPv4 limit but is rejected further down.
                int maxCidrMask = 32;
                if (IPAddress.TryParse(parts[0].Trim(), out ip))
                {
                    if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        maxCidrMask = 128;
                        aFamily = AddressFamily.InterNetworkV6;
                    }
                }
                int cidrMask;
                if (!int.TryParse(parts[1], out cidrMask))
                {
                    return string.Empty;   // invalid subnet mask
                }
                if (cidrMask < 0 || cidrMask > maxCidrMask)
                {
                    return string.Empty;   // invalid subnet mask
                }
                IPAddress address;
                if (!IPAddress.TryParse(parts[0].Trim(), out address))
                {
                    return string.Empty;   // invalid IP
                }

                byte[] ipBytes = address.GetAddressBytes();
                byte[] maskBytes = GetMaskBytes(cidrMask, aFamily);
                byte[] subnetBytes = new byte[maskBytes.Length];
                for (int i = 0; i < maskBytes.Length; i++)
                {
                    subnetBytes[i] = (byte)(ipBytes[i] & maskBytes[i]);
                }
                try
                {
                    address = null;
                    address = new IPAddress(subnetBytes);
                    if (address == null)
                    {
                        return string.Empty;
                    }
                }
                catch
                {
                    return string.Empty;
                }
                return string.Format("{0}/{1}", address, cidrMask);
            }
            IPAddress singleIP;
            if (IPAddress.TryParse(input.Trim(), out singleIP))
            {
                // A bare address is reported as a host route, /32 for IPv4 and /128 for IPv6.
                return string.Format("{0}/{1}", singleIP, (singleIP.AddressFamily == AddressFamily.InterNetworkV6 ? 128 : 32));
            }
            return string.Empty;
        }

        /// <summary>
        /// generates a BitMask in first cidrMask bits
        /// </summary>
        /// <param name="cidrMask">the CIDR style subnet mask (0-32)</param>
        /// <returns>the bitmask</returns>
        public static byte[] GetMaskBytes(int cidrMask, AddressFamily adrressFamily)
        {
            byte[] ipv6mask = new byte[16];
            byte[] ipv4mask = new byte[4];
            byte[] mask;
            if (adrressFamily == AddressFamily.InterNetworkV6)
                mask = ipv6mask;
            else
                mask = ipv4mask;
            int bits = 0;
            while (bits < cidrMask && bits < mask.Length * 8)
            {
                // Whole bytes are filled first. The remaining 1 to 7 bits go into the next byte,
                // and bits jumps to cidrMask to end the loop.
                if (cidrMask - bits > 7)
                {
                    bits += 8;
                    mask[bits / 8 - 1] = 255;
                    continue;
                }
                byte partialMaskByte = 0;
                switch (cidrMask - bits)
                {
                    case 1: partialMaskByte = 128; break;
                    case 2: partialMaskByte = 192; break;
                    case 3: partialMaskByte = 224; break;
                    case 4: partialMaskByte = 240; break;
                    case 5: partialMaskByte = 248; break;
                    case 6: partialMaskByte = 252; break;
                    case 7: partialMaskByte = 254; break;
                }   // rest
                if (bits == 0)
                    mask[0] = partialMaskByte;
                else
                    mask[bits / 8] = partialMaskByte;
                bits = cidrMask;
            }
            return mask;
        }

        /// <summary>
        /// checks if the given <c>IPAddress</c> <c>addr</c> belongs to the subnet
        /// <c>net</c>/<c>cidrMask</c>
        /// </summary>
        /// <param name="addr">presumably the address</param>
        /// <param name="net">the subnet address</param>
        /// <param name="cidrMask">the CIDR style subnet mask (0-32)</param>
        /// <returns><c>true</c> if <c>addr</c> belongs to the subnet 
        /// <c>net</c>/<c>cidrMask</c>, <c>false</c> otherwise</returns>
        public static bool BelongsToSubnet(IPAddress addr, IPAddress net, int cidrMask)
        {

            // The family check here keeps the private overload from throwing ArgumentException for
            // mixed families, so mixed inputs just give false.
            if (addr.AddressFamily != net.AddressFamily)
                return false;

            return IPAddressInSubnet(addr, net, cidrMask);

        }

        /// <summary>
        /// check if a given string is a valid IPv4 or IPv6 Address
        /// (without subnet mask)
        /// </summary>
        /// <param name="IP"></param>
        /// <returns>true, if valid, false otherwise</returns>
        public static bool ValidIP(string IP)
        {
            // TryParse leaves ip null on failure, so no exception escapes here.
            IPAddress ip = null;
            IPAddress.TryParse(IP, out ip);
            if (ip != null)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork || ip.AddressFamily == AddressFamily.InterNetworkV6)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// checks if first IP is smaller than second IP
        /// </summary>
        /// <param name="startIP">IP to check</param>
        /// <param name="endIP">reference IP</param>
        /// <returns>true if first IP smaller than second</returns>
        public static bool StartIPIsLessEndIP(string startIP, string endIP)
        {
            // Parse throws on invalid text, so callers must pass valid addresses.
            byte[] bsIP = System.Net.IPAddress.Parse(startIP).GetAddressBytes();
            byte[] beIP = System.Net.IPAddress.Parse(endIP).GetAddressBytes();

            bool same = true;
            bool less = true;

            bool greater = false;

            for (int i = 0; i < bsIP.Length; i++)
            {
                if (bsIP[i] > beIP[i])
                {
                    if (greater)
                    {
                    }
                    else
                    {
                        less = false;
                        break;
                    }
                }
                else if (bsIP[i] != beIP[i])
                {
                    greater = true;
                }

                if (bsIP[i] != beIP[i])
                {
                    same = false;
                }
            }

            return less && !same;
        }

        /// <summary>
        /// checks if the given IP belongs to the given range
        /// an invalid ip or ip range will return false
        /// </summary>
        /// <param name="ip">IP Address</param>
        /// <param name="startIP">first address of the range</param>
        /// <param name="endIP">last address of the range</param>
        /// <returns>true if IP is in range</returns>
        public static bool CompareIpWithIpRange(string ip, string startIP, string endIP)
        {
            // Any unparsable address gives false.
            IPAddress startAddress;
            IPAddress endAddress;
            IPAddress requestAddress;
            try
            {
                startAddress = IPAddress.Parse(startIP);
                endAddress = IPAddress.Parse(endIP);
                requestAddress = IPAddress.Parse(ip);
            }
            catch (Exception)
            {
                return false;
            }

            if (startAddress.AddressFamily != requestAddress.AddressFamily)
                return false;
            byte[] bsIP = startAddress.GetAddressBytes();
            byte[] beIP = endAddress.GetAddressBytes();
            byte[] addr = requestAddress.GetAddressBytes();
            int lower = 0;
            int upper = 0;
            for (int i = 0; i < addr.Length; i++)
            {
                if (lower == 0)
                    lower = addr[i].CompareTo(bsIP[i]);
                if (upper == 0)
                    upper = addr[i].CompareTo(beIP[i]);
            }
            return lower >= 0 && upper <= 0;
        }

        /// <summary>
        /// checkes if the given address is in the subnet defined by <c>subnetAddress</c>
        /// and <c>cidrMask</c>
        /// </summary>
        /// <param name="ip">the address in question</param>
        /// <param name="subnetAddress">the subnet's center address</param>
        /// <param name="cidrMask">subnet mask in CIDR Style (/0 to 32)</param>
        /// <returns>true if <c>ip</c> is in <c>subnetAddress</c>/<c>cidrMask</c>
        /// netork, false otherwise</returns>
        private static bool IPAddressInSubnet(IPAddress ip, IPAddress subnetAddress, int cidrMask)
        {
            if (ip.AddressFamily != subnetAddress.AddressFamily)
                throw new ArgumentException("All addresses must be from the same address family");

            // A cidrMask of 0 or less yields an all-zero mask, so every address of the same family
            // matches.
            byte[] mask = GetMaskBytes(cidrMask, ip.AddressFamily);
            byte[] ipBytes = ip.GetAddressBytes();
            byte[] subnetBytes = subnetAddress.GetAddressBytes();

            return IPAddressInSubnet(ipBytes, subnetBytes, mask);
        }

        /// <summary>
        /// checks if the specified breakdown of the IP address (in byte array form) 
        /// is in the subnet, defined by the same-sized address and its applied mask 
        /// (in byte array form).
        /// for efficiency reasons given arrays may be the same instance, because the
        /// input data is not altered but simply compared.
        /// </summary>
        /// <param name="ipBytes">the IP Address to check for membership in ipBytes's network</param>
        /// <param name="subnetBytes">the subnet base address</param>
        /// <param name="maskBytes">a mask, that represents the subnet size (e.g. CIDR /24 or 
        /// subnet mask 255.255.255.0) as an array with (the same) size as ipBytes and 
        /// subnetBytes</param>
        /// <returns>true, if ipBytes is in the same subnet as subnetBytes specified the 
        /// mask in maskBytes.</returns>
        private static bool IPAddressInSubnet(byte[] ipBytes, byte[] subnetBytes, byte[] maskBytes)
        {
            if (ipBytes == null) throw new ArgumentNullException("ipBytes");
            if (subnetBytes == null) throw new ArgumentNullException("subnetBytes");
            if (maskBytes == null) throw new ArgumentNullException("maskBytes");
            if (ipBytes.Length != subnetBytes.Length || ipBytes.Length != maskBytes.Length)
                throw new ArgumentException("byte array lengths must be equal!");

            // Only the masked bits are compared, so host bits of subnetBytes do not affect the
            // result.
            for (int i = 0; i < maskBytes.Length; i++)
            {
                if ((ipBytes[i] & maskBytes[i]) != (subnetBytes[i] & maskBytes[i]))
                    return false;
            }
            return true;
        }

    }
}
