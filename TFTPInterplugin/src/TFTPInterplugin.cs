/*
 * Controls a TFTP server from the client side in two ways: it finds, starts and stops the TFTP
 * Windows services through ServiceController, and it reads and changes the running server's
 * settings through .NET Remoting. The public static members of Instance forward to a private
 * singleton. That singleton's explicit ITFTPServer members each get a fresh TCP proxy from
 * GetRemoteObject and call the same member on it. The proxy URL comes from
 * Constants.RemoteObjectUrl and the port cached by Constants.CommPort. LogInfo records come back
 * by value from the remote GetLogItems call. DirectoryHelper creates the TFTP root directory and
 * then, on a background task, adds full-control rules for the builtin Administrators group to its
 * ACL.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;

using ValteMex.Logging;



namespace TFTPServer
{
	/// <summary>
	/// Interface exposed to inter-process communication.
	/// </summary>
	public interface ITFTPServer
	{
		/// <summary>
		/// When a member of this contract is reached through Instance, it runs across the remoting
		/// boundary. Each property get, property set and method call is then a separate round trip
		/// to the object behind Constants.RemoteObjectUrl.
		/// </summary>
		string RootDir
		{
			get;
			set;
		}

        bool ReceiveOnly
        {
            get;
            set;
        }

        bool TransmitOnly
        {
            get;
            set;
        }

        bool AllowAllIP
        {
            get;
            set;
        }

        /// <summary>
        /// These lists travel as untyped ArrayList values, so their elements must be serializable
        /// for the remote get and set to succeed, and callers cast each element themselves.
        /// </summary>
        System.Collections.ArrayList SIPList
        {
            get;
            set;
        }

        System.Collections.ArrayList EIPList
        {
            get;
            set;
        }

        bool ForceAsciiErrorMessages
        {
            get;
            set;
        }

        int Timeout
        {
            get;
            set;
        }

        int Retries
        {
            get;
            set;
        }

        string SelectedLanguage
        {
            get;
            set;
        }

        /// <summary>
        /// The result is an array of LogInfo, which is marked Serializable, so the caller receives
        /// copies and not live references; the client passes recentOnly through unchanged.
        /// </summary>
        LogInfo[] GetLogItems(bool recentOnly);

        /// <summary>
        /// opCode is a raw integer and ip a string; the answer is one of the SecurityCheckResults
        /// values, and the client side substitutes ActionsAreAllowed when it cannot get a remote
        /// answer.
        /// </summary>
        SecurityCheckResults CheckPermision(int opCode, string ip);

        /// <summary>
        /// The client only relays these two parameterless calls, so what reloading and applying
        /// mean is decided entirely by the remote implementation.
        /// </summary>
        void ReloadSettings();
        void ApplySettings();

        bool Test();
	}

	/// <summary>
	/// Level of logged message.
	/// </summary>
	public enum LogLevel
	{
		Info,
		Warn,
		Error
	}


	/// <summary>
	/// Serializable lets LogInfo be copied by value across the remoting channel, which GetLogItems
	/// depends on to return arrays of it.
	/// </summary>
	[Serializable]
	public class LogInfo
	{
		public LogLevel Level;
		public string EndPoint;
		public string StartTime;
		public string Mode;
		public string OpCode;
		public string Message;

		/// <summary>
		/// The remote argument is stored as EndPoint. StartTime is stamped once, at construction,
		/// with DateTime.Now turned into text in the current culture's default format.
		/// </summary>
		public LogInfo(LogLevel level, string remote, string mode, string opCode, string message)
		{
			Level = level;
			EndPoint = remote;
			StartTime = DateTime.Now.ToString();
			Mode = mode;
			OpCode = opCode;
			Message = message;
		}

		/// <summary>
		/// Formats with the localized TftpConnectedFormatString, passing EndPoint, StartTime, Mode,
		/// OpCode and Message as arguments 0 to 4. Level is not passed, so it never appears in the
		/// text. A null Resources.Culture makes the lookup use the thread's current UI culture.
		/// </summary>
		public override string ToString()
		{
			return string.Format(Properties.Resources.TftpConnectedFormatString, this.EndPoint, this.StartTime, this.Mode, this.OpCode, this.Message);
		}
	}

    /// <summary>
    /// Values returned by CheckPermision; the client side returns ActionsAreAllowed whenever it
    /// cannot obtain a verdict from the remote object.
    /// </summary>
    public enum SecurityCheckResults {
        ActionsAreAllowed,
        SuchIpIsProhibited,
        TransmittingIsProhibited,
        ReceivingIsProhibited
    }

    public enum CheckStateEnum
    {
        OK,
        IPError,
        OPCodeError
    }

    public static class Constants {
        /// <summary>
        /// Default TCP port number for TFTP IPC
        /// </summary>
        public const int DEFAULT_COMM_PORT = 8099;

        /// <summary>
        /// Default TFTP timeout value
        /// </summary>
        public const int DEFAULT_TIMEOUT = 3;

        /// <summary>
        /// Default number of attempts for TFTP to send a file
        /// </summary>
        public const int MAX_SENDING_RETRIES = 6;

        /// <summary>
        /// Rebuilt on every read from CommPort, so the first read also triggers the port lookup;
        /// with no config file the port part is 8099.
        /// </summary>
        public static string RemoteObjectUrl
        {
            get { return "tcp://localhost:" + CommPort + "/TFTPServer.Instance"; }
        }

        public static int CommPort
        {
            get
            {
                // -1 marks the port as not yet loaded; once a non-negative value is stored, the
                // file is not read again for the life of the process. A negative number in the
                // file parses, is returned, and leaves the marker state, so the next read opens
                // the file again.
                if (_commPort < 0)
                {
                    // The path is the machine-wide CommonApplicationData folder plus a fixed
                    // relative path, so it does not depend on the current user's profile.
                    string confFile = Path.Combine("ValteMex", "TFTPCommPort.conf");

                    string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    string path = Path.Combine(dir, confFile);

                    if (File.Exists(path))
                    {
                        // The text is trimmed first, so a file holding 9001 followed by a line
                        // break yields 9001. Errors thrown by File.ReadAllText are not caught here
                        // and reach the caller.
                        if (!int.TryParse(File.ReadAllText(path).Trim(), out _commPort))
                        {
                            // int.TryParse writes 0 into _commPort when parsing fails, so this
                            // reset is needed; without it, text such as abc would leave port 0.
                            _commPort = DEFAULT_COMM_PORT;
                        }
                    }
                    else
                    {
                        _commPort = DEFAULT_COMM_PORT;
                    }
                }

                return _commPort;
            }
        }

        private static int _commPort = -1;
        /// <summary>
        /// These are plain static fields rather than const or readonly, so any code in the process
        /// can reassign them, and every later read sees the new value.
        /// </summary>
        public static string TFTPService = "ValteMex TFTP Server";
        public static string TFTPService_NCM = "ValteMex Orion NCM TFTP Server";
        public static string SWRootDirectoryPath = @"SOFTWARE\ValteMex.Net\TFTP Server\Config";
        public static string SWRootDirectoryLocalizationPath = @"SOFTWARE\ValteMex.Net\TFTP Server\Localization";
        public static string SWRootDirectory = @"RootDir";
        /// <summary>
        /// GetRemoteObject looks the channel up by this name; it matches the default name that a
        /// parameterless TcpChannel registers under, which is how an existing registration is
        /// detected.
        /// </summary>
        public static string TCP = "tcp";
    }

    /// <summary>
    /// Caches three folder paths once and offers helpers that create directories; only
    /// EnsureTftpRootDir also changes permissions.
    /// </summary>
    static public class DirectoryHelper
    {
        private static string _exeLocation;
        private static string _myDocsLocation;
        private static string _toolsetDocumentDirectory;
        /// <summary>
        /// Shared by ThreadProc, which runs on a task thread rather than the caller's thread.
        /// </summary>
        private static readonly Log __log = new Log();

        /// <summary>
        /// Runs once, on first use of the type. The Toolset path is only computed here, not
        /// created, so code that needs that folder must create it, for example with
        /// EnsureDirectoryExists.
        /// </summary>
        static DirectoryHelper()
        {
            _exeLocation = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            _myDocsLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _toolsetDocumentDirectory = Path.Combine(_myDocsLocation, "Toolset");

        }

        public static string ExeLocation
        {
            get { return _exeLocation; }
        }
        public static string MyDocumentsLocation
        {
            get { return _myDocsLocation; }
        }
        public static string ToolsetDocumentsDirectory { 
            get { return _toolsetDocumentDirectory; } 
        }
        public static void EnsureDirectoryExists(string path)
        {
            //does such directory exists already?
            if (!Directory.Exists(path))
            {
                //no: so create it ...
                //Directory.CreateDirectory will check that parent directores exist (and create if they don't), and check if the 
                //                 directory being created already exists (and do nothing if it does)
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// The directory is created synchronously, so it exists when this method returns, but the
        /// ACL change runs later on a TaskFactory task. The returned Task is discarded, so callers
        /// cannot wait for it, and any exception from ThreadProc stays inside that task. A null
        /// rootDir makes Directory.Exists return false and CreateDirectory throw
        /// ArgumentNullException.
        /// </summary>
        public static void EnsureTftpRootDir(string rootDir)
        {
            if (!Directory.Exists(rootDir))
            {
                Directory.CreateDirectory(rootDir);
            }
            new TaskFactory().StartNew(ThreadProc, rootDir);
        }

        /// <summary>
        /// args is the rootDir string passed to StartNew. The method reads the directory's DACL,
        /// adds two Allow rules for the builtin Administrators group, and writes the DACL back. Its
        /// start and end are recorded both in the log and in the Application event log.
        /// </summary>
        private static void ThreadProc(object args)
        {
            __log.Debug("EnsureTftp Started.");

            // Each entry uses event ID 101 and category 1 with Source set to Application; the
            // EventLog is disposed right after writing.
            using (var log = new EventLog("Application"))
            {
                log.Source = "Application";
                log.WriteEntry("EnsureTftp Started.", EventLogEntryType.Information, 101, (short)1);
            }

            DirectoryInfo dirInfo = new DirectoryInfo((string)args);

            // GetAccessControl reads the current security descriptor; the AddAccessRule calls
            // below change only this in-memory copy, and the directory itself stays unchanged
            // until SetAccessControl runs.
            DirectorySecurity dirSecurity = dirInfo.GetAccessControl();

            // The domain argument can be null because BuiltinAdministratorsSid is a builtin
            // well-known SID that needs no domain SID.
            SecurityIdentifier id = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            // Add the rule for the directory itself   
            // This doesn't have any inheritance, so it applies only to the directory itself.
            // No propagation

            dirSecurity.AddAccessRule(new FileSystemAccessRule(id,
                                                               FileSystemRights.FullControl,
                                                               InheritanceFlags.None,
                                                               PropagationFlags.NoPropagateInherit,
                                                               AccessControlType.Allow));

            // Add the rule for container and object inheritance.   
            // These flags don't actually do anything for a rule on a directory, but        
            // specifying them here will let us get them back from GetAccessRules     
            // with inheritance flags properly set for child files/directories.
            // Don't propagate this to the directory itself, but only to children.

            dirSecurity.AddAccessRule(new FileSystemAccessRule(id,
                                                               FileSystemRights.FullControl,
                                                               InheritanceFlags.ContainerInherit |
                                                               InheritanceFlags.ObjectInherit,
                                                               PropagationFlags.InheritOnly,
                                                               AccessControlType.Allow));

            // Set the modified DACL on the directory.
            dirInfo.SetAccessControl(dirSecurity);

            __log.Debug("EnsureTftp Ended.");

            using (var log = new EventLog("Application"))
            {
                log.Source = "Application";
                log.WriteEntry("EnsureTftp Ended.", EventLogEntryType.Information, 101, (short)1);
            }
        }
    }

	/// <summary>
	/// Public static members are the entry points and forward to the private singleton __Instance,
	/// whose explicit ITFTPServer members obtain a remoting proxy and call the same member on it.
	/// Service status, start and stop are handled locally through ServiceController instead.
	/// </summary>
	public class Instance : ITFTPServer
	{
        private static readonly Log __Log = new Log();
		/// <summary>
		/// Milliseconds that Stop waits, per service, for a StopPending service to reach Stopped.
		/// </summary>
		private const int WaitTime = 2000;

        /// <summary>
        /// Static fields initialize in textual order, so __Log exists before this constructor runs.
        /// The private constructor makes this the only Instance created, built on first use of the
        /// type.
        /// </summary>
        private static readonly ITFTPServer __Instance = new Instance();

		private Instance()
		{
            // Runs once, during type initialization of Instance, so the first use of any static
            // member applies the last thread localization.
            SetLocalization(TranslationManager.TranslationHelper.LastAppliedThreadLocalization);
		}

		public static void SetLocalization(string selectedLanguage)
		{
			TranslationManager.TranslationHelper.ApplyLocalization(selectedLanguage);
		}

		/// <summary>
		/// Checks Constants.TFTPService first, then Constants.TFTPService_NCM, and returns true if
		/// either is Running. A missing service, a lookup error, or any other status such as
		/// StartPending or Paused gives false.
		/// </summary>
		public static bool Started
		{
			get
			{
				__Log.Debug("TFTP sevice: get_Started() function was invoked.");

				using (ServiceController TFTPserviceController = FindService(Constants.TFTPService))
				{
					if (null != TFTPserviceController)
					{
						if (TFTPserviceController.Status == ServiceControllerStatus.Running)
						{
							__Log.Debug("TFTP sevice: TFTP service is started.");
							return true;
						}
					}
				}

				using (ServiceController TFTPserviceController = FindService(Constants.TFTPService_NCM))
				{
					if (null != TFTPserviceController)
					{
						if (TFTPserviceController.Status == ServiceControllerStatus.Running)
						{
							__Log.Debug("TFTP sevice: Toolset or NCM TFTP service is started.");
							return true;
						}
					}
				}

				__Log.Debug("TFTP sevice: TFTP service is stopped.");
				return false;
			}
		}

		/// <summary>
		/// Only Constants.TFTPService is started, and only when it is Stopped; when it is Running,
		/// pending or not installed, the result is false without an attempt.
		/// ServiceController.Start does not wait for the service to run, so the re-check only
		/// catches a service still reported Stopped, and StartPending counts as success.
		/// </summary>
		public static bool Start()
		{
			__Log.InfoFormat("TFTP sevice: Start() function was invoked by user: {0}.", WindowsIdentity.GetCurrent().Name);
		    bool TFTPserviceStarted = false;

			using (ServiceController TFTPserviceController = FindService(Constants.TFTPService))
			{
				if (null != TFTPserviceController && TFTPserviceController.Status == ServiceControllerStatus.Stopped)
				{
					TFTPserviceStarted = StartService(TFTPserviceController);
				}
			}

			if (TFTPserviceStarted)
			{
				// A fresh controller is fetched so that its Status comes from a new query rather
				// than the value read before Start.
				using (ServiceController TFTPserviceController = FindService(Constants.TFTPService))
				{
					if (TFTPserviceController.Status == ServiceControllerStatus.Stopped)
					{
						__Log.Warn(Properties.Resources.CannotRunTFTPService);
						TFTPserviceStarted = false;
					}
				}
			}

			__Log.Info("TFTP sevice was started");
			return TFTPserviceStarted;
		}

		/// <summary>
		/// Stops each of the two services that is Running. The flag holds the result of the last
		/// StopService call: the first stopping fine and the second not installed leaves true,
		/// success on the first then failure on the second leaves false, and neither Running leaves
		/// false.
		/// </summary>
		public static bool Stop()
		{
			__Log.InfoFormat("TFTP sevice: Stop() function was invoked by user: {0}.", WindowsIdentity.GetCurrent().Name);

			bool TFTPserviceStopped = false;

			using (ServiceController TFTPserviceController = FindService(Constants.TFTPService))
			{
				if (null != TFTPserviceController && TFTPserviceController.Status == ServiceControllerStatus.Running)
				{
					TFTPserviceStopped = StopService(TFTPserviceController);
				}
			}

			using (ServiceController TFTPserviceController = FindService(Constants.TFTPService_NCM))
			{
				if (null != TFTPserviceController && TFTPserviceController.Status == ServiceControllerStatus.Running)
				{
					TFTPserviceStopped = StopService(TFTPserviceController);
				}
			}

			// Verification runs only when a StopService call reported success. Each service in
			// StopPending gets up to WaitTime, 2000 ms, to reach Stopped; a timeout or a service
			// still Running clears the flag.
			if (TFTPserviceStopped)
			{
				using (ServiceController TFTPserviceController = FindService(Constants.TFTPService))
				{
					if (null != TFTPserviceController)
					{
						if (TFTPserviceController.Status == ServiceControllerStatus.StopPending)
						{
							try
							{
								// WaitForStatus refreshes the status while it polls and throws
								// System.ServiceProcess.TimeoutException when the time runs out,
								// which is why that type, not System.TimeoutException, is caught.
								TFTPserviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(WaitTime));
							}
							catch (System.ServiceProcess.TimeoutException)
							{
								TFTPserviceStopped = false; // still stopping
							}
						}

						// After a successful wait the controller holds the refreshed Stopped
						// status, so this check trips only for a service that is Running.
						if (TFTPserviceController.Status == ServiceControllerStatus.Running)
						{
							__Log.Warn("Toolset:" + Properties.Resources.CannotStopTFTPService);
							TFTPserviceStopped = false;
						}
					}
				}

				using (ServiceController TFTPserviceController = FindService(Constants.TFTPService_NCM))
				{
					if (null != TFTPserviceController)
					{
						if (TFTPserviceController.Status == ServiceControllerStatus.StopPending)
						{
							try
							{
								TFTPserviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(WaitTime));
							}
							catch (System.ServiceProcess.TimeoutException)
							{
								TFTPserviceStopped = false; // still stopping
							}
						}

						if (TFTPserviceController.Status == ServiceControllerStatus.Running)
						{
							__Log.Warn("NCM:" + Properties.Resources.CannotStopTFTPService);
							TFTPserviceStopped = false;
						}
					}
				}
			}
			
			__Log.Info("TFTP sevice was stopped");
	        return TFTPserviceStopped;
	    }

		/// <summary>
		/// Any exception from ServiceController.Start is logged with the localized message and
		/// turned into false; true means only that the start request was issued.
		/// </summary>
		private static bool StartService(ServiceController TFTPserviceController)
		{
		    try
		    {
                TFTPserviceController.Start();
                return true;
		    }
		    catch (Exception e)
		    {
		        __Log.Error(Properties.Resources.CannotStartValteMexInternalTFTPServer, e);
                return false;
            }
		}

		/// <summary>
		/// A controller that is not Running returns true without calling Stop; false comes only
		/// from an exception thrown by reading Status or by Stop.
		/// </summary>
		private static bool StopService(ServiceController TFTPserviceController)
		{
			bool TFTPserviceStopped = false;

		    try
		    {
                if (TFTPserviceController.Status == ServiceControllerStatus.Running)
                    TFTPserviceController.Stop();

		        TFTPserviceStopped = true;
		    }
		    catch (Exception e)
		    {
                __Log.Error(Properties.Resources.CannotStopValteMexInternalTFTPServer, e);
		    }

			return TFTPserviceStopped;
		}

		/// <summary>
		/// Enumerates the installed services and returns the first whose ServiceName matches
		/// ignoring case, so abc matches ABC. Returns null when nothing matches or enumeration
		/// throws; callers wrap the result in using, which accepts null.
		/// </summary>
		private static ServiceController FindService(string serviceName)
		{
		    try
		    {
                ServiceController[] serviceControllers = ServiceController.GetServices();

		        for (int i = 0; i < serviceControllers.Length; i++)
		        {
                    if (string.Compare(serviceControllers[i].ServiceName, serviceName, true) == 0)
                    {
                        return serviceControllers[i];
                    }
		        }
		    }
		    catch (Exception e)
		    {
                __Log.Error(string.Format("Exception during attempt to find service \"{0}\"", serviceName), e);
		    }

		    return null;
		}

		/// <summary>
		/// Registers a client TcpChannel once per application domain, then builds an ITFTPServer
		/// proxy for RemoteObjectUrl. Activator.GetObject does not contact the server, so
		/// connection failures usually surface on the first member call made through the proxy.
		/// </summary>
		public static ITFTPServer GetRemoteObject()
		{
		    // RegisterChannel throws when a channel with the same name is already registered, so
		    // the name check keeps repeated calls from failing; false registers the channel
		    // without ensureSecurity.
		    if (ChannelServices.GetChannel(Constants.TCP) == null)
            {
                ChannelServices.RegisterChannel(new TcpChannel(), false);        
		    }

		    try
		    {
		        return (ITFTPServer)Activator.GetObject(typeof(ITFTPServer), Constants.RemoteObjectUrl);
		    }
		    catch (System.Net.Sockets.SocketException e1)
		    {
		        // On a SocketException the channel is dropped and registered again before one
		        // retry; an exception from that retry is not handled by the sibling catch below
		        // and reaches the caller.
		        __Log.Error("TFTPServerProxy:GetRemoteObject call failed, SocketException caught:" + Environment.NewLine +
		                            e1.ToString());
                if (ChannelServices.GetChannel(Constants.TCP) != null)
                {
                    ChannelServices.UnregisterChannel(ChannelServices.GetChannel(Constants.TCP));
                
                }

                ChannelServices.RegisterChannel(new TcpChannel(), false);

                return (ITFTPServer)Activator.GetObject(typeof(ITFTPServer), Constants.RemoteObjectUrl);
		    }
		    catch (Exception e2)
		    {
		        __Log.Error("TFTPServerProxy:GetRemoteObject call failed, because of:" + Environment.NewLine +
		                            e2.ToString());
		        // Rethrows with the original stack trace once the failure is logged.
		        throw;
		    } 
		}

        /// <summary>
        /// Each static member from here on forwards to __Instance. Because the explicit members
        /// obtain a new proxy on every access, reading three settings means three channel checks
        /// and three remote calls.
        /// </summary>
        public static string RootDir
        {
            get { return __Instance.RootDir; }
            set { __Instance.RootDir = value; }
        }

        public static string SelectedLanguage
        {
            get { return __Instance.SelectedLanguage; }
            set { __Instance.SelectedLanguage = value; }
        }

        public static bool ReceiveOnly
        {
            get { return __Instance.ReceiveOnly; }
            set { __Instance.ReceiveOnly = value; }
        }

        public static bool TransmitOnly
        {
            get { return __Instance.TransmitOnly; }
            set { __Instance.TransmitOnly = value; }
        }

        public static bool AllowAllIP
        {
            get { return __Instance.AllowAllIP; }
            set { __Instance.AllowAllIP = value; }
        }

        public static System.Collections.ArrayList SIPList
        {
            get { return __Instance.SIPList; }
            set { __Instance.SIPList = value; }
        }

        public static System.Collections.ArrayList EIPList
        {
            get { return __Instance.EIPList; }
            set { __Instance.EIPList = value; }
        }

        public static bool ForceAsciiErrorMessages
        {
            get { return __Instance.ForceAsciiErrorMessages; }
            set { __Instance.ForceAsciiErrorMessages = value; }
        }

        public static int Timeout
        {
            get { return __Instance.Timeout; }
            set { __Instance.Timeout = value; }
        }

        public static int Retries
        {
            get { return __Instance.Retries; }
            set { __Instance.Retries = value; }
        }

        public static LogInfo[] GetLogItems(bool recentOnly)
        {
            return __Instance.GetLogItems(recentOnly);
        }

        public static SecurityCheckResults CheckPermision(int opCode, string ip)
        {
            return __Instance.CheckPermision(opCode, ip);
        }

        public static void ReloadSettings()
        {
            __Instance.ReloadSettings();
        }

        public static void ApplySettings()
        {
            __Instance.ApplySettings();
        }

        #region ITFTPServer Members

        /// <summary>
        /// Pattern shared by the explicit members: log, obtain a proxy, call the same member
        /// remotely, log success. With a null proxy, getters return a fallback, here string.Empty,
        /// and setters drop the value after a warning. Exceptions from the remote call itself are
        /// not caught.
        /// </summary>
        string ITFTPServer.RootDir
        {
            get
            {
                __Log.Info("TFTP sevice: get_RootDir function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    string remoteValue = TFTPServerInstance.RootDir;
                    __Log.Info("TFTP sevice: get_RootDir function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return string.Empty;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_RootDir function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.RootDir = value;
                    __Log.Info("TFTP sevice: set_RootDir function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Same fallback as RootDir: string.Empty when no proxy is available.
        /// </summary>
        string ITFTPServer.SelectedLanguage
        {
            get
            {
                __Log.Info("TFTP sevice: get_SelectedLanguage function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    string remoteValue = TFTPServerInstance.SelectedLanguage;
                    __Log.Info("TFTP sevice: get_SelectedLanguage function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return string.Empty;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_SelectedLanguage function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.SelectedLanguage = value;
                    __Log.Info("TFTP sevice: set_SelectedLanguage function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Fallback false when no proxy is available; TransmitOnly, AllowAllIP and
        /// ForceAsciiErrorMessages follow the same rule.
        /// </summary>
        bool ITFTPServer.ReceiveOnly
        {
            get
            {
                __Log.Info("TFTP sevice: get_ReceiveOnly function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    bool remoteValue = TFTPServerInstance.ReceiveOnly;
                    __Log.Info("TFTP sevice: get_ReceiveOnly function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return false;
                }

            }
            set
            {
                __Log.Info("TFTP sevice: set_ReceiveOnly function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.ReceiveOnly = value;
                    __Log.Info("TFTP sevice: set_ReceiveOnly function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        bool ITFTPServer.TransmitOnly
        {
            get
            {
                __Log.Info("TFTP sevice: get_TransmitOnly function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    bool remoteValue = TFTPServerInstance.TransmitOnly;
                    __Log.Info("TFTP sevice: get_TransmitOnly function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return false;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_TransmitOnly function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.TransmitOnly = value;
                    __Log.Info("TFTP sevice: set_TransmitOnly function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        bool ITFTPServer.AllowAllIP
        {
            get
            {
                __Log.Info("TFTP sevice: get_AllowAllIP function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    bool remoteValue = TFTPServerInstance.AllowAllIP;
                    __Log.Info("TFTP sevice: get_AllowAllIP function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return false;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_AllowAllIP function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.AllowAllIP = value;
                    __Log.Info("TFTP sevice: set_AllowAllIP function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Fallback null, so callers of SIPList and EIPList must handle a null list as well as an
        /// empty one.
        /// </summary>
        System.Collections.ArrayList ITFTPServer.SIPList
        {
            get
            {
                __Log.Info("TFTP sevice: get_SIPList function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    System.Collections.ArrayList remoteValue = TFTPServerInstance.SIPList;
                    __Log.Info("TFTP sevice: get_SIPList function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return null;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_SIPList function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.SIPList = value;
                    __Log.Info("TFTP sevice: set_SIPList function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        System.Collections.ArrayList ITFTPServer.EIPList
        {
            get
            {
                __Log.Info("TFTP sevice: get_EIPList function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    System.Collections.ArrayList remoteValue = TFTPServerInstance.EIPList;
                    __Log.Info("TFTP sevice: get_EIPList function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return null;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_EIPList function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.EIPList = value;
                    __Log.Info("TFTP sevice: set_EIPList function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        bool ITFTPServer.ForceAsciiErrorMessages
        {
            get
            {
                __Log.Info("TFTP sevice: get_ForceAsciiErrorMessages function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    bool remoteValue = TFTPServerInstance.ForceAsciiErrorMessages;
                    __Log.Info("TFTP sevice: get_ForceAsciiErrorMessages function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return false;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_ForceAsciiErrorMessages function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.ForceAsciiErrorMessages = value;
                    __Log.Info("TFTP sevice: set_ForceAsciiErrorMessages function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Without a proxy the getter reports Constants.DEFAULT_TIMEOUT, 3, instead of the server's
        /// value.
        /// </summary>
        int ITFTPServer.Timeout
        {
            get
            {
                __Log.Info("TFTP sevice: get_Timeout function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    int remoteValue = TFTPServerInstance.Timeout;
                    __Log.Info("TFTP sevice: get_Timeout function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return Constants.DEFAULT_TIMEOUT;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_Timeout function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.Timeout = value;
                    __Log.Info("TFTP sevice: set_Timeout function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Without a proxy the getter reports Constants.MAX_SENDING_RETRIES, 6, instead of the
        /// server's value.
        /// </summary>
        int ITFTPServer.Retries
        {
            get
            {
                __Log.Info("TFTP sevice: get_Retries function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    int remoteValue = TFTPServerInstance.Retries;
                    __Log.Info("TFTP sevice: get_Retries function was invoked successfully.");
                    return remoteValue;
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                    return Constants.MAX_SENDING_RETRIES;
                }
            }
            set
            {
                __Log.Info("TFTP sevice: set_Retries function was invoked.");
                ITFTPServer TFTPServerInstance = GetRemoteObject();
                if (null != TFTPServerInstance)
                {
                    TFTPServerInstance.Retries = value;
                    __Log.Info("TFTP sevice: set_Retries function was invoked successfully.");
                }
                else
                {
                    __Log.Warn("TFTP sevice: Can't create remote object.");
                }
            }
        }

        /// <summary>
        /// Logs at debug level, unlike the other members. Returns null when no proxy is available,
        /// so callers must tell null apart from an empty array.
        /// </summary>
        LogInfo[] ITFTPServer.GetLogItems(bool recentOnly)
        {
            __Log.DebugFormat("TFTP sevice: GetLogItems(recentOnly:{0}) function was invoked.", recentOnly);
            ITFTPServer TFTPServerInstance = GetRemoteObject();
            if (null != TFTPServerInstance)
            {
                LogInfo[] remoteValue = TFTPServerInstance.GetLogItems(recentOnly);
                __Log.DebugFormat("TFTP sevice: GetLogItems(recentOnly:{0}) function was invoked successfully.", recentOnly);
                return remoteValue;
            }
            __Log.Warn("TFTP sevice: Can't create remote object.");
            return null;
        }

        /// <summary>
        /// Two paths give ActionsAreAllowed without a remote verdict: a null proxy, or an exception
        /// from the remote call, which is logged and swallowed. With the server process down, for
        /// example, the call through the proxy throws, the catch runs, and the preset value is
        /// returned.
        /// </summary>
        SecurityCheckResults ITFTPServer.CheckPermision(int opCode, string ip)
        {
            __Log.Info(String.Format("TFTP sevice: CheckPermision({0},{1}) function was invoked.", opCode, ip));
            ITFTPServer TFTPServerInstance = GetRemoteObject();
            if (null != TFTPServerInstance)
            {
                // Preset so that the catch path below returns ActionsAreAllowed.
                SecurityCheckResults remoteValue = SecurityCheckResults.ActionsAreAllowed;
                try
                {
                    remoteValue = TFTPServerInstance.CheckPermision(opCode, ip);
                    __Log.Info(String.Format("TFTP sevice: CheckPermision({0},{1}) function was invoked successfully.", opCode, ip));
                }
                catch (Exception e)
                {
                    __Log.Warn(String.Format("Can't check permision, because of following error occur: {0}", e.Message));
                    // We have to suppress exception, because TFTP would not work in another way
                }
                return remoteValue;
            }
            __Log.Warn("TFTP sevice: Can't create remote object.");
            return SecurityCheckResults.ActionsAreAllowed;
        }

        /// <summary>
        /// Same relay pattern; nothing is returned, so a missing proxy shows up only as a log
        /// warning.
        /// </summary>
        void ITFTPServer.ReloadSettings()
        {
            __Log.Info("TFTP sevice: ReloadSettings() function was invoked.");
            ITFTPServer TFTPServerInstance = GetRemoteObject();
            if (null != TFTPServerInstance)
            {
                TFTPServerInstance.ReloadSettings();
                __Log.Info("TFTP sevice: ReloadSettings() function was invoked successfully.");
            }
            else
            {
                __Log.Warn("TFTP sevice: Can't create remote object.");
            }
        }

        void ITFTPServer.ApplySettings()
        {
            __Log.Info("TFTP sevice: ApplySettings() function was invoked.");
            ITFTPServer TFTPServerInstance = GetRemoteObject();
            if (null != TFTPServerInstance)
            {
                TFTPServerInstance.ApplySettings();
                __Log.Info("TFTP sevice: ApplySettings() function was invoked successfully.");
            }
            else
            {
                __Log.Warn("TFTP sevice: Can't create remote object.");
            }
        }

        /// <summary>
        /// False covers both a remote answer of false and a null proxy; exceptions from the remote
        /// Test call reach the caller.
        /// </summary>
        bool ITFTPServer.Test()
        {
            __Log.Info( "TFTP sevice: Test() function was invoked.");
            ITFTPServer TFTPServerInstance = GetRemoteObject();
            if (null != TFTPServerInstance)
            {
                bool remoteValue = TFTPServerInstance.Test();
                __Log.Info("TFTP sevice: Test() function was invoked successfully.");
                return remoteValue;
            }
            __Log.Warn("TFTP sevice: Can't create remote object.");
            return false;
        }

        #endregion
    }
}
