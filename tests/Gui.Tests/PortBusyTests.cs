/*
 * Binds UDP port 69 on loopback from the test process itself, so the expected holder is this
 * process. One test checks that the port lookup names that process, and gives null once the socket
 * is released. The other checks that starting the service from the main window (Ctrl+T) or from
 * the configuration dialog shows one busy warning naming the holder and leaves both disconnected.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DataStorage;
using TFTPServer.GUI;
using TFTPServer.GUI.Utility;
using ValteMex.Logging;
using Xunit;

namespace Gui.Tests
{
    /// <summary>The port-busy check before the service is started.</summary>
    public class PortBusyTests : GuiTest
    {
        static readonly string Me = Process.GetCurrentProcess().ProcessName;

        static UdpClient HoldPort69()
        {
            // Disposing the returned client frees the port, which the null check after the using
            // block relies on.
            return new UdpClient(new IPEndPoint(IPAddress.Loopback, 69));
        }

        [Fact]
        public void NamesTheProcessHoldingUdpPort69AndNullWhenItIsFree()
        {
            using (HoldPort69())
                Assert.Equal(Me, NetWorkUtility.GetTFTPProcessName());
            Assert.Null(NetWorkUtility.GetTFTPProcessName());
        }

        [Fact]
        public void StartingWhilePort69IsBusyWarnsWithItsHolderAndStartsNothing()
        {
            TFTPServerForm main = new TFTPServerForm();
            main.Show();
            ConfigForm config = new ConfigForm(new TFTPSettings(), false, new NotifyIcon(), main);
            config.SetLogger(new Log());
            config.Show();
            try
            {
                using (HoldPort69())
                {
                    List<Form> fromMain = Answering(() => Call(main, "TFTPServer_KeyDown", main, new KeyEventArgs(Keys.Control | Keys.T)));
                    List<Form> fromConfig = Answering(() => Get<Button>(config, "btnStart").PerformClick());

                    foreach (List<Form> boxes in new[] { fromMain, fromConfig })
                    {
                        Assert.Equal(Constants.TFTP_IS_BUSY_TITLE, boxes[0].Text);
                        // The body format string takes the holder's process name as its argument.
                        Assert.Equal(string.Format(Constants.TFTP_IS_BUSY_BODY, Me), MessageOf(boxes[0]));
                        Assert.Single(boxes); // no "cannot start" after the warning
                    }
                }
                Assert.False(main.IsConnected);
                Assert.False(config.IsConnected);
            }
            finally
            {
                // Closed in finally so a failed assert leaves no window open for later tests.
                config.Close();
                main.Close();
            }
        }
    }
}
