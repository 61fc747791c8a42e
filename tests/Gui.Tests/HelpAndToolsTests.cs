/*
 * Checks that the main window's Help menu, F1 key and Tools menu start the expected program with
 * the expected argument. A shell script is registered as the default http browser and records what
 * it is started with. The constructor writes the script and points the registry command at it.
 * Dispose restores the old command, or deletes the value if there was none, and removes the
 * folder.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TFTPServer.GUI;
using ValteMex.Toolset.Forms;
using Xunit;

namespace Gui.Tests
{
    /// <summary>Help page, Tools menu and About box; a recording script stands for the default browser.</summary>
    public class HelpAndToolsTests : GuiTest
    {
        /// <summary>
        /// The key under the classes root whose default value is the command used to open http
        /// links.
        /// </summary>
        const string BrowserKey = @"HTTP\shell\open\command";
        // GetDefaultBrowser lowercases the registered command: a lowercase path
        const string Dir = "/tmp/vmx-guitests-browser";
        static readonly string Record = Path.Combine(Dir, "args.txt");
        static readonly string ProgramDir = Path.GetDirectoryName(typeof(TFTPServerForm).Assembly.Location);
        readonly string _oldBrowser;
        readonly TFTPServerForm _form = new TFTPServerForm();

        public HelpAndToolsTests()
        {
            Directory.CreateDirectory(Dir);
            WriteRecorder(Path.Combine(Dir, "recbrowser.exe"));
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(BrowserKey))
            {
                // Null when no default value is set, which tells Dispose to delete the value
                // rather than restore it.
                _oldBrowser = key.GetValue(null) as string;
                key.SetValue(null, Path.Combine(Dir, "recbrowser.exe"));
            }
            _form.Show();
        }

        public override void Dispose()
        {
            _form.Close();
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(BrowserKey))
            {
                if (_oldBrowser == null)
                    key.DeleteValue("", false);
                else
                    key.SetValue(null, _oldBrowser);
            }
            Directory.Delete(Dir, true);
            base.Dispose();
        }

        static void WriteRecorder(string path)
        {
            // The script writes its own path, then each argument, one per line, to a temporary
            // file and renames it, so the record appears whole or not at all; this needs a Unix
            // shell and chmod.
            File.WriteAllText(path, "#!/bin/sh\nprintf '%s\\n' \"$0\" \"$@\" > " + Record + ".tmp && mv " + Record + ".tmp " + Record + "\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
        }

        /// <summary>What the last started program got: its path, then its arguments.</summary>
        static string[] Started()
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then deletes the record so the
            // next call sees only the next launch.
            for (int i = 0; i < 100 && !File.Exists(Record); i++)
                Thread.Sleep(100);
            string[] lines = File.ReadAllLines(Record);
            File.Delete(Record);
            return lines;
        }

        [Fact]
        public void HelpMenuAndF1OpenTheLocalHelpPageBesideTheProgram()
        {
            string page = Path.Combine(ProgramDir, "help", "TFTPServer-en.htm");
            Assert.True(File.Exists(page), page);

            Get<ToolStripMenuItem>(_form, "helpOnTFTPServerToolStripMenuItem").PerformClick();
            Assert.Equal("file://" + page, Started()[1]);

            Call(_form, "TFTPServer_KeyDown", _form, new KeyEventArgs(Keys.F1));
            Assert.Equal("file://" + page, Started()[1]);
        }

        [Fact]
        public void ToolsMenuStartsAnInstalledToolElseOpensItsProductPage()
        {
            ToolStripMenuItem pingSweep = Get<ToolStripMenuItem>(_form, "pingSweepToolStripMenuItem");
            pingSweep.PerformClick();
            // With no PingSweep.exe beside the program, the menu item is expected to open the
            // tool's product page in the browser.
            Assert.Equal("http://www.vendor.example/products/toolsets/PingSweep.aspx", Started()[1]);

            string tool = Path.Combine(ProgramDir, "PingSweep.exe");
            WriteRecorder(tool);
            try
            {
                pingSweep.PerformClick();
                // Once a file of that name exists beside the program, it is started itself with no
                // arguments, so the record holds only its path.
                Assert.Equal(new[] { tool }, Started());
            }
            finally
            {
                // Deleted in finally so a failed assert leaves no fake tool in the program folder
                // for later tests.
                File.Delete(tool);
            }
        }

        [Fact]
        public void AboutShowsTheToolNameAndVersion()
        {
            Form about = Assert.Single(Answering(() => Get<ToolStripMenuItem>(_form, "aboutTFTPServerToolStripMenuItem").PerformClick()));

            AboutBox box = Assert.IsType<AboutBox>(about);
            Assert.Equal("ValteMex Free TFTP Server", box.ToolName);
            Assert.Equal("Version " + typeof(TFTPServerForm).Assembly.GetName().Version, box.Version);
        }
    }
}
