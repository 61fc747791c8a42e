/*
 * Starts and stops the TFTP service for the tests and prepares what it reads. Cfg turns test
 * settings into the XML settings file. ServiceHost saves any existing settings file when
 * constructed and recreates an empty root folder. It writes the settings in Start or Apply, and in
 * Dispose it stops the process and then restores or deletes the settings file. Start and Stop both
 * block through Wait, polling until the remoting port and UDP 69 answer, or until the process is
 * gone and the port refuses connections. RunningService starts one console-mode instance that the
 * "service" collection shares across its tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TFTPServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)] // one service on UDP 69 at a time

namespace Service.Tests
{
    /// <summary>The settings file the service reads (RootDir is the host's root folder).</summary>
    public class Cfg
    {
        public string UsedNIC = "Any";
        /// <summary>
        /// Receive and Transmit are written as ReceiveOnly and TransmitOnly; Rename and Junctions
        /// start as false.
        /// </summary>
        public bool Receive = true, Transmit = true, AllowAll = true, Rename, Junctions;
        public int Timeout = 1, Retries = 2;
        /// <summary>
        /// Written as an IPRange element only when it holds exactly two entries; any other length
        /// gives an empty IPRanges element.
        /// </summary>
        public string[] Range = new string[0]; // start, end

        public string Xml(string root)
        {
            // Each setting becomes an empty element whose value attribute holds the value as
            // string.Format prints it, so bools come out as True or False; values are inserted as
            // they are, with no escaping.
            Func<string, object, string> v = (k, x) => string.Format("<{0} value=\"{1}\"/>", k, x);
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><tftp-settings><config>"
                + v("UsedNIC", UsedNIC) + v("RootDir", root) + v("SelectedLanguage", "en") + v("ReceiveOnly", Receive) + v("TransmitOnly", Transmit)
                + v("AllowAllIP", AllowAll) + v("AutoSystemStartUp", false) + v("TaskTray", false) + v("RenameExistingFiles", Rename)
                + v("ForceAsciiErrorMessages", false) + v("Timeout", Timeout) + v("Retries", Retries) + v("AllowDirectoryJunctions", Junctions)
                + "</config><IPRanges>" + (Range.Length == 2 ? string.Format("<IPRange start=\"{0}\" end=\"{1}\"/>", Range[0], Range[1]) : "")
                + "</IPRanges></tftp-settings></root>";
        }
    }

    /// <summary>
    /// Runs TFTPService.exe as a user would: console mode (`mono TFTPService.exe noservice`, needs the test's X display)
    /// or service mode (mono-service, stopped with SIGTERM); writes the settings file first and restores it at the end.
    /// </summary>
    public class ServiceHost : IDisposable
    {
        /// <summary>
        /// Sits under the common application-data folder. Write overwrites it for each Start or
        /// Apply, and Dispose puts back what was there before.
        /// </summary>
        public static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "TFTPSettings.xml");
        public static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TFTPService.exe"); // copied beside the tests, as services.table names it
        public static readonly string LogFile = Path.Combine(Path.GetDirectoryName(Exe), "TFTPService.log");
        /// <summary>
        /// mono-service writes the service's process id into this file, and Start reads it so Stop
        /// knows which process to signal.
        /// </summary>
        const string LockFile = "/tmp/vmx-svctests.lock";

        /// <summary>
        /// Wiped and recreated by the constructor and deleted by Dispose, so nothing in it survives
        /// a host.
        /// </summary>
        public readonly string Root = "/tmp/vmx-svctests-root";
        /// <summary>
        /// Null when no settings file existed at construction; Dispose then deletes the file
        /// instead of restoring it.
        /// </summary>
        readonly string _savedSettings;
        /// <summary>
        /// Console mode sets only _console and service mode sets only _servicePid; Stop ends
        /// whichever is set and clears it.
        /// </summary>
        Process _console;
        int _servicePid;

        public ServiceHost()
        {
            // Read before anything writes the settings file, so Dispose can restore the user's own
            // copy.
            _savedSettings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Directory.CreateDirectory(Root);
        }

        public string PathOf(string name) { return Path.Combine(Root, name); }

        public byte[] CreateFile(string name, int length)
        {
            var content = new byte[length];
            // Seeding with the length makes the content reproducible: two files of the same length
            // get the same bytes.
            new Random(length).NextBytes(content);
            // Creates parent folders, so names such as sub/x.bin work.
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
            File.WriteAllBytes(PathOf(name), content);
            return content;
        }

        public void Write(Cfg cfg)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, cfg.Xml(Root));
        }

        /// <summary>Writes the settings file and makes the running service reload it (as the GUI does).</summary>
        public void Apply(Cfg cfg)
        {
            Write(cfg);
            // Needs a running service. The write must come first so the reload sees the new
            // values.
            Instance.ReloadSettings();
        }

        public void Start(Cfg cfg, bool asService = false, bool expectUdp = true)
        {
            Write(cfg);
            if (asService)
            {
                File.Delete(LockFile); // mono-service refuses to start beside a stale lock file
                Run("mono-service", string.Format("-d:\"{0}\" -l:{1} \"{2}\"", Path.GetDirectoryName(Exe), LockFile, Exe));
                // Polls until the lock file exists and holds a number; TryParse stores it in
                // _servicePid for Stop.
                Wait(() => File.Exists(LockFile) && int.TryParse(File.ReadAllText(LockFile).Trim(), out _servicePid), "mono-service lock file");
            }
            else
            {
                // The process handle is kept so Stop can kill it.
                _console = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" noservice") { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(Exe) });
            }
            // The remote Test call runs on a task capped at 3 seconds, so a hanging call cannot
            // stall the poll. Any exception, such as a refused connection or a faulted task,
            // counts as not ready.
            Wait(() => { try { var test = Task.Run(() => Instance.GetRemoteObject().Test()); return test.Wait(3000) && test.Result; } catch (Exception) { return false; } },
                "remoting on port " + Constants.CommPort);
            // With expectUdp false, Start returns once remoting answers, without probing UDP 69.
            if (expectUdp)
            {
                // Any reply within 300 ms ends the wait; otherwise the probe repeats every 200 ms
                // for up to 30 seconds.
                using (var probe = new Tftp())
                    Wait(() => probe.Request(Tftp.Numbered(Tftp.ACK, 0), 300) != null, "an answer on UDP 69"); // ACK to port 69: "unknown transfer ID"
            }
        }

        public void Stop()
        {
            if (_console != null)
            {
                _console.Kill();
                _console.WaitForExit(10000);
                _console = null;
            }
            if (_servicePid != 0)
            {
                Run("kill", "-TERM " + _servicePid);
                // A process's /proc entry disappears when it ends, so this polls for the service's
                // exit after SIGTERM.
                Wait(() => !Directory.Exists("/proc/" + _servicePid), "the service to end on SIGTERM");
                _servicePid = 0;
            }
            // Runs in both modes. A refused TCP connection shows the remoting port is released, so
            // a following Start's readiness check cannot be answered by the old process.
            Wait(() => { try { new TcpClient("127.0.0.1", Constants.CommPort).Close(); return false; } catch (SocketException) { return true; } }, "port " + Constants.CommPort + " to close");
        }

        public void Dispose()
        {
            Stop();
            // Restores the settings saved by the constructor, or removes the file when there were
            // none.
            if (_savedSettings != null) File.WriteAllText(SettingsFile, _savedSettings); else File.Delete(SettingsFile);
            Directory.Delete(Root, true);
        }

        public static void Run(string file, string args)
        {
            Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }).WaitForExit();
        }

        public static void Wait(Func<bool> condition, string what, int seconds = 30)
        {
            // Checks the condition at once and then every 200 ms. It throws only when a false
            // check comes after the deadline, so a condition that turns true in time always wins;
            // 5 seconds allows about 25 further checks.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(200))
                if (DateTime.Now > end) throw new TimeoutException("Waited in vain for " + what);
        }

        /// <summary>Transfer log items, pulled through the Instance API as the GUI does, until one matches.</summary>
        public static LogInfo WaitForLogItem(Func<LogInfo, bool> match)
        {
            LogInfo found = null;
            // Each poll appends the items the API returns to Seen. LastOrDefault then picks the
            // newest match among everything gathered so far, including items from earlier tests.
            Wait(() => { Seen.AddRange(Instance.GetLogItems(true)); return (found = Seen.LastOrDefault(match)) != null; }, "a matching transfer log item", 5);
            return found;
        }

        /// <summary>
        /// Shared by all tests and never cleared here, so callers filter by endpoint and message to
        /// find their own items.
        /// </summary>
        public static readonly System.Collections.Generic.List<LogInfo> Seen = new System.Collections.Generic.List<LogInfo>();
    }

    /// <summary>
    /// xUnit creates one RunningService before the first test in this collection and disposes it
    /// after the last.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<RunningService> { }

    /// <summary>One console-mode service for the "service" collection.</summary>
    public class RunningService : ServiceHost
    {
        public RunningService()
        {
            // If Start fails, Dispose stops whatever began and restores the settings file before
            // the exception reaches xUnit.
            try { Start(new Cfg()); }
            catch { Dispose(); throw; }
        }
    }
}
