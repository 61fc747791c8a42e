/*
 * Opens the main window over a settings file written by each test and checks its status bar, log,
 * keys, menus and service state. Shortcuts are sent by invoking the private key-down handler by
 * reflection rather than through real key events. Log items are added through private methods the
 * same way. Dispose closes the window if the test did not, then the base class restores the
 * settings file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LogInfo = TFTPServer.LogInfo;
using LogLevel = TFTPServer.LogLevel;
using TFTPServer.GUI;
using Xunit;

namespace Gui.Tests
{
    /// <summary>The main window.</summary>
    public class MainWindowTests : GuiTest
    {
        TFTPServerForm _form;

        void Open()
        {
            _form = new TFTPServerForm();
            _form.Show();
        }

        T C<T>(string name)
        {
            return Get<T>(_form, name);
        }

        void Key(Keys keys)
        {
            Call(_form, "TFTPServer_KeyDown", _form, new KeyEventArgs(keys));
        }

        public override void Dispose()
        {
            if (_form != null && !_form.IsDisposed)
                _form.Close();
            base.Dispose();
        }

        [Fact]
        public void ShowsRootFolderBindingSummaryAndStoppedServiceAndExitsOnCtrlX()
        {
            // A /32 subnet of a local address with ":First", so the status bar must read "First
            // of: " plus that address.
            SaveSettings(s => { s.RootDir = Root; s.UsedNIC = LocalIPv4 + "/32:First"; });
            Open();

            Assert.Equal(Root, C<ToolStripStatusLabel>("statusBarRootDir").Text);
            Assert.Equal("First of: " + LocalIPv4, C<ToolStripStatusLabel>("statusBarIP").Text);
            Assert.Equal(Constants.TFTP_STATUS_OFF, C<ToolStripStatusLabel>("statusBarService").Text);
            Assert.True(C<ToolStripMenuItem>("startTFTPServerToolStripMenuItem").Enabled);
            Assert.False(C<ToolStripMenuItem>("stopTFTPServerToolStripMenuItem").Enabled);
            Assert.Equal(_form.ClientSize.Height, C<StatusStrip>("statusBar").Bottom); // laid out: the log fills, the status bar is at the bottom

            Key(Keys.Control | Keys.X);
            Assert.True(_form.IsDisposed);
        }

        [Fact]
        public void LogShowsNewestFirstAndCountsTheMessagesItDrops()
        {
            Open();
            // 1030 messages in order 1 to 1030, all passed in one call.
            LogInfo[] items = Enumerable.Range(1, 1030)
                .Select(i => new LogInfo(LogLevel.Info, "127.0.0.1:1069", "octet", "RRQ", "message " + i)).ToArray();
            Call(_form, "AddLogItems", new object[] { items });

            ListBox log = C<ListBox>("lstLogMsg");
            // Expected trace: newest first with 1025 messages kept, so messages 1030 down to 6
            // fill indexes 0 to 1024. One extra line at 1025 counts the 5 dropped (1 to 5), giving
            // 1026 items.
            Assert.Equal(1026, log.Items.Count);
            Assert.EndsWith("message 1030", log.Items[0].ToString());
            Assert.EndsWith("message 6", log.Items[1024].ToString());
            Assert.Equal("... 5 older messages are not shown", log.Items[1025].ToString());
        }

        [Fact]
        public void ClearLogEmptiesTheLogOnlyWhenAnsweredYes()
        {
            Open();
            Call(_form, "AddLogItem", "a transfer");
            ToolStripMenuItem clear = C<ToolStripMenuItem>("clearTextToolStripMenuItem");

            // Clearing asks first: answering No must keep the one item, answering Yes must empty
            // the list.
            Answering(() => clear.PerformClick(), box => box.DialogResult = DialogResult.No);
            Assert.Single(C<ListBox>("lstLogMsg").Items);

            Answering(() => clear.PerformClick(), box => box.DialogResult = DialogResult.Yes);
            Assert.Empty(C<ListBox>("lstLogMsg").Items);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CtrlCHidesToTheTrayIconElseMinimizes(bool trayIcon)
        {
            SaveSettings(s => s.ShowInTaskTray = trayIcon);
            Open();

            // The tray icon setting decides the outcome: with it, the window hides and the icon
            // shows; without it, the icon stays hidden.
            Key(Keys.Control | Keys.C);

            Assert.Equal(trayIcon, C<NotifyIcon>("trayIconTFTPServer").Visible);
            // hidden, or minimized (which Xvfb, having no window manager, does not carry out: the window stays shown)
            Assert.Equal(!trayIcon, _form.Visible);
        }

        [Fact]
        public void CtrlKeysStayWithTheFormAndDoNotReachTheLog()
        {
            Open();
            KeyEventArgs e = new KeyEventArgs(Keys.Control | Keys.Q);
            Call(_form, "TFTPServer_KeyDown", _form, e);
            Assert.True(e.SuppressKeyPress); // else Mono's log list (SelectionMode.None) throws on its key search and the GUI ends
        }

        [Fact]
        public void StatusFollowsTheServiceAfterAPollThatFailed()
        {
            // the service counts as running (a live "mono-service" in its lock file) but does not answer yet: that poll fails
            string lockFile = Path.Combine(Path.GetTempPath(), "ValteMex_TFTP_Server.lock");
            // exec -a gives the sleeping process the name mono-service for 30 seconds, and its id
            // goes into the lock file, so the window counts the service as running.
            using (Process host = Process.Start("bash", "-c \"exec -a mono-service sleep 30\""))
            {
                File.WriteAllText(lockFile, host.Id.ToString());
                Open();
                ToolStripStatusLabel status = C<ToolStripStatusLabel>("statusBarService");
                // The status must turn on despite the failed poll, then off once the process is
                // killed and the lock file removed; Pump keeps window messages flowing so the
                // polling can update the label.
                Pump(() => status.Text == Constants.TFTP_STATUS_ON);
                host.Kill();
                File.Delete(lockFile);
                Pump(() => status.Text == Constants.TFTP_STATUS_OFF);
            }
        }

        static void Pump(Func<bool> condition)
        {
            // Waits at most ten seconds while processing window messages; the final assert
            // rechecks the condition so a timeout fails the test.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Application.DoEvents();
            Assert.True(condition());
        }
    }
}
