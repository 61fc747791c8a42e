using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace TFTPServer.GUI.Utility
{
    public static class NetWorkUtility
    {
        /// <summary>
        /// The well-known TFTP UDP port.
        /// </summary>
        private const int TFTP_PORT = 69;

        /// <summary>
        /// This libc call is reached only after /proc/net/udp has been found.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>
        /// The name of the process that holds UDP port 69, null when the port is free.
        /// </summary>
        public static string GetTFTPProcessName()
        {
            if (File.Exists("/proc/net/udp"))
            {
                // Null means no socket matched or no readable descriptor pointed at one, so the
                // listener list still gets a say.
                string name = GetPortHolderFromProc();
                if (name != null)
                    return name;
            }
            // No /proc, or the holder is hidden from this user: name the busy endpoint.
            foreach (IPEndPoint listener in IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners())
            {
                if (listener.Port == TFTP_PORT)
                    return listener.ToString();
            }
            return null;
        }

        // The sockets bound to the port (inodes of /proc/net/udp and udp6), then the process with such a file descriptor.
        private static string GetPortHolderFromProc()
        {
            List<string> sockets = new List<string>();
            foreach (string table in new string[] { "/proc/net/udp", "/proc/net/udp6" })
            {
                if (!File.Exists(table))
                    continue;
                foreach (string line in File.ReadAllLines(table))
                {
                    string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Field 1 is the local address as hex ip:port and field 9 is the socket inode.
                    // Port 69 shows as ':0045', so the header line never matches.
                    if (fields.Length > 9 && fields[1].EndsWith(":" + TFTP_PORT.ToString("X4")))
                        sockets.Add("socket:[" + fields[9] + "]");
                }
            }
            if (sockets.Count == 0)
                return null;

            // readlink writes no terminator, so only the returned length is decoded. A longer
            // target is cut short and cannot match.
            byte[] buffer = new byte[256];
            foreach (string processDir in Directory.GetDirectories("/proc"))
            {
                int pid;
                // Only numeric entries under /proc are process directories.
                if (!int.TryParse(Path.GetFileName(processDir), out pid))
                    continue;
                try
                {
                    foreach (string fd in Directory.GetFileSystemEntries(Path.Combine(processDir, "fd")))
                    {
                        // readlink returns -1 on failure, and the length test skips that.
                        int length = readlink(fd, buffer, buffer.Length);
                        if (length > 0 && sockets.Contains(Encoding.ASCII.GetString(buffer, 0, length)))
                            return Process.GetProcessById(pid).ProcessName;
                    }
                }
                catch (Exception)
                {
                    // the process has ended, or its descriptors are not ours to read
                }
            }
            return null;
        }
    }
}
