/*
 * Builds, sends and parses raw TFTP packets over a UDP socket bound to a free loopback port. A
 * request goes to port 69 with Peer cleared, and each reply received sets Peer, so later Send
 * calls reach the server's transfer port. The static helpers compose packets behind a two-byte
 * big-endian opcode and read the opcode, number, payload, error text and OACK options back out.
 * Get and Put chain these into whole option-less transfers and fail the test through xUnit
 * asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Service.Tests
{
    /// <summary>A raw TFTP client on 127.0.0.1 that sends exact packets (RFC 1350/2347).</summary>
    public sealed class Tftp : IDisposable
    {
        public static readonly IPEndPoint MainPort = new IPEndPoint(IPAddress.Loopback, 69);
        public const int RRQ = 1, WRQ = 2, DATA = 3, ACK = 4, ERROR = 5, OACK = 6;

        /// <summary>
        /// Port 0 lets the system pick a free port; Me reports it.
        /// </summary>
        public readonly UdpClient Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        public IPEndPoint Peer; // the server's transfer port, learned from its last reply
        public string Me { get { return Udp.Client.LocalEndPoint.ToString(); } } // as the transfer log names this client

        public static byte[] Packet(int op, params string[] strings)
        {
            // Opcode as two big-endian bytes, then each string in ASCII followed by a zero byte;
            // Packet(RRQ, "a", "octet") gives 0 1 'a' 0 'o' 'c' 't' 'e' 't' 0.
            var bytes = new List<byte> { (byte)(op >> 8), (byte)op };
            foreach (string s in strings) { bytes.AddRange(Encoding.ASCII.GetBytes(s)); bytes.Add(0); }
            return bytes.ToArray();
        }

        public static byte[] Numbered(int op, int number, byte[] data = null)
        {
            // Number keeps its low 16 bits, big-endian; Numbered(ACK, 258) gives 0 4 1 2, and the
            // data follows unchanged.
            return new byte[] { (byte)(op >> 8), (byte)op, (byte)(number >> 8), (byte)number }.Concat(data ?? new byte[0]).ToArray();
        }

        public void Send(byte[] packet) { Udp.Send(packet, packet.Length, Peer ?? MainPort); }

        /// <summary>Sends a request to port 69 and returns the first reply.</summary>
        public byte[] Request(byte[] packet, int ms = 4000) { Peer = null; Send(packet); return Receive(ms); }

        /// <summary>The next packet, or null when none comes within ms.</summary>
        public byte[] Receive(int ms = 4000)
        {
            // When the timeout passes, Receive throws a SocketException, which becomes null.
            Udp.Client.ReceiveTimeout = ms;
            try
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] packet = Udp.Receive(ref from);
                // Every packet received moves Peer to its sender, so Send answers whoever spoke
                // last.
                Peer = from;
                return packet;
            }
            catch (SocketException) { return null; }
        }

        public static int Op(byte[] p) { return p[0] << 8 | p[1]; }
        public static int Number(byte[] p) { return p[2] << 8 | p[3]; }   // block number or error code
        public static byte[] Payload(byte[] p) { return p.Skip(4).ToArray(); }
        /// <summary>
        /// Skips the four header bytes and the final zero byte.
        /// </summary>
        public static string ErrorText(byte[] p) { return Encoding.UTF8.GetString(p, 4, p.Length - 5); }

        public static Dictionary<string, string> Options(byte[] oack)
        {
            // Skips the two-byte opcode and the final zero, then reads alternating names and
            // values. A repeated name keeps its last value, and an odd leftover is dropped.
            string[] parts = Encoding.ASCII.GetString(oack, 2, oack.Length - 3).Split('\0');
            var result = new Dictionary<string, string>();
            for (int i = 0; i + 1 < parts.Length; i += 2) result[parts[i]] = parts[i + 1];
            return result;
        }

        public static void AssertError(byte[] p, int code, string text = null)
        {
            Assert.NotNull(p);
            Assert.Equal(ERROR, Op(p));
            Assert.Equal(code, Number(p));
            if (text != null) Assert.Contains(text, ErrorText(p));
        }

        /// <summary>A whole GET without options; blocks are checked and acknowledged in order.</summary>
        public byte[] Get(string name)
        {
            var content = new List<byte>();
            byte[] p = Request(Packet(RRQ, name, "octet"));
            for (int block = 1; ; block++)
            {
                // Fails with the server's error text when an ERROR arrives instead of DATA.
                if (p == null || Op(p) != DATA) Assert.Fail(p == null ? "no answer" : ErrorText(p));
                Assert.Equal(block, Number(p));
                content.AddRange(Payload(p));
                Send(Numbered(ACK, block));
                // A payload shorter than 512 bytes is the last block, so a file of an exact
                // multiple of 512 ends with an empty block.
                if (p.Length - 4 < 512) return content.ToArray();
                p = Receive();
            }
        }

        /// <summary>A whole PUT without options.</summary>
        public void Put(string name, byte[] content)
        {
            byte[] p = Request(Packet(WRQ, name, "octet"));
            for (int block = 1; ; block++)
            {
                if (p == null || Op(p) != ACK) Assert.Fail(p == null ? "no answer" : ErrorText(p));
                // Expects ACK n-1 before sending DATA n, starting with ACK 0 for the request.
                Assert.Equal(block - 1, Number(p));
                // Ends once the data sent so far goes past the length. For 1024 bytes, DATA 1 and
                // 2 carry 512 each; 1024 is not past 1024, so an empty DATA 3 follows, and ACK 3
                // ends the loop because 1536 > 1024.
                if ((block - 1) * 512 > content.Length) return;
                Send(Numbered(DATA, block, content.Skip((block - 1) * 512).Take(512).ToArray()));
                p = Receive();
            }
        }

        public void Dispose() { Udp.Close(); }
    }
}
