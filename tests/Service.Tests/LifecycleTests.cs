/*
 * Tests that each start their own service through ServiceHost: startup as a service or in console
 * mode, which addresses UDP port 69 is bound to for a UsedNIC value, and the two DoS blocks. The
 * "lifecycle" collection keeps these tests apart from the shared service; Dispose closes the
 * client and then the host. Bound sockets are read from /proc/net/udp and udp6.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TFTPServer;
using Xunit;
using static Service.Tests.Tftp;

namespace Service.Tests
{
    /// <summary>DoS protection, bindings, and service and console mode; each test runs its own service.</summary>
    [Collection("lifecycle")]
    public class LifecycleTests : IDisposable
    {
        readonly ServiceHost _svc = new ServiceHost();
        readonly Tftp _client = new Tftp();

        public void Dispose() { _client.Dispose(); _svc.Dispose(); }

        /// <summary>Local addresses of UDP port 69 sockets, as /proc/net/udp{,6} list them (hex).</summary>
        static string[] Port69Sockets()
        {
            return new[] { "/proc/net/udp", "/proc/net/udp6" }.SelectMany(File.ReadAllLines)
                .Select(l => l.Trim().Split(' ')).Where(f => f.Length > 1 && f[1].EndsWith(":0045")).Select(f => f[1].Split(':')[0]).ToArray();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Starts_AsServiceOrInConsoleMode_WithStartupLogging(bool asService)
        {
            // The log's length before start, so only text written by this run is checked.
            long logStart = File.Exists(ServiceHost.LogFile) ? new FileInfo(ServiceHost.LogFile).Length : 0;
            _svc.Start(new Cfg(), asService);
            Assert.True(Instance.GetRemoteObject().Test());
            _svc.CreateFile("up.bin", 5);
            Assert.Equal(5, _client.Get("up.bin").Length);
            _svc.Stop();
            string log = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(ServiceHost.LogFile).Skip((int)logStart).ToArray());
            Assert.Contains("Is Running as Administrator", log); // the startup block of LoggingHelper
            Assert.Contains("Server Started...", log);
            if (asService) Assert.Contains("Server Stopped.", log); // SIGTERM runs OnStop
        }

        [Theory] // "Any" binds the wildcard addresses, an address of this host only itself; an address it lacks is not bound at all
        [InlineData("Any")]
        [InlineData("host")]
        [InlineData("fe80::1,host")]   // an IPv6 address without an option: its last part is no option
        [InlineData("203.0.113.77")]
        public void Binds_TheAddressesThatUsedNicSelects(string usedNic)
        {
            // The host's first IPv4 address replaces "host" in the case value.
            IPAddress own = Dns.GetHostEntry(string.Empty).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            usedNic = usedNic.Replace("host", own.ToString());
            // "Any" expects the IPv4 wildcard (8 zero digits) and, when the OS supports IPv6, the
            // IPv6 one (32). A list that contains the host's address expects just that address;
            // otherwise nothing is bound. Ordering by length puts IPv4 first.
            string[] expected = usedNic == "Any" ? new[] { "00000000", "00000000000000000000000000000000" }.Take(Socket.OSSupportsIPv6 ? 2 : 1).ToArray()
                : usedNic.Split(',').Contains(own.ToString()) ? new[] { string.Concat(own.GetAddressBytes().Reverse().Select(b => b.ToString("X2"))) } : new string[0];
            // Only "Any" binds loopback, so only then is ServiceHost asked to wait for an answer
            // on UDP.
            _svc.Start(new Cfg { UsedNIC = usedNic }, expectUdp: usedNic == "Any");
            if (expected.Length != 1) Assert.Equal(usedNic == "Any", _client.Request(Numbered(ACK, 0), 1000) != null); // answers on loopback
            else Thread.Sleep(1000);
            Assert.Equal(expected, Port69Sockets().OrderBy(s => s.Length));
        }

        [Fact]
        public void Dos_AHundredRefusedRequestsBlockTheHost()
        {
            _svc.Start(new Cfg { Transmit = false });
            for (int i = 1; i <= 100; i++)
                AssertError(_client.Request(Packet(RRQ, "x.bin", "octet")), 2);
            // The 101st request gets no reply at all.
            Assert.Null(_client.Request(Packet(RRQ, "x.bin", "octet"), 1000));
            _svc.Apply(new Cfg());
            _svc.CreateFile("x.bin", 5);
            Assert.Null(_client.Request(Packet(RRQ, "x.bin", "octet"), 1000)); // blocked, although allowed now
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.Level == LogLevel.Error && i.Message.Contains("DoS"));
        }

        [Fact]
        public void Dos_MoreThanAHundredOpenTransfersBlockTheHost()
        {
            // A 30-second timeout keeps each opened transfer alive without ACKs. Every RRQ from
            // the same client opens one and gets its first DATA block, and once 101 are open the
            // next gets no reply.
            _svc.Start(new Cfg { Timeout = 30 });
            _svc.CreateFile("open.bin", 5000);
            for (int i = 1; i <= 101; i++)
                Assert.Equal(DATA, Op(_client.Request(Packet(RRQ, "open.bin", "octet"))));
            Assert.Null(_client.Request(Packet(RRQ, "open.bin", "octet"), 1000));
            using (var other = new Tftp())
                Assert.Null(other.Request(Packet(RRQ, "open.bin", "octet"), 1000));
        }
    }
}
