/*
 * Tests StatStorage and Settings against the real per-user and machine-wide log files and a real
 * key under HKCU. Each test instance snapshots the settings key and both logs when it is created;
 * the file snapshots also delete the logs, so every test starts with none. Dispose resets the
 * static micro-tool flags and puts the files and key back. Lines reads a log back as tab-separated
 * fields, one row per CRLF-ended line, and the assertions read field 0 as a timestamp, 1 as the
 * app name, 2 as the event and 3 as the extra value.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using Xunit;

namespace Libraries.Tests
{
    public class StatStorageTests : IDisposable
    {
        /// <summary>
        /// Write appends to this per-user log and WriteFromService to the machine-wide ServiceLog
        /// below, as the first test shows.
        /// </summary>
        static readonly string UserLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValteMex", "SWUsageStats.log");
        static readonly string ServiceLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "SWUsageStats.log");
        const string SettingsKey = @"SOFTWARE\ValteMex\AppImprovementProgram\Settings";

        /// <summary>
        /// Field initializers run in declaration order when xUnit creates an instance for a test,
        /// so the key is snapshotted before the two logs are snapshotted and deleted.
        /// </summary>
        readonly RegistryRestore _registry = new RegistryRestore(Registry.CurrentUser, SettingsKey);
        readonly FileRestore _userLog = new FileRestore(UserLog);
        readonly FileRestore _serviceLog = new FileRestore(ServiceLog);

        public void Dispose()
        {
            // The micro-tool flags are static and outlive this instance, so a theory case that
            // sets them would otherwise affect later tests.
            StatStorage.IsMicroTool = false;
            StatStorage.MicroToolName = string.Empty;
            _serviceLog.Dispose();
            _userLog.Dispose();
            _registry.Dispose();
        }

        /// <summary>
        /// Returns an empty array for a missing file, so a Length of 0 means nothing was written.
        /// Empty entries are removed, so the final CRLF adds no empty row: "a\tb\r\n" gives
        /// [["a","b"]].
        /// </summary>
        static string[][] Lines(string path)
        {
            return File.Exists(path)
                ? File.ReadAllText(path).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('\t')).ToArray()
                : new string[0][];
        }

        [Fact]
        public void Write_WhenCollectionEnabled_AppendsLinesToTheUserAndServiceLogs()
        {
            Settings.CollectionEnabled = true;
            // The three user-log events land in order in field 2. The extra value 5 becomes "5" in
            // field 3, and the Start line gets a field 3 beginning with "-loc:".
            StatStorage.Write("TFTP Server", StatStorage.CommonAppEvents.Start);
            StatStorage.Write("TFTP Server", "Files", 5);
            new StatStorageWrapper().Write("TFTP Server", "Exit");
            StatStorage.WriteFromService("TFTP Server", "Start v11.5");

            string[][] user = Lines(UserLog);
            Assert.Equal(new[] { "Start", "Files", "Exit" }, user.Select(l => l[2]));
            Assert.All(user, l => Assert.Equal("TFTP Server", l[1]));
            Assert.Equal("5", user[1][3]);
            Assert.StartsWith("-loc:", user[0][3]);
            Assert.True(DateTime.TryParse(user[0][0], out _));

            string[][] service = Lines(ServiceLog);
            // Only the single WriteFromService call reaches the service log; none of the three
            // Write calls do.
            Assert.Single(service);
            Assert.Equal(new[] { "TFTP Server", "Start v11.5" }, service[0].Skip(1).Take(2));
        }

        /// <summary>
        /// Each case expects either one line in both logs or none, so Write and WriteFromService
        /// pass or fail the same checks.
        /// </summary>
        [Theory]
        [InlineData(false, false, "TFTP Server", false)]  // collection off
        [InlineData(true, true, "Other Tool", false)]     // micro tool: only its own events
        [InlineData(true, true, "tftp server", true)]     // name compared ignoring case
        public void Write_OnlyWhenEnabledAndForTheMicroTool(bool enabled, bool microTool, string appName, bool written)
        {
            Settings.CollectionEnabled = enabled;
            StatStorage.IsMicroTool = microTool;
            StatStorage.MicroToolName = "TFTP Server";
            StatStorage.Write(appName, StatStorage.CommonAppEvents.Start);
            StatStorage.WriteFromService(appName, "Start v11.5");
            Assert.Equal(written ? 1 : 0, Lines(UserLog).Length);
            Assert.Equal(written ? 1 : 0, Lines(ServiceLog).Length);
        }

        [Fact]
        public void WriteFromService_CutsAnOversizedLogAtALineStart()
        {
            Settings.CollectionEnabled = true;
            // MaxFileSize is stored as the string "20". The five seeded lines are 11 bytes each
            // (55 in all), and afterwards only the last two remain before the new entry.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue("MaxFileSize", "20");
            File.WriteAllText(ServiceLog, "line-0001\r\nline-0002\r\nline-0003\r\nline-0004\r\nline-0005\r\n");
            StatStorage.WriteFromService("TFTP Server", "End v11.5");
            // The seeded lines have no tabs, so l[0] holds the whole line, while the new entry has
            // fields and its event is in l[2].
            Assert.Equal(new[] { "line-0004", "line-0005", "End v11.5" }, Lines(ServiceLog).Select(l => l.Length > 2 ? l[2] : l[0]));
        }

        [Fact]
        public void LastSendResult_ReadsBackWhatWasStored()
        {
            // The false argument lets DeleteValue pass silently when the value is absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.DeleteValue("LastSendResult", false);
            Assert.Equal(SendResultEnum.NotSet, Settings.LastSendResult); // nothing sent yet
            Settings.LastSendResult = SendResultEnum.Failure;
            Assert.Equal(SendResultEnum.Failure, Settings.LastSendResult);
        }

        [Fact]
        public void ClearLogBytes_RemovesTheFirstBytes_AndTheFileWhenAllAreCleared()
        {
            // With no log file, ClearLogBytes neither throws nor creates one.
            StatStorage.ClearLogBytes(3);   // no file: nothing to do
            Assert.False(File.Exists(UserLog));
            File.WriteAllText(UserLog, "a1\r\nbb2\r\n");
            // The first 4 bytes are exactly "a1\r\n". The 5 bytes cleared next are all that is
            // left, which deletes the file.
            StatStorage.ClearLogBytes(4);
            Assert.Equal("bb2\r\n", File.ReadAllText(UserLog));
            StatStorage.ClearLogBytes(5);
            Assert.False(File.Exists(UserLog));
        }

        [Fact]
        public void CopyLogFile_CopiesTheUserLogWithTheServiceLogMovedIntoIt()
        {
            File.WriteAllText(ServiceLog, "s1\r\n");
            // With only a service log present, CopyLogFile returns an empty string instead of a
            // path.
            Assert.Equal(string.Empty, StatStorage.CopyLogFile());   // no user log yet
            File.WriteAllText(UserLog, "u1\r\n");
            // The copy and the user log both end up as the user lines followed by the service
            // lines, and the service log is deleted.
            string copy = StatStorage.CopyLogFile();
            try
            {
                Assert.Equal("u1\r\ns1\r\n", File.ReadAllText(copy));
                Assert.Equal("u1\r\ns1\r\n", File.ReadAllText(UserLog));
                Assert.False(File.Exists(ServiceLog));
            }
            finally
            {
                // The copy lies outside the restored paths, so the test removes it itself.
                File.Delete(copy);
            }
        }
    }
}
