/*
 * Round-trips the settings object through its XML file in the common application data folder; each
 * test touching that file runs inside a FileRestore using block. A newly constructed settings
 * object loads the file, so writing with one instance and reading with another checks persistence.
 * Missing or broken files and values must fall back to defaults. IP ranges are kept as two
 * parallel lists of starts and ends. The root folder check and the port file are covered too.
 */
using System;
using System.IO;
using DataStorage;
using Xunit;

namespace Libraries.Tests
{
    public class SettingsTests
    {
        static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex");
        static readonly string SettingsFile = Path.Combine(Folder, "TFTPSettings.xml");

        [Fact]
        public void SaveSettings_ThenNewSettings_ReloadsValuesAndIPRangesFromTheFile()
        {
            using (new FileRestore(SettingsFile))
            {
                // Each of the 13 compared fields gets a value unlike its default, so one that
                // failed to save or load would show in the comparison.
                TFTPSettings s = new TFTPSettings();
                s.RootDir = "/srv/tftp";
                s.UsedNIC = "10.0.0.0/8,fe80::/64:First";
                s.SelectedLanguage = "de";
                s.ReceiveOnly = true;
                s.TransmitOnly = true;
                s.AllowAll = false;
                s.AutoSystemStartup = true;
                s.ShowInTaskTray = true;
                s.RenameExistingFiles = true;
                s.ForceAsciiErrorMessages = true;
                s.Timeout = 7;
                s.Retries = 2;
                s.AllowDirectoryJunctions = true;
                s.AddIPRange("10.0.0.1", "10.0.0.9");
                s.AddIPRange("fe80::1", "fe80::ff");
                s.SaveSettings();
                Assert.True(File.Exists(SettingsFile));

                TFTPSettings r = new TFTPSettings();
                // Comparing two object arrays checks all fields in one assertion; the boxed ints
                // and bools compare by value.
                Assert.Equal(
                    new object[] { "/srv/tftp", "10.0.0.0/8,fe80::/64:First", "de", true, true, false, true, true, true, true, 7, 2, true },
                    new object[] { r.RootDir, r.UsedNIC, r.SelectedLanguage, r.ReceiveOnly, r.TransmitOnly, r.AllowAll, r.AutoSystemStartup,
                        r.ShowInTaskTray, r.RenameExistingFiles, r.ForceAsciiErrorMessages, r.Timeout, r.Retries, r.AllowDirectoryJunctions });
                // Starts and ends sit in two lists at matching positions, in the order the ranges
                // were added.
                Assert.Equal(new object[] { "10.0.0.1", "fe80::1" }, r.SIPList.ToArray());
                Assert.Equal(new object[] { "10.0.0.9", "fe80::ff" }, r.EIPList.ToArray());

                // a deleted range is gone from the file too
                r.DeleteIPRange("10.0.0.1", "10.0.0.9");
                r.SaveSettings();
                TFTPSettings d = new TFTPSettings();
                Assert.Equal(new object[] { "fe80::1" }, d.SIPList.ToArray());
                Assert.Equal(new object[] { "fe80::ff" }, d.EIPList.ToArray());
            }
        }

        [Theory]
        [InlineData(null)]               // no settings file
        [InlineData("<root><broken")]    // unreadable settings file
        public void LoadSettings_WithoutUsableFile_GivesDefaults(string fileContent)
        {
            using (new FileRestore(SettingsFile))
            {
                if (fileContent != null)
                    File.WriteAllText(SettingsFile, fileContent);
                TFTPSettings s = new TFTPSettings();
                // Defaults: empty root, binding "Any", language "en", all clients allowed, timeout
                // 3, retries 6, the other flags off, no ranges.
                Assert.Equal(
                    new object[] { "", "Any", "en", false, false, true, false, false, false, false, 3, 6, false, 0 },
                    new object[] { s.RootDir, s.UsedNIC, s.SelectedLanguage, s.ReceiveOnly, s.TransmitOnly, s.AllowAll, s.AutoSystemStartup,
                        s.ShowInTaskTray, s.RenameExistingFiles, s.ForceAsciiErrorMessages, s.Timeout, s.Retries, s.AllowDirectoryJunctions, s.SIPList.Count });
            }
        }

