/*
 * Exercises the running service through UDP 69 with the raw Tftp client and checks results against
 * files in the root folder and against transfer log items. All tests share one service from the
 * "service" collection fixture. Each test instance first reapplies default settings and owns a
 * fresh client socket whose endpoint (Me) picks out its own log items. Tests that need other
 * settings apply them before their first request.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TFTPServer;
using Xunit;
using static Service.Tests.Tftp;

namespace Service.Tests
{
    /// <summary>GET, PUT and retransmission through UDP 69 of a running service, then the transfer rules under them.</summary>
    [Collection("service")]
    public class TransferTests : IDisposable
    {
        readonly RunningService _svc;
        readonly Tftp _client = new Tftp();

        /// <summary>
        /// Resets settings on every test, because the shared service keeps whatever an earlier test
        /// applied.
        /// </summary>
        public TransferTests(RunningService svc) { _svc = svc; _svc.Apply(new Cfg()); }
        public void Dispose() { _client.Dispose(); }

        [Fact]
        public void Get_SendsTheFileIn512ByteBlocks_EndingWithAnEmptyBlockOnAnExactMultiple()
        {
            byte[] content = _svc.CreateFile("plain.bin", 1024);
            Assert.Equal(content, _client.Get("plain.bin")); // blocks of 512, 512, 0
            // Filtering by Me keeps items that earlier tests left in Seen from matching.
            Assert.Equal(LogLevel.Info, ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.OpCode == "GET" && i.Message.StartsWith("Completed") && i.Message.Contains("plain.bin")).Level);
        }

        [Fact]
        public void Get_WithOptions_AnswersOackWithRealTsize_AndSendsDataAfterAck0()
        {
            byte[] content = _svc.CreateFile("opt.bin", 2500);
            byte[] p = _client.Request(Packet(RRQ, "opt.bin", "octet", "blksize", "1000", "tsize", "0", "timeout", "3"));
            Assert.Equal(OACK, Op(p));
            var options = Options(p);
            Assert.Equal("1000", options["blksize"]);
            Assert.Equal("2500", options["tsize"]);
            Assert.Equal("3", options["timeout"]);
            // Waits 500 ms to prove the server holds DATA 1 until ACK 0 arrives.
            Assert.Null(_client.Receive(500)); // no data before ACK 0
            var got = new System.Collections.Generic.List<byte>();
            // For 2500 bytes with blksize 1000: ACK 0 brings DATA 1, ACK 1 brings DATA 2, and ACK
            // 2 brings DATA 3.
            for (int block = 0; block < 3; block++)
            {
                _client.Send(Numbered(ACK, block));
                p = _client.Receive();
                Assert.Equal(DATA, Op(p));
                Assert.Equal(block + 1, Number(p));
                got.AddRange(Payload(p));
            }
            Assert.Equal(content, got.ToArray()); // 1000, 1000, 500: the short block is the last
        }

        [Theory] // option limits: blksize 8..65464, timeout 1..255; a request whose options are all ignored gets DATA 1 at once
        [InlineData("blksize", "7", false)]
        [InlineData("blksize", "65464", true)]
        [InlineData("timeout", "0", false)]
        [InlineData("timeout", "255", true)]
        [InlineData("colour", "red", false)]
        public void Get_OptionsOutsideTheirLimitsAreIgnored(string name, string value, bool accepted)
        {
            _svc.CreateFile("limits.bin", 600);
            byte[] p = _client.Request(Packet(RRQ, "limits.bin", "octet", name, value));
            if (accepted)
            {
                Assert.Equal(OACK, Op(p));
                Assert.Equal(value, Options(p)[name]);
            }
            else
            {
                // Without an OACK the default block size applies, so the 600-byte file's first
                // DATA carries 512 bytes.
                Assert.Equal(DATA, Op(p));
                Assert.Equal(512, Payload(p).Length);
            }
            // An ERROR from the client ends the unfinished transfer.
            _client.Send(Numbered(ERROR, 0, new byte[] { 0 }));
        }

        [Fact]
        public void Get_AcknowledgeRules()
        {
            // A 3-second timeout keeps retransmissions out of the 700 ms silence check. The
            // 3000-byte file takes six blocks (5 × 512 + 440), so the transfer is still unfinished
            // when the client sends its ERROR.
            _svc.Apply(new Cfg { Timeout = 3 });
            _svc.CreateFile("acks.bin", 3000);
            Assert.Equal(1, Number(_client.Request(Packet(RRQ, "acks.bin", "octet"))));
            _client.Send(Numbered(ACK, 1));
            Assert.Equal(2, Number(_client.Receive()));
            _client.Send(Numbered(ACK, 1));                 // an older ACK changes nothing
            Assert.Null(_client.Receive(700));
            _client.Send(Numbered(DATA, 1, new byte[10])); // DATA from the client is refused, the transfer goes on
            AssertError(_client.Receive(), 4, "DATA packets are prohibited");
            _client.Send(Numbered(ACK, 2));
            Assert.Equal(3, Number(_client.Receive()));
            _client.Send(Numbered(ERROR, 0, new byte[] { (byte)'x', 0 })); // an ERROR from the client ends it
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.Level == LogLevel.Warn && i.OpCode == "GET" && i.Message.StartsWith("Transfer interrupted by the client"));
            _client.Send(Numbered(ACK, 3));
            // After the interruption, an ACK may be ignored or answered with an ERROR; both are
            // accepted.
            byte[] after = _client.Receive(1500);
            Assert.True(after == null || Op(after) == ERROR);
        }

        [Fact]
        public void Put_StoresTheFileInTheRootFolder()
        {
            var content = new byte[700];
            new Random(7).NextBytes(content);
            _client.Put("put.bin", content); // ACK 0, DATA 1 (512) / ACK 1, DATA 2 (188) / ACK 2
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.OpCode == "PUT" && i.Message.StartsWith("Completed receiving") && i.Message.Contains("put.bin"));
            Assert.Equal(content, File.ReadAllBytes(_svc.PathOf("put.bin"))); // the file is closed after the last ACK
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Put_OverAnExistingFile_DeletesItOrRenamesItWithADateSuffix(bool rename)
        {
            // Rename chooses between deleting the old file and keeping it under a new name.
            _svc.Apply(new Cfg { Rename = rename });
            // bool.ToString gives separate folders, overFalse and overTrue, so a renamed file from
            // one case never counts in the other.
            string dir = _svc.PathOf("over" + rename);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "cfg.txt"), "old");
            _client.Put("over" + rename + "/cfg.txt", new byte[] { (byte)'n', (byte)'e', (byte)'w' });
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.Message.StartsWith("Completed receiving"));
            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "cfg.txt")));
            // Everything in the folder except the new file.
            string[] others = Directory.GetFiles(dir).Where(f => !f.EndsWith("/cfg.txt")).ToArray();
            if (!rename)
            {
                Assert.Empty(others);
                return;
            }
            Assert.Single(others); // beside the file, not outside the root
            // The old name plus underscore-separated groups of two-digit pairs, keeping the .txt
            // extension.
            Assert.Matches(new Regex(@"/cfg_\d\d-\d\d-\d\d_\d\d-\d\d-\d\d\.txt$"), others[0]);
            Assert.Equal("old", File.ReadAllText(others[0]));
        }

        [Fact]
        public void NoAck_RetransmitsAfterTheTimeout_ThenGivesUpWithAnErrorAfterRetries()
        {
            // With a 1-second timeout and 2 retries, DATA 1 should come twice more, then an ERROR,
            // then nothing.
            _svc.Apply(new Cfg { Timeout = 1, Retries = 2 });
            _svc.CreateFile("slow.bin", 100);
            Assert.Equal(DATA, Op(_client.Request(Packet(RRQ, "slow.bin", "octet"))));
            DateTime sent = DateTime.Now;
            for (int retry = 0; retry < 2; retry++)
            {
                byte[] again = _client.Receive(5000);
                Assert.True(again != null && Op(again) == DATA && Number(again) == 1, "DATA 1 sent again");
                // Each resend must come more than 0.9 s after the previous packet, which allows
                // for timer slack on a 1-second timeout.
                Assert.True(DateTime.Now - sent > TimeSpan.FromSeconds(0.9));
                sent = DateTime.Now;
            }
            AssertError(_client.Receive(5000), 0, "Connection timeout");
            // Nothing more is sent once the server gives up.
            Assert.Null(_client.Receive(2500));
            ServiceHost.WaitForLogItem(i => i.EndPoint == _client.Me && i.Level == LogLevel.Warn && i.Message.Contains("did not respond"));
        }

        [Theory] // client names: either slash, leading slashes dropped; all land under the root folder
        [InlineData("sub/x.bin")]
        [InlineData("sub\\x.bin")]
        [InlineData("//sub/x.bin")]
        public void FileNames_MapUnderTheRootFolder(string name)
        {
            // Every case reads the same file, so all three names must resolve to sub/x.bin under
            // the root.
            byte[] content = _svc.CreateFile("sub/x.bin", 700);
            Assert.Equal(content, _client.Get(name));
        }
    }
}
