/*
 * Tests the browser and help helpers against a real registry default-browser command that points
 * at shell scripts in a temporary folder. Two scripts, one named like Firefox, record their
 * arguments. Each test registers a command, calls the library and reads the record. The two
 * RegistryRestore objects wrap the browser and toolset help keys and are disposed before the
 * folder is deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ValteMex.BrowserLib;
using Xunit;

namespace Libraries.Tests
{
    public class BrowserTests : IDisposable
    {
        // GetDefaultBrowser lowercases the registered command and cuts it after ".exe"
        const string Dir = "/tmp/vmx-libtests-browser";
        const string HelpKey = @"Software\Valtemex.Net\Toolset";
        static readonly string Record = Path.Combine(Dir, "args.txt");

        readonly RegistryRestore _browserKey = new RegistryRestore(Registry.ClassesRoot, @"HTTP\shell\open\command");
        readonly RegistryRestore _helpKey = new RegistryRestore(Registry.CurrentUser, HelpKey);

        public BrowserTests()
        {
            Directory.CreateDirectory(Dir);
            foreach (string name in new[] { "recbrowser.exe", "firefox.exe" })
            {
                // Each script writes only its arguments, one per line, through a temporary file
                // and a rename, so a reader never sees a partial record.
                File.WriteAllText(Path.Combine(Dir, name), "#!/bin/sh\nprintf '%s\\n' \"$@\" > " + Record + ".tmp && mv " + Record + ".tmp " + Record + "\n");
                Process.Start("chmod", "+x " + Path.Combine(Dir, name)).WaitForExit();
            }
        }

        public void Dispose()
        {
            _helpKey.Dispose();
            _browserKey.Dispose();
            Directory.Delete(Dir, true);
        }

        static void RegisterBrowser(string command)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"HTTP\shell\open\command"))
                key.SetValue(null, command);
        }

        static string[] RecordedArguments()
        {
            // Waits up to about ten seconds; the record is not deleted, but each test instance
            // starts from the folder its constructor created.
            for (int i = 0; i < 100 && !File.Exists(Record); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(Record);
        }

        [Fact]
        public void Browse_StartsTheRegisteredDefaultBrowserWithTheUrl()
        {
            // Quoted, mixed-case and with extra options; both lookups must return the program path
            // lowercased, unquoted and cut after ".exe".
            RegisterBrowser("\"" + Dir + "/RecBrowser.EXE\" -osint -url \"%1\"");
            Assert.Equal(Dir + "/recbrowser.exe", Browser.Current.GetDefaultBrowser());
            Assert.Equal(Dir + "/recbrowser.exe", Help.GetDefaultWebBrowser());

            // The URL, query included, must reach the browser as one argument.
            Browser.Current.Browse("http://127.0.0.1/page?a=1");
            Assert.Equal(new[] { "http://127.0.0.1/page?a=1" }, RecordedArguments());
        }

        [Fact]
        public void Browse_OpensFirefoxInANewWindow()
        {
            RegisterBrowser(Dir + "/firefox.exe -url %1");
            Browser.Current.Browse("http://127.0.0.1/");
            // For a Firefox command the URL must follow "-new-window", and the registered "-url"
            // option is not passed on.
            Assert.Equal(new[] { "-new-window", "http://127.0.0.1/" }, RecordedArguments());
        }

        [Theory]
        [InlineData(null, "http://127.0.0.1/p")]
        [InlineData(new[] { "a=1" }, "http://127.0.0.1/p?a=1")]
        [InlineData(new[] { "a=1", "b=2", "c=3" }, "http://127.0.0.1/p?a=1&b=2&c=3")]
        public void BrowseWithParams_AppendsTheQuery(string[] parameters, string expected)
        {
            RegisterBrowser(Dir + "/recbrowser.exe");
            // Null parameters leave the URL as it is; otherwise the first is joined with "?" and
            // the rest with "&".
            Browser.Current.BrowseWithParams("http://127.0.0.1/p", parameters);
            Assert.Equal(new[] { expected }, RecordedArguments());
        }

        [Theory]
        [InlineData("/opt/toolset/help")]  // help folder registered for the toolset
        [InlineData(null)]                 // else the Help folder beside the program
        public void DisplayTopic_OpensTheHelpPageOfTheTopic(string helpDirectory)
        {
            RegisterBrowser(Dir + "/recbrowser.exe");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(HelpKey))
            {
                if (helpDirectory != null)
                    key.SetValue("HelpDirectory", helpDirectory);
                else
                    key.DeleteValue("HelpDirectory", false);
            }
            Help.DisplayTopic("ToolsetPHIntroducingTools");
            string url = RecordedArguments()[0];
            // Without a registered help folder, the page must lie under the application base
            // directory.
            Assert.StartsWith("file://" + (helpDirectory ?? AppDomain.CurrentDomain.SetupInformation.ApplicationBase), url);
            Assert.EndsWith("default.htm?context=ToolsetDoc&topic=ToolsetPHIntroducingTools", url);
        }

        [Fact]
        public void WithoutARegisteredBrowser_NoBrowserIsNamed_AndDisplayTopicDoesNotThrow()
        {
            // Removes the whole command key (false: no error if absent); no browser name is then
            // found, and DisplayTopic must still return without an exception.
            Registry.ClassesRoot.DeleteSubKeyTree(@"HTTP\shell\open\command", false);
            Assert.Equal(string.Empty, Help.GetDefaultWebBrowser());
            Help.DisplayTopic("ToolsetPHIntroducingTools");
        }
    }
}
