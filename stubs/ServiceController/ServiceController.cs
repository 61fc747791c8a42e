// Stand-in for the Windows Service Control Manager, for hosts without one (Mono on Linux, where
// System.ServiceProcess.ServiceController throws NotImplementedException). It declares only the
// members that TFTPServer.Instance calls. A service is installed when the table file
// "services.table" beside the program lists it as "Service Name=program.exe" (one a line, the path
// relative to the table's folder). Start() runs the program under Mono's service host mono-service,
// whose lock file (in the temp folder, one per service) holds the process id; Stop() sends SIGTERM.
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StopPending = 3,
        Running = 4
    }

    /// <summary>What WaitForStatus throws on Windows when the time runs out; Instance.Stop catches it (this stand-in never throws it).</summary>
    public class TimeoutException : SystemException
    {
    }

    public class ServiceController : IDisposable
    {
        private const string TableFile = "services.table";
        private readonly string _program;

        private ServiceController(string serviceName, string program)
        {
            ServiceName = serviceName;
            _program = program;
        }

        public string ServiceName { get; private set; }

        private string LockFile
        {
            get { return Path.Combine(Path.GetTempPath(), ServiceName.Replace(' ', '_') + ".lock"); }
        }

        public ServiceControllerStatus Status
        {
            // Read afresh on every call in this stub; the Windows class keeps the status it read
            // until Refresh().
            get
            {
                try
                {
                    // a process that has ended (or a zombie) has an empty command line
                    string pid = File.ReadAllText(LockFile).Trim();
                    if (File.ReadAllText("/proc/" + pid + "/cmdline").Contains("mono-service"))
                        return ServiceControllerStatus.Running;
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
                return ServiceControllerStatus.Stopped;
            }
        }

        public static ServiceController[] GetServices()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string table = Path.Combine(dir, TableFile);
            if (!File.Exists(table))
                return new ServiceController[0];

            var services = new Collections.Generic.List<ServiceController>();
            foreach (string line in File.ReadAllLines(table))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    services.Add(new ServiceController(line.Substring(0, eq).Trim(), Path.Combine(dir, line.Substring(eq + 1).Trim())));
            }
            return services.ToArray();
        }

        public void Start()
        {
            // mono-service refuses to start while a lock file is left over from a process that has ended
            File.Delete(LockFile);
            // mono-service sends the service to the background; no -n: it names the ServiceBase, which is not the installed name
            using (Process host = Process.Start("mono-service", string.Format("-d:{0} -l:{1} {2}", Path.GetDirectoryName(_program), LockFile, _program)))
                host.WaitForExit();
            // Unlike Windows, whose Start returns once the request is sent, this stub waits up to
            // 10 seconds for the service to run.
            WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
        }

        public void Stop()
        {
            using (Process kill = Process.Start("kill", "-TERM " + File.ReadAllText(LockFile).Trim()))
                kill.WaitForExit();
            WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (Status != desiredStatus && DateTime.Now < end)
                Thread.Sleep(250);
        }

        public void Dispose()
        {
        }
    }
}