        [Fact]
        public void LoadSettings_AMissingOrMalformedValueTakesItsDefault_TheRestLoadsAndSaves()
        {
            using (new FileRestore(SettingsFile))
            {
                // AllowAllIP holds "yes" rather than a boolean and must fall back to its default
                // true. ShowInTaskTray and Retries are absent and take false and 6. Root, timeout,
                // binding and the one range must still load.
                File.WriteAllText(SettingsFile, "<root><tftp-settings><config><RootDir value=\"/srv/tftp\"/><AllowAllIP value=\"yes\"/>"
                    + "<Timeout value=\"5\"/><UsedNIC value=\"10.0.0.0/8:All\"/></config><IPRanges><IPRange start=\"10.0.0.1\" end=\"10.0.0.9\"/></IPRanges></tftp-settings></root>");
                TFTPSettings s = new TFTPSettings();
                Assert.Equal(new object[] { "/srv/tftp", true, false, 5, 6, "10.0.0.0/8:All", 1 },
                    new object[] { s.RootDir, s.AllowAll, s.ShowInTaskTray, s.Timeout, s.Retries, s.UsedNIC, s.SIPList.Count });
                s.Retries = 2;
                // Saving after a partial load must write a file that loads again with the changed
                // retries.
                s.SaveSettings();
                Assert.Equal(2, new TFTPSettings().Retries);
            }
        }

        [Fact]
        public void IPRanges_AddCheckDelete()
        {
            using (new FileRestore(SettingsFile))
            {
                TFTPSettings s = new TFTPSettings();
                s.AddIPRange("10.0.0.1", "10.0.0.9");
                s.AddIPRange("10.0.1.1", "10.0.1.9");
                Assert.True(s.CheckIPRange("10.0.1.1", "10.0.1.9"));
                // A range matches only when start and end both match one stored pair, so a swapped
                // pair or ends from two ranges do not.
                Assert.False(s.CheckIPRange("10.0.1.9", "10.0.1.1"));  // start and end must both match
                Assert.False(s.CheckIPRange("10.0.0.1", "10.0.1.9"));

                // Start of the first range with the end of the second, which matches no stored
                // pair.
                s.DeleteIPRange("10.0.0.1", "10.0.1.9");                // unknown range: nothing removed
                Assert.Equal(2, s.SIPList.Count);
                s.DeleteIPRange("10.0.0.1", "10.0.0.9");
                Assert.False(s.CheckIPRange("10.0.0.1", "10.0.0.9"));
                Assert.Equal(new object[] { "10.0.1.1" }, s.SIPList.ToArray());
                Assert.Equal(new object[] { "10.0.1.9" }, s.EIPList.ToArray());
            }
        }

        [Theory]
        [InlineData("/srv/../tftp", true)]
        [InlineData("/srv/.../tftp", false)]
        [InlineData(@"\", false)]
        public void IsValidRootDir_RefusesTripleDotsAndBareBackslash(string rootDir, bool valid)
        {
            TFTPSettings s = new TFTPSettings();
            s.RootDir = rootDir;
            Assert.Equal(valid, s.IsValidRootDir());
        }

        [Fact]
        public void CommPort_IsReadFromTheValteMexFolder()
        {
            using (new FileRestore(Path.Combine(Folder, "TFTPCommPort.conf")))
            {
                // Surrounding whitespace and the newline must be ignored, and the port read also
                // forms the remote object URL.
                File.WriteAllText(Path.Combine(Folder, "TFTPCommPort.conf"), " 8123\n");
                Assert.Equal(8123, TFTPServer.Constants.CommPort);
                Assert.Equal("tcp://localhost:8123/TFTPServer.Instance", TFTPServer.Constants.RemoteObjectUrl);
            }
        }
    }
}
