/*
 * Runs the server as one lazily created, process-wide object published through .NET Remoting on a
 * TCP channel bound to the loopback address, so clients on the same machine can reach its public
 * members. Start registers the channel, a tracking handler and the marshaled object, then starts
 * the connection pool; Stop reverses these steps. Settings properties pass straight through to a
 * TFTPSettings instance. Transfers report through the Write methods into two log lists that
 * GetLogItems hands out, and CheckPermision decides per request whether an address and operation
 * are allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using ValteMex.Logging;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using TFTPServer.Service.PacketParser;

namespace TFTPServer.Service
{
    // Singleton
    internal class TFTPServer : MarshalByRefObject, ITFTPServer
    {


        private static readonly object __lockObject = new object();
        private static TFTPServer __Instance;
        private static readonly Log __log = new Log();
        private static readonly string _ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Holds the "port" and "bindTo" entries that configure the remoting channel; filled once
        /// in the constructor.
        /// </summary>
        private readonly IDictionary _tcpChannelProperties;
        private readonly TcpServerChannel _tcpChannel;
        /// <summary>
        /// Entries go to the Windows event log under the source name assigned at the end of the
        /// constructor.
        /// </summary>
        private EventLog _eventLog;

        /// <summary>
        /// Creates the instance on first access under a static lock, so concurrent callers share
        /// one object. If the constructor throws, __Instance stays null and the next access tries
        /// construction again.
        /// </summary>
        public static TFTPServer Current
        {
            get
            {
                // a singleton realization...
                lock (__lockObject)
                {
                    if (__Instance == null)
                    {
                        __Instance = new TFTPServer();
                    }
                    return __Instance;
                }
            }
        }


        #region Fields


        private readonly ConnectionPool _connectionPool = new ConnectionPool();
        private readonly TFTPServerTrackingHandler _remObjTrackingHandler = new TFTPServerTrackingHandler();
        private readonly TFTPSettings _TFTPSettings = new TFTPSettings();
        /// <summary>
        /// Items added since the last GetLogItems(true) call; that call clears it.
        /// </summary>
        private readonly List<LogInfo> _LogContainer = new List<LogInfo>();
        /// <summary>
        /// Full log history, trimmed inside GetLogItems once it grows past MAX_LOG_ITEMS plus 100.
        /// </summary>
        private readonly List<LogInfo> _LogContainerCache = new List<LogInfo>();

        #endregion




        /// <summary>
        /// Loads settings, makes sure the root directory exists, applies the selected language and
        /// creates the loopback TCP channel, which is only registered later in Start. Any failure
        /// is logged and rethrown, so no instance gets stored.
        /// </summary>
        private TFTPServer()
        {
            try
            {
                // Settings must load first, because RootDir and SelectedLanguage below read the
                // values this copies in.
                this._TFTPSettings.ReloadSettings();
                __log.InfoFormat("Ensure TFTP root directory and setting permissions...");
                DirectoryHelper.EnsureTftpRootDir(this.RootDir);
                TranslationManager.TranslationHelper.ApplyLocalization(this.SelectedLanguage);
                __log.Info(String.Format("Localization applied: {0}", this.SelectedLanguage));

                this._tcpChannelProperties = new Hashtable();
                this._tcpChannelProperties["port"] = Constants.CommPort;
                this._tcpChannelProperties["bindTo"] = "127.0.0.1";
                this._tcpChannel = new TcpServerChannel(this._tcpChannelProperties, null);
            }
            catch (Exception e)
            {
                __log.Error("Cannot create TFTPServer object with error.", e);
                throw;
            }

            _eventLog = new EventLog();
            _eventLog.Source = "ValteMex TFTP Server";
        }

        #region Properties


        /// <summary>
        /// Every settings property below delegates to _TFTPSettings, whose setters only stage a
        /// value while the getters return the value in effect, so a remote set is not visible
        /// through the getter until ApplySettings or ReloadSettings runs.
        /// </summary>
        public string UsedNIC
        {
            get
            {
                return this._TFTPSettings.UsedNIC;
            }

            set
            {
                this._TFTPSettings.UsedNIC = value;
            }
        }

        public string RootDir
        {
            get
            {
                return this._TFTPSettings.RootDir;
            }

            set
            {
                this._TFTPSettings.RootDir = value;
            }
        }

        public string SelectedLanguage
        {
            get
            {
                return this._TFTPSettings.SelectedLanguage;
            }

            set
            {
                this._TFTPSettings.SelectedLanguage = value;
            }
        }

        /// <summary>
        /// Maps to IsReceiveAllowed, which CheckPermision tests for write requests.
        /// </summary>
        public bool ReceiveOnly
        {
            get
            {
                return this._TFTPSettings.IsReceiveAllowed;
            }
            set
            {
                this._TFTPSettings.IsReceiveAllowed = value;
            }
        }
        /// <summary>
        /// Maps to IsTransmitAllowed, which CheckPermision tests for read requests.
        /// </summary>
        public bool TransmitOnly
        {
            get
            {
                return this._TFTPSettings.IsTransmitAllowed;
            }
            set
            {
                this._TFTPSettings.IsTransmitAllowed = value;
            }
        }
        public bool AllowAllIP
        {
            get
            {
                return this._TFTPSettings.AllowAllIP;
            }
            set
            {
                this._TFTPSettings.AllowAllIP = value;
            }
        }
        /// <summary>
        /// Start addresses of the allowed ranges; CheckPermision pairs entry i here with entry i of
        /// EIPList.
        /// </summary>
        public ArrayList SIPList
        {
            get
            {
                return this._TFTPSettings.SIPList;
            }
            set
            {
                this._TFTPSettings.SIPList = value;
            }
        }

        public bool RenameExistingFiles
        {
            get
            {
                return this._TFTPSettings.RenameExistingFiles;
            }
            set
            {
                this._TFTPSettings.RenameExistingFiles = value;
            }
        }

        public bool ForceAsciiErrorMessages
        {
            get
            {
                return this._TFTPSettings.ForceAsciiErrorMessages;
            }
            set
            {
                this._TFTPSettings.ForceAsciiErrorMessages = value;
            }
        }

        public int Timeout
        {
            get
            {
                return this._TFTPSettings.Timeout;
            }
            set
            {
                this._TFTPSettings.Timeout = value;
            }
        }
        public int Retries
        {
            get
            {
                return this._TFTPSettings.Retries;
            }
            set
            {
                this._TFTPSettings.Retries = value;
            }
        }

        /// <summary>
        /// End addresses matched by index with SIPList, so the range check needs EIPList to have at
        /// least as many entries as SIPList.
        /// </summary>
        public ArrayList EIPList
        {
            get
            {
                return this._TFTPSettings.EIPList;
            }
            set
            {
                this._TFTPSettings.EIPList = value;
            }
        }

        public bool AllowDirectoryJunctions
        {
            get
            {
                return this._TFTPSettings.AllowDirectoryJunctions;
            }
            set
            {
                this._TFTPSettings.AllowDirectoryJunctions = value;
            }
        }

        #endregion

        #region LogStuff
        /// <summary>
        /// Every item goes into both lists under one lock on _LogContainer, the same lock
        /// GetLogItems takes, so a reader never sees one list updated without the other.
        /// </summary>
        private void AddLogItem(LogInfo logItem)
        {
            lock (this._LogContainer) { this._LogContainer.Add(logItem); this._LogContainerCache.Add(logItem); } // transfer threads add while remoting reads
        }

        /// <summary>
        /// With recentOnly true, returns and clears the items added since the last such call;
        /// otherwise returns a copy of the history and clears nothing. Either call may first trim
        /// the history.
        /// </summary>
        public LogInfo[] GetLogItems(bool recentOnly)
        {
            lock (this._LogContainer) while (true)
            {
                // Trimming starts only above MAX_LOG_ITEMS + 100 and cuts back to MAX_LOG_ITEMS:
                // with 1125 items, the 101 oldest are removed, leaving 1024, and at least 101 more
                // must arrive before the next trim. The loop then goes round once more and takes
                // the else branch.
                if (this._LogContainerCache.Count > TFTPSettings.MAX_LOG_ITEMS + 100)
                {
                    int numberToRemove = this._LogContainerCache.Count - TFTPSettings.MAX_LOG_ITEMS;
                    this._LogContainerCache.RemoveRange(0, numberToRemove);
                    GC.Collect();
                }
                else
                {
                    LogInfo[] items = null;
                    if (recentOnly) { items = this._LogContainer.ToArray(); }
                    else { items = this._LogContainerCache.ToArray(); }

                    if (recentOnly) { this._LogContainer.Clear(); }

                    return items;
                }
            }
        }
        #endregion



        #region Remotable Callbacks...

        /// <summary>
        /// The address range is checked first, so a prohibited address gets SuchIpIsProhibited
        /// whatever the operation; only then are read and write requests checked against the
        /// transmit and receive switches, and any other opcode passes once the address check
        /// passes.
        /// </summary>
        public SecurityCheckResults CheckPermision(int opCode, string ip)
        {
            __log.Info("Checking permission for IP " + ip + " opCode: " + opCode.ToString());
            bool found = false;

            // With AllowAllIP off the address must fall inside one configured range; an empty
            // SIPList leaves found false and refuses every address, and the scan stops at the
            // first matching range.
            if (!this._TFTPSettings.AllowAllIP)
            {
                for (int i = 0; i < this._TFTPSettings.SIPList.Count; i++)
                {
                    string sip = this._TFTPSettings.SIPList[i].ToString();
                    string eip = this._TFTPSettings.EIPList[i].ToString();
                    found = DataStorage.IPHelper.CompareIpWithIpRange(ip, sip, eip);
                    __log.Info(ip + " fits within " + sip + " and " + eip + ": " + found.ToString());
                    if (found)
                    {
                        break;
                    }
                }

                if (!found)
                {
                    __log.Info("returning SuchIpIsProhibited");
                    return SecurityCheckResults.SuchIpIsProhibited;
                }
            }

            // A read request makes the server send a file, so it depends on IsTransmitAllowed; a
            // write request depends on IsReceiveAllowed below.
            if ((opCode == (int)Packet.OpCodes.READ_REQUEST) && !this._TFTPSettings.IsTransmitAllowed)
            {
                __log.Info("returning ReceivingIsProhibited");
                return SecurityCheckResults.ReceivingIsProhibited;
            }

            if ((opCode == (int)Packet.OpCodes.WRITE_REQUEST) && !this._TFTPSettings.IsReceiveAllowed)
            {
                __log.Info("returning TransmittingIsProhibited");
                return SecurityCheckResults.TransmittingIsProhibited;
            }

            __log.Info("returning ActionsAreAllowed");
            return SecurityCheckResults.ActionsAreAllowed;
        }


        public void ReloadSettings()
        {
            this._TFTPSettings.ReloadSettings();
        }


        public void ApplySettings()
        {
            this._TFTPSettings.ApplySettings();
        }

        public bool Test()
        {
            return true;
        }

        /// <summary>
        /// Registers the channel and the tracking handler before marshaling this object as
        /// "TFTPServer.Instance", so the handler sees the marshal. If the connection pool cannot
        /// start, the cause goes to the event log and Start returns normally with remoting still
        /// active; any exception undoes the remoting registration and is rethrown.
        /// </summary>
        public void Start()
        {
            try
            {
                TranslationManager.TranslationHelper.ApplyLocalization(TranslationManager.TranslationHelper.LastAppliedThreadLocalization);
                __log.Info("Server Started...");
                StatStorage.WriteFromService("TFTP Server", "Start v" + _ver);

                ChannelServices.RegisterChannel(this._tcpChannel, false);

                TrackingServices.RegisterTrackingHandler(this._remObjTrackingHandler);
                RemotingServices.Marshal(this, "TFTPServer.Instance");

                if (this._connectionPool.CanStartService())
                {
                    this._connectionPool.StartService();
                }
                else
                {
                    // Only the part of UsedNIC before the first ':' is used, read as a
                    // comma-separated address list: a value "A,B:rest" gives a two-line cause, A
                    // then B. An empty first part keeps the resource text for no addresses.
                    string[] addresses = this.UsedNIC.Split(':');
                    string cause = TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_NoAddresses;
                    if (addresses[0].Length > 0)
                    {
                        cause = string.Join(Environment.NewLine, addresses[0].Split(','));
                    }
                    WriteToEventLog(string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerService_TFTPServer_UnableToBindFormatString, cause), EventLogEntryType.Error);
                }
            }
            catch (Exception e)
            {
                __log.Error("A critical error caught while starting the server", e);

                // The handler is unregistered before Disconnect, so its DisconnectedObject
                // callback cannot marshal the server again while it is being torn down.
                TrackingServices.UnregisterTrackingHandler(this._remObjTrackingHandler);
                RemotingServices.Disconnect(this);
                ChannelServices.UnregisterChannel(this._tcpChannel);

                __log.Info("Server Stopped.");

                throw;
            }

        }

        /// <summary>
        /// Stops the connection pool first, then tears down remoting; errors are logged and
        /// rethrown.
        /// </summary>
        public void Stop()
        {
            try
            {
                this._connectionPool.StopService();

                StatStorage.WriteFromService("TFTP Server", "End v" + _ver);

                // Same order as Start's failure path: unregistering the handler first keeps
                // DisconnectedObject from republishing the server during Disconnect.
                TrackingServices.UnregisterTrackingHandler(this._remObjTrackingHandler);
                RemotingServices.Disconnect(this);
                ChannelServices.UnregisterChannel(this._tcpChannel);

                __log.Info("Server Stopped.");
            }
            catch (Exception e)
            {
                __log.Error("A critical error caught while stopping the server", e);
                throw;
            }

        }

        /// <summary>
        /// Writes to the Windows event log and records the same text through StatStorage; Start
        /// uses it when binding fails.
        /// </summary>
        public void WriteToEventLog(string message, EventLogEntryType type)
        {
            _eventLog.WriteEntry(message, type);
            StatStorage.WriteFromService("TFTP Server", message);
        }

        /// <summary>
        /// Returning null gives the marshaled object an unlimited remoting lease, so remoting does
        /// not release the published server over time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Each entry records the transmission's peer endpoint, transfer mode and operation name
        /// together with the formatted message.
        /// </summary>
        public void WriteInfo(Transmission conn, string msg, params object[] args)
        {
            this.AddLogItem(new LogInfo(LogLevel.Info, conn.PeerEndPoint.ToString(), conn.TransferMode.ToString(), conn.Operation, string.Format(msg, args)));
        }

        public void WriteWarn(Transmission conn, string msg, params object[] args)
        {
            this.AddLogItem(new LogInfo(LogLevel.Warn, conn.PeerEndPoint.ToString(), conn.TransferMode.ToString(), conn.Operation, string.Format(msg, args)));
        }

        /// <summary>
        /// This overload skips string.Format, so braces in msg are stored as written; in the
        /// overloads with arguments, a stray brace makes string.Format throw.
        /// </summary>
        public void WriteError(Transmission conn, string msg)
        {
            this.AddLogItem(new LogInfo(LogLevel.Error, conn.PeerEndPoint.ToString(), conn.TransferMode.ToString(), conn.Operation, msg));
        }
        public void WriteError(Transmission conn, string msg, params object[] args)
        {
            this.AddLogItem(new LogInfo(LogLevel.Error, conn.PeerEndPoint.ToString(), conn.TransferMode.ToString(), conn.Operation, string.Format(msg, args)));
        }
        /// <summary>
        /// Used when only the request packet is at hand; any opcode other than READ_REQUEST is
        /// labelled "PUT".
        /// </summary>
        public void WriteError(RequestPacket packet, string msg)
        {
            this.AddLogItem(new LogInfo(LogLevel.Error, packet.Sender.ToString(), packet.TransferMode.ToString(),
                            packet.OpCode == Packet.OpCodes.READ_REQUEST ? "GET" : "PUT",
                            msg));
        }
        public void WriteError(RequestPacket packet, string msg, params object[] args)
        {
            this.AddLogItem(new LogInfo(LogLevel.Error, packet.Sender.ToString(), packet.TransferMode.ToString(),
                            packet.OpCode == Packet.OpCodes.READ_REQUEST ? "GET" : "PUT",
                            string.Format(msg, args)));
        }

        #endregion

        #region Tracking Stuff

        /// <summary>
        /// Tracking handlers are notified for objects marshaled, unmarshaled or disconnected
        /// anywhere in the application domain, not only for this server. On a disconnect or
        /// unmarshal it marshals Current again under "TFTPServer.Instance", so that URI keeps
        /// pointing at the server.
        /// </summary>
        private class TFTPServerTrackingHandler : ITrackingHandler
        {
            public TFTPServerTrackingHandler()
            {
            }

            #region ITrackingHandler Members

            public void DisconnectedObject(object obj)
            {
                TFTPServer.__log.InfoFormat("{0}, hash {1} was disconnected.", obj, obj.GetHashCode());
                RemotingServices.Marshal(TFTPServer.Current, "TFTPServer.Instance");
            }

            public void MarshaledObject(object obj, ObjRef or)
            {
                TFTPServer.__log.InfoFormat("{0}, hash {1} was marshaled.", obj, obj.GetHashCode());
            }

            public void UnmarshaledObject(object obj, ObjRef or)
            {
                TFTPServer.__log.InfoFormat("{0}, hash {1} was unmarshaled.", obj, obj.GetHashCode());
                RemotingServices.Marshal(TFTPServer.Current, "TFTPServer.Instance");
            }
            #endregion
        }

        #endregion
    }
}
