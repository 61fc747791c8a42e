/*
 * Drives a running TFTP service through the Instance API and over UDP with the Tftp client. It
 * covers reading and writing settings, the log-item feed, refusals driven by the security
 * settings, CheckPermision, bad or missing file names, linked folders and malformed packets. The
 * tests share the RunningService of the "service" collection: the constructor applies a default
 * Cfg so each test starts from the same settings, and Apply changes them mid-test. Log items are
 * filtered by the client's own endpoint, so items produced by other tests are not counted.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TFTPServer;
using Xunit;
using static Service.Tests.Tftp;

namespace Service.Tests
{
    /// <summary>Refusals and remote control through the Instance API, then the rules under them.</summary>
    [Collection("service")]
    public class ControlTests : IDisposable
    {
        readonly RunningService _svc;
        readonly Tftp _client = new Tftp();

        public ControlTests(RunningService svc) { _svc = svc; _svc.Apply(new Cfg()); }
        public void Dispose() { _client.Dispose(); }

        [Fact]
        public void Instance_ReadsAndWritesSettings_AndReportsTransfers()
        {
            // The two-address range shows up as a start list (SIPList) and an end list (EIPList),
            // one entry each.
            _svc.Apply(new Cfg { Retries = 4, Range = new[] { "10.0.0.1", "10.0.0.9" } });
            Assert.True(Instance.GetRemoteObject().Test());
            Assert.Equal(_svc.Root, Instance.RootDir);
            Assert.Equal(4, Instance.Retries);
            Assert.Equal(new[] { "10.0.0.1" }, Instance.SIPList.Cast<string>());
            Assert.Equal(new[] { "10.0.0.9" }, Instance.EIPList.Cast<string>());

            // These setters only stage values: Timeout still reads the earlier value 1 until
            // ApplySettings runs.
            Instance.Timeout = 5;
            Instance.TransmitOnly = false;
            Assert.Equal(1, Instance.Timeout);   // pending until ApplySettings
            // UsedNIC is looked up by type and assembly name as strings, so renaming either breaks
            // this only at run time.
            var usedNic = Type.GetType("TFTPServer.Service.TFTPServer, TFTPService").GetProperty("UsedNIC");
            object server = Activator.GetObject(usedNic.DeclaringType, Constants.RemoteObjectUrl); // the service's own object, beyond ITFTPServer
            usedNic.SetMethod.Invoke(server, new object[] { "127.0.0.1/32:All" });
            // ApplySettings makes all three staged values take effect and writes them to the
            // settings file, where they are checked below as the strings "5" and "False".
            Instance.ApplySettings();
            Assert.Equal(5, Instance.Timeout);
            Assert.Equal("127.0.0.1/32:All", usedNic.GetMethod.Invoke(server, null));
            Assert.False(Instance.TransmitOnly);
            XElement config = XDocument.Load(ServiceHost.SettingsFile).Root.Element("tftp-settings").Element("config");
            Assert.Equal("5", config.Element("Timeout").Attribute("value").Value);
            Assert.Equal("False", config.Element("TransmitOnly").Attribute("value").Value);

            _svc.Apply(new Cfg());
            _svc.CreateFile("logged.bin", 10);
            _client.Get("logged.bin");
            var mine = new System.Collections.Generic.List<LogInfo>();
            // Each GetLogItems(true) call returns only items not yet handed out, so AddRange
            // collects across polls until this client's start and completion items have both
            // arrived.
            ServiceHost.Wait(() => { mine.AddRange(Instance.GetLogItems(true).Where(i => i.EndPoint == _client.Me)); return mine.Count == 2; }, "two log items");
            Assert.All(mine, i => Assert.Equal(LogLevel.Info, i.Level));
            Assert.All(mine, i => Assert.Equal("GET", i.OpCode));
            Assert.StartsWith("Started transferring", mine[0].Message);
            Assert.StartsWith("Completed transferring", mine[1].Message);
            Assert.Contains("logged.bin", mine[1].Message);
            Assert.DoesNotContain(Instance.GetLogItems(true), i => i.EndPoint == _client.Me); // recent items are handed out once
            Assert.Equal(2, Instance.GetLogItems(false).Count(i => i.EndPoint == _client.Me));  // the whole log keeps them
        }

        [Fact]
        public void GetLogItems_ListsEachItemOnce_AndHandsRecentItemsOutOnce()
        {
            _svc.CreateFile("twice.bin", 10);
            _client.Get("twice.bin");
            // Counts only items from this client's endpoint.
            Func<LogInfo[], int> mine = items => items.Count(i => i.EndPoint == _client.Me);
            ServiceHost.Wait(() => mine(Instance.GetLogItems(false)) >= 2, "two log items");
            Assert.Equal(2, mine(Instance.GetLogItems(false)));
            Assert.Equal(2, mine(Instance.GetLogItems(true)));   // a full-list call in between keeps them recent
            // The recent-items call just above already handed them out.
            Assert.Equal(0, mine(Instance.GetLogItems(true)));
            Assert.Equal(2, mine(Instance.GetLogItems(false)));
        }

        [Fact]
        public void Refusals_FollowTheSecuritySettings()
        {
            _svc.CreateFile("guarded.bin", 10);
            _svc.Apply(new Cfg { Transmit = false });
            // Code 2 is the TFTP access-violation error, used for all three refusals here.
            AssertError(_client.Request(Packet(RRQ, "guarded.bin", "octet")), 2, "prohibited");
            _svc.Apply(new Cfg { Receive = false });
            AssertError(_client.Request(Packet(WRQ, "new.bin", "octet")), 2);
            Assert.False(File.Exists(_svc.PathOf("new.bin")));
            _svc.Apply(new Cfg { AllowAll = false, Range = new[] { "10.0.0.1", "10.0.0.9" } });
            AssertError(_client.Request(Packet(RRQ, "guarded.bin", "octet")), 2);
            // Waiting for the last refusal's log item before reading Seen makes sure all three
            // refusals are present.
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.Message == "The IP address of the client is not allowed");
            string[] refusals = ServiceHost.Seen.Where(i => i.EndPoint == _client.Me && i.Level == LogLevel.Error).Select(i => i.Message).ToArray();
            Assert.Contains("Sending files is prohibited (GET request refused)", refusals);
            Assert.Contains("Receiving files is prohibited (PUT request refused)", refusals);
            Assert.Contains("The IP address of the client is not allowed", refusals);
            _svc.Apply(new Cfg { AllowAll = false, Range = new[] { "127.0.0.1", "127.0.0.2" } });
            Assert.Equal(10, _client.Get("guarded.bin").Length);
        }

        [Fact]
        public void CheckPermision_ChecksTheIpRangeFirst_ThenTheDirection()
        {
            _svc.Apply(new Cfg { Transmit = false, AllowAll = false, Range = new[] { "10.0.0.1", "10.0.0.9" } });
            Assert.Equal(SecurityCheckResults.SuchIpIsProhibited, Instance.CheckPermision(2, "10.0.0.10"));
            Assert.Equal(SecurityCheckResults.ReceivingIsProhibited, Instance.CheckPermision(1, "10.0.0.9")); // a GET while transmitting is off
            Assert.Equal(SecurityCheckResults.ActionsAreAllowed, Instance.CheckPermision(2, "10.0.0.1"));
            _svc.Apply(new Cfg { Receive = false });
            Assert.Equal(SecurityCheckResults.TransmittingIsProhibited, Instance.CheckPermision(2, "192.168.7.7")); // a PUT while receiving is off
            Assert.Equal(SecurityCheckResults.ActionsAreAllowed, Instance.CheckPermision(1, "192.168.7.7"));
        }

        /// <summary>
        /// The expected TFTP error codes are 4 (illegal operation), 0 (not defined) and 1 (file not
        /// found).
        /// </summary>
        [Theory]
        [InlineData(RRQ, "../secret.bin", 4, "Incorrect file name")]       // traversal
        [InlineData(WRQ, "a*b.bin", 0, "illegal characters")]
        [InlineData(RRQ, "missing.bin", 1, "missing.bin")]
        public void Refusals_OfBadOrMissingFileNames(int op, string name, int code, string text)
        {
            AssertError(_client.Request(Packet(op, name, "octet")), code, text);
            // None of these requests may leave a file at the named path.
            Assert.False(File.Exists(_svc.PathOf(name)));
        }

        [Fact]
        public void Refusals_OfLinkedFoldersUnlessJunctionsAreAllowed()
        {
            // A symbolic link under the root points to a folder outside it. A GET through the link
            // fails with code 0 until Junctions is on, after which the 6-byte "secret" is served.
            string outside = "/tmp/vmx-svctests-outside";
            Directory.CreateDirectory(outside);
            File.WriteAllText(Path.Combine(outside, "s.txt"), "secret");
            ServiceHost.Run("ln", "-sfn " + outside + " " + _svc.PathOf("link"));
            AssertError(_client.Request(Packet(RRQ, "link/s.txt", "octet")), 0, "invalid path");
            _svc.Apply(new Cfg { Junctions = true });
            Assert.Equal(6, _client.Get("link/s.txt").Length);
            Directory.Delete(outside, true);
        }

        [Theory] // wrong packets on port 69 are answered (or dropped) and the port keeps serving
        [InlineData(new byte[] { 0, 1, 0 }, 4, "Packet too short")]
        [InlineData(new byte[] { 0, 9, 0, 0 }, 4, "Unknown operation code 9")]
        [InlineData(new byte[] { 0, 6, 0, 0 }, 4, "option acknowledgement")]
        [InlineData(new byte[] { 0, 1, (byte)'x', 0, (byte)'m', (byte)'o', (byte)'r', (byte)'s', (byte)'e', 0 }, 4, "transfer mode")]
        [InlineData(new byte[] { 0, 3, 0, 1, 1, 2 }, 5, "not established")]
        [InlineData(new byte[] { 0, 1, (byte)'x', (byte)'y', (byte)'z' }, -1, null)]  // no zero terminators: dropped
        public void WrongPackets_AreRefused(byte[] packet, int code, string text)
        {
            // A null reply means nothing came back within 1500 ms.
            byte[] reply = _client.Request(packet, 1500);
            if (code < 0) Assert.Null(reply); else AssertError(reply, code, text);
            // An ACK for block 0 sent to port 69 gets error 5 (unknown transfer), which shows the
            // port still answers after the bad packet.
            AssertError(_client.Request(Numbered(ACK, 0)), 5);
        }
    }
}
