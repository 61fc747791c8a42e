/*
 * Table-driven checks of the address helpers: subnet text normalisation, subnet membership by
 * prefix, address validity, ordering of a start and an end address, and whether an address lies in
 * an inclusive range. Each case pairs an input with the result the helper must return, for IPv4
 * and IPv6 alike, with refusals coming back as an empty string or false.
 */
using System.Net;
using DataStorage;
using Xunit;

namespace Libraries.Tests
{
    public class IPHelperTests
    {
        [Theory]
        [InlineData(" 10.1.2.3/20 ", "10.1.0.0/20")]
        [InlineData("10.1.2.3/0", "0.0.0.0/0")]
        [InlineData("192.168.1.1", "192.168.1.1/32")]
        [InlineData("fe80::1234/64", "fe80::/64")]
        [InlineData("2001:db8::ffff:ffff/100", "2001:db8::f000:0/100")]
        [InlineData("fe80::1 /64", "fe80::/64")]           // space before the prefix: still IPv6
        [InlineData("2001:db8::1", "2001:db8::1/128")]
        [InlineData("10.1.2.3/33", "")]
        [InlineData("10.1.2.3/x", "")]
        [InlineData("fe80::1/129", "")]
        [InlineData("host/24", "")]
        [InlineData("10.1.2.3/24/1", "")]
        [InlineData("any", "")]
        public void GetSubnetFromString_GivesTheSubnetWithItsPrefix(string input, string expected)
        {
            Assert.Equal(expected, IPHelper.GetSubnetFromString(input));
        }

        [Theory]
        [InlineData("10.1.2.3", "10.1.0.0", 16, true)]
        [InlineData("10.2.0.1", "10.1.0.0", 16, false)]
        [InlineData("10.1.2.15", "10.1.2.0", 28, true)]
        [InlineData("10.1.2.16", "10.1.2.0", 28, false)]
        [InlineData("fe80::abcd", "fe80::", 64, true)]
        [InlineData("fe80:0:0:1::1", "fe80::", 64, false)]
        [InlineData("10.1.2.3", "::ffff:10.1.2.0", 120, false)]   // families differ
        public void BelongsToSubnet(string addr, string net, int prefix, bool expected)
        {
            Assert.Equal(expected, IPHelper.BelongsToSubnet(IPAddress.Parse(addr), IPAddress.Parse(net), prefix));
        }

        [Theory]
        [InlineData("10.0.0.1", true)]
        [InlineData("fe80::1", true)]
        [InlineData("300.1.1.1", false)]
        [InlineData("10.0.0.1/24", false)]
        public void ValidIP(string ip, bool expected)
        {
            Assert.Equal(expected, IPHelper.ValidIP(ip));
        }

        [Theory]
        [InlineData("10.0.0.5", "10.0.1.1", true)]      // a later byte may be greater once an earlier one is less
        [InlineData("10.0.1.1", "10.0.0.5", false)]
        [InlineData("10.0.0.1", "10.0.0.1", false)]      // equal is not less
        [InlineData("fe80::1", "fe80::1:0", true)]
        [InlineData("fe80::2", "fe80::1", false)]
        public void StartIPIsLessEndIP(string start, string end, bool expected)
        {
            Assert.Equal(expected, IPHelper.StartIPIsLessEndIP(start, end));
        }

        [Theory]
        [InlineData("10.0.0.1", true)]         // bounds belong to the range
        [InlineData("10.0.1.0", true)]
        [InlineData("10.0.0.0", false)]
        [InlineData("10.0.1.1", false)]
        [InlineData("::ffff:10.0.0.5", false)] // other family
        [InlineData("bad", false)]
        public void CompareIpWithIpRange_IPv4(string ip, bool expected)
        {
            Assert.Equal(expected, IPHelper.CompareIpWithIpRange(ip, "10.0.0.1", "10.0.1.0"));
        }

        [Theory]
        [InlineData("2001:db8::1:5", true)]
        [InlineData("2001:db8::2:0", false)]
        [InlineData("10.0.0.5", false)]
        public void CompareIpWithIpRange_IPv6(string ip, bool expected)
        {
            Assert.Equal(expected, IPHelper.CompareIpWithIpRange(ip, "2001:db8::1:0", "2001:db8::1:ffff"));
        }
    }
}
