/*
 * Accepts incoming TFTP read and write requests, screens each sender, and hands each accepted
 * request to a pooled Connection that carries a Transmission. StartService resolves the configured
 * binding addresses, opens one listening Connection per address and starts the timers.
 * ProcessPacket gets each request together with the connection it arrived on, and runs three steps
 * in order: the block-list check, the permission check, and acquiring a pooled connection. Refused
 * requests are counted per sender IP string, and a sender that reaches the bad-request limit or
 * holds too many live connections is blocked for a timed period. Timer callbacks, ProcessPacket
 * and Dispose are all synchronized on the pool instance, so none of them overlap. Dispose sets the
 * connection list to null, and UtilizeTimerTick and ProcessPacket treat that as shutdown.
 */
using System;
using System.Net;
using System.Timers;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ValteMex.Logging;

using TFTPServer.Service.PacketParser;

using DataStorage;

using System.Diagnostics;
using TFTPServerStringResources;

using TranslationManager;

using System.Text;

namespace TFTPServer.Service
{
    public class ConnectionPool : IDisposable
    {
        #region members

        /// <summary>
        /// Holds the per-transfer connections. Disposed entries stay in the list and can be handed
        /// out again by AcquireConnection. Dispose sets the field to null, and other methods use
        /// that null as the shutdown marker.
        /// </summary>
        private List<Connection> connections = new List<Connection>();
        /// <summary>
        /// Holds the listening connections, one per bound address, created by StartService. They
        /// are kept out of the pool list, so AcquireConnection never hands them out.
        /// </summary>
        private List<Connection> mainPortConnections;

        private static readonly Log _log = new Log();

        /// <summary>
        /// Drives Utilize every second. It is stopped during each run and restarted afterwards.
        /// </summary>
        private System.Timers.Timer         timerConnectionCleaner;
        /// <summary>
        /// Expires blocks. It is started only when a host gets blocked, and each tick restarts it
        /// only while blocked hosts remain.
        /// </summary>
        private System.Timers.Timer timerDoSAttackerCleaner;
        /// <summary>
        /// Wipes all bad-request counters once its interval passes, then stays stopped until a
        /// sender without a counter is refused again.
        /// </summary>
        private System.Timers.Timer badRequestLimitCleaner;

        /// <summary>
        /// Created lazily by ActiveTransmissions. Transmission adds and removes itself here under
        /// its own static lock.
        /// </summary>
        private List<Transmission> activeTransmissions;
        
        /// <summary>
        /// Blocked senders, keyed by IP string and mapped to the time they were blocked.
        /// ProcessPacket drops every request from a listed IP without sending any reply.
        /// </summary>
        private Dictionary<string, DateTime> DoSAttackersList = new Dictionary<string, DateTime>();
        /// <summary>
        /// Refused-request count per sender IP string. The 60-second timer clears it as a whole
        /// rather than entry by entry.
        /// </summary>
        private Dictionary<string, int> BadRequestDoSAttackersList = new Dictionary<string, int>();

        #endregion

        #region tftp dos protection const

        // We dont need to check CleanUpConnections so frequently. 1 second interval is more then enaught.
        private const int ConnectionCleanerTimeout = 1000;

        // If we have 100 wrong requests from host within 60 secconds 
        // we gona set host as a potencial DoS attacker
        private const int BadDoSAttackerTimeout = (60) * 1000;
        /// <summary>
        /// Example: a sender's first refusal stores 1 and each later one adds 1. The 100th refusal
        /// inside one counting window blocks the sender instead of storing 100.
        /// </summary>
        private const int BadRequestLimit = 100;

        // If host is set as a DoS attacker we gona exclude him from white list 
        // on next 300 secconds
        private const int DoSAttackerTimeout = (60 * 5) * 1000;

        /// <summary>
        /// Blocking happens only when a sender already holds more than this many live connections,
        /// so at 101 or more.
        /// </summary>
        private const int AmountOfPeerConnectionsAllowed = 100;

        #endregion

        #region methods


        /// <summary>
        /// True when the configured NIC setting resolves to at least one local address.
        /// StartService runs the same lookup again on its own.
        /// </summary>
        public bool CanStartService()
        {
            return GetBindingAddresses().Count > 0;
        }

        /// <summary>
        /// Created on first access without a lock here. The Transmission methods that touch this
        /// list hold their shared static lock.
        /// </summary>
        public List<Transmission> ActiveTransmissions
        {
            get
            {
                if (activeTransmissions == null)
                {
                    activeTransmissions = new List<Transmission>();
                }
                return activeTransmissions;
            }
        }

        public void StartService()
        {
            _log.Info("Starting service...");
            
            // Each address gets its own listening connection. A bind failure only adds a warning,
            // so the remaining addresses can still open.
            mainPortConnections = new List<Connection>();
            List<string> warnings = new List<string>();
            List<System.Net.IPAddress> bindingAddresses = GetBindingAddresses( );
            foreach (System.Net.IPAddress bindingAddress in bindingAddresses)
            {
                try
                {
                    Connection con = new Connection(this, bindingAddress, true, bindingAddress.AddressFamily);
                    con.DoBeginReceive();
                    mainPortConnections.Add(con);
                }
                catch (Exception e)
                {
                    warnings.Add(string.Format(TFTPServerStrings.TFTPServerService_ConnectionPool_UnableToBindFormatString,
                                                bindingAddress.ToString(), e.ToString()));
                }
            }

            // Warnings are written only when at least one bind succeeded. If none did, a single
            // error entry takes their place.
            if (mainPortConnections.Count == 0)
            {
                TFTPServer.Current.WriteToEventLog(TFTPServerStrings.TFTPServerService_ConnectionPool_UnableToBindAny, EventLogEntryType.Error);
            }
            else
            {
                foreach (string warning in warnings)
                {
                    TFTPServer.Current.WriteToEventLog(warning, EventLogEntryType.Warning);
                }
                StringBuilder infoMsg = new StringBuilder(TFTPServerStrings.TFTPServerService_ConnectionPool_BindFollowing 
                                                            + Environment.NewLine);
                foreach( System.Net.IPAddress address in bindingAddresses )
                {
                    infoMsg.Append(address.ToString() + Environment.NewLine);
                }
                TFTPServer.Current.WriteToEventLog(infoMsg.ToString(), EventLogEntryType.Information );
            }
    
            // The timers are created and started whether or not any address was bound.
            timerConnectionCleaner = new System.Timers.Timer(ConnectionCleanerTimeout);
            timerConnectionCleaner.Elapsed += new ElapsedEventHandler(UtilizeTimerTick);
            timerConnectionCleaner.Start();

            badRequestLimitCleaner = new System.Timers.Timer(BadDoSAttackerTimeout);
            badRequestLimitCleaner.Elapsed += new ElapsedEventHandler(BadRequestAttackerCleaner);
            badRequestLimitCleaner.Start();

            // This timer is created but not started here. It is started later, the first time a
            // host is blocked.
            timerDoSAttackerCleaner = new System.Timers.Timer(DoSAttackerTimeout);
            timerDoSAttackerCleaner.Elapsed += new ElapsedEventHandler(DoSAttackerCleanerTick);

            _log.Info("Service started.");
        }

        #region Dos prevention

        /// <summary>
        /// This method gets all IP addresses that are declared for tftp to bind. It filter them from all local ip's
        /// with masks set in the config or it binds to any address if nothing is set. With the "First" option
        /// only the first matching address is used.
        /// </summary>
        /// <returns>list of declared ip's for tftp to bind</returns>
        private List<IPAddress> GetBindingAddresses( )
        {
            // The setting is a comma-separated list of subnets (address/prefix), plain addresses
            // or Any, optionally ended by a colon and an option such as First. An empty setting
            // means Any.
            string usedNic = TFTPServer.Current.UsedNIC;
            string option = string.Empty;
            if (string.IsNullOrEmpty(usedNic))
            {
                usedNic = "Any";
            }

            // The split on ':' is only used to find a trailing option. IPv6 addresses also contain
            // colons, so the last piece counts as an option only if it is First or
            // IPHelper.IsBindingOption accepts it.
            string[] nicParts = usedNic.Split(new char[] { ':' });
            bool firstOnly = false;
            if (nicParts.Length >= 2)
            {
                option = nicParts[nicParts.Length - 1];
                if (option.Equals("First"))
                {
                    firstOnly = true;
                }
                else if (!IPHelper.IsBindingOption(option))
                {
                    option = string.Empty; // the last part of an IPv6 address, no option
                }
            }
            int optionStart = usedNic.IndexOf(option) - 1;
            string subnetsStr = optionStart >= 0 ? usedNic.Remove(optionStart) : usedNic;

            // Dns.GetHostEntry with an empty name resolves the local host. Subnet and
            // plain-address entries can therefore only select this machine's own addresses.
            List<IPAddress> hostEntryAddresses = new List<IPAddress>(Dns.GetHostEntry(string.Empty).AddressList);
            List<IPAddress> bindingAddresses = new List<IPAddress>();
            foreach (string subnet in subnetsStr.Split(new char[] { ',' }))
            {
                string[] parts = subnet.Trim().Split(new char[] { '/' });
                if (parts.Length == 2)
                {
                    int range;
                    IPAddress parsedAddress;
                    // The prefix length is checked against 32 for IPv4 and 128 for IPv6. An entry
                    // that is out of range or cannot be parsed is skipped without any report.
                    int maxRange = 32;
                    if (IPAddress.TryParse(parts[0], out parsedAddress))
                    {
                        if (parsedAddress.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            maxRange = 128;
                        }
                    }
                    if (int.TryParse(parts[1], out range) && (range >= 0 && range <= maxRange))
                    {
                        if (IPAddress.TryParse(parts[0].Trim(), out parsedAddress))
                        {
                            // Every local address that IPHelper.BelongsToSubnet accepts for this
                            // prefix is added, so one subnet entry can yield several addresses.
                            foreach (IPAddress dnsAddress in hostEntryAddresses)
                            {
                                if (IPHelper.BelongsToSubnet(dnsAddress, parsedAddress, range))
                                {
                                    bindingAddresses.Add(dnsAddress);
                                }
                            }
                        }
                    }
                    // An entry containing exactly one slash never falls through to the Any or
                    // plain-address checks, even when it fails to parse.
                    continue;
                }

                // Any discards the addresses collected from earlier entries and ends the loop, so
                // entries after it are ignored. IPv6Any is added only when the OS supports IPv6.
                if (subnet.Trim().Equals("Any"))
                {
                    bindingAddresses.Clear();
                    bindingAddresses.Add(IPAddress.Any);
                    if (Socket.OSSupportsIPv6)
                    {
                        bindingAddresses.Add(IPAddress.IPv6Any);
                    }
                    break;
                }
                else
                {
                    IPAddress parsedAddress;
                    // A plain address is used only if it is one of the local host's addresses; any
                    // other address is dropped without a warning.
                    if (IPAddress.TryParse(subnet.Trim(), out parsedAddress))
                    {
                        if (hostEntryAddresses.Contains(parsedAddress))
                        {
                            bindingAddresses.Add(parsedAddress);
                        }
                    }
                }
            }

            // First keeps only the earliest match in entry order. Combined with Any, this keeps
            // IPAddress.Any and drops IPv6Any.
            if (firstOnly && bindingAddresses.Count > 1)
            {
                bindingAddresses.RemoveRange(1, bindingAddresses.Count - 1);
            }
            return bindingAddresses;
        }

        [MethodImpl( MethodImplOptions.Synchronized )]
        private void BadRequestAttackerCleaner(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks run on thread-pool threads, so the last applied localization is set
            // on this thread before any localized text is used.
            TranslationHelper.ApplyLocalization(TranslationHelper.LastAppliedThreadLocalization);

            // The timer stays stopped after this tick. The next counting window starts only when
            // AddToBadRequest stores a new sender.
            badRequestLimitCleaner.Stop();
            if (BadRequestDoSAttackersList.Count == 0)
            {
                return;
            }

            // All counters are dropped together. A sender refused 99 times just before the tick
            // starts again from zero.
            BadRequestDoSAttackersList.Clear();
        }

         [MethodImpl( MethodImplOptions.Synchronized )]
        private void DoSAttackerCleanerTick(object sender, ElapsedEventArgs e)
        {
            TranslationHelper.ApplyLocalization(TranslationHelper.LastAppliedThreadLocalization);

            // The timer is stopped for the sweep and restarted at the end only while blocked hosts
            // remain.
            timerDoSAttackerCleaner.Stop();
            if (DoSAttackersList.Count == 0)
            {
                return;
            }

            // The loop iterates over a copy because entries are removed from the dictionary inside
            // it.
            Dictionary<string, DateTime> dosAttackers
                = new Dictionary<string,DateTime>(DoSAttackersList);
            foreach (KeyValuePair<string, DateTime> dosAttacker in dosAttackers)
            {
                // Example: a host blocked 200 seconds into the timer's period is only 100 seconds
                // old at this tick. It stays listed until the next tick about 300 seconds later,
                // so a block lasts from about 300 to nearly 600 seconds.
                double elapsedTimeFromStart = (DateTime.Now - dosAttacker.Value).TotalMilliseconds;
                if (elapsedTimeFromStart > DoSAttackerTimeout)
                {
                    _log.DebugFormat("Removing host {0} from DoS attackers list.", dosAttacker.Key);
                    DoSAttackersList.Remove(dosAttacker.Key);
                }
            }

            if (DoSAttackersList.Count == 0)
            {
                return;
            }

            timerDoSAttackerCleaner.Start();
        }

        private bool IsClientPermittedToConnect(RequestPacket packet)
        {
            // The permission check takes the opcode number and the sender's IP string. Each of the
            // three refusal results is written through WriteError and counted toward blocking.
            SecurityCheckResults accessResult
                = TFTPServer.Current.CheckPermision((UInt16)packet.OpCode, packet.Sender.Address.ToString());
            switch (accessResult)
            {
                case SecurityCheckResults.ActionsAreAllowed:
                    return true;
                case SecurityCheckResults.ReceivingIsProhibited:
                    TFTPServer.Current.WriteError(packet, TFTPServerStrings.TFTPServerService_ConnectionPool_NoGet);
                    AddToBadRequest(packet);
                    return false;
                case SecurityCheckResults.TransmittingIsProhibited:
                    TFTPServer.Current.WriteError(packet, TFTPServerStrings.TFTPServerService_ConnectionPool_NoPut);
                    AddToBadRequest(packet);
                    return false;
                case SecurityCheckResults.SuchIpIsProhibited:
                    TFTPServer.Current.WriteError(packet, TFTPServerStrings.TFTPServerService_ConnectionPool_NotAllowedIp);
                    AddToBadRequest(packet);
                    return false;
                // Any other result refuses the request without counting it.
                default:
                    break;
            }
            return false;
        }

        private void AddToBadRequest(RequestPacket packet)
        {
            string ip = packet.Sender.Address.ToString();
            if (BadRequestDoSAttackersList.ContainsKey(ip))
            {
                int badRequests = BadRequestDoSAttackersList[ip] + 1;
                // When the limit is reached, the host is blocked and its counter keeps its
                // previous value. While the host is listed, ProcessPacket drops its requests
                // before the permission check can call this method again.
                if (badRequests >= BadRequestLimit)
                {
                    DoSAttackersList.Add(ip, DateTime.Now);
                    TFTPServer.Current.WriteError(
                        packet,  TFTPServerStrings.TFTPServerService_ConnectionPool_TransmissionRejected + TFTPServerStrings.TFTPServerService_ConnectionPool_HostAsDoSAtacker );
                    _log.Info(DateTime.Now.ToShortTimeString() + " ####Blocked: " + ip);
                    // The expiry timer is started only if it is idle, so a period already running
                    // keeps its schedule.
                    if (!timerDoSAttackerCleaner.Enabled)
                    {
                        timerDoSAttackerCleaner.Start();
                    }
                    return;
                }
                BadRequestDoSAttackersList[ip] = badRequests;
                return;
            }
            // A sender's first refusal opens a counting window if none is running. A window
            // already in progress keeps its original end.
            BadRequestDoSAttackersList.Add(ip, 1);
            if (!badRequestLimitCleaner.Enabled)
            {
                badRequestLimitCleaner.Start();
            }
        }

        private bool IsClientADosAttacker(RequestPacket packet)
        {
            _log.DebugFormat("Checking whether the host {0} is a DoS attacker.", packet.Sender.Address);
            if (DoSAttackersList.ContainsKey(packet.Sender.Address.ToString()))
            {
                _log.DebugFormat("Host {0} is a attacker. It has been found in DoS attackers list.", packet.Sender.Address);
                return true;
            }

            // Counts the live pool connections whose peer address, or recorded InitializerIp,
            // matches the sender.
            int activeConnectionFromSameHost = 0;
            foreach (Connection connection in connections)
            {
                if (IsPacketFromConnectionStartPoint(connection, packet))
                {
                    activeConnectionFromSameHost++;
                }
            }
            _log.DebugFormat("For host found {0} active connections.", activeConnectionFromSameHost);

            // The request that finds 101 or more matching connections blocks the host and tears
            // down those connections.
            if (activeConnectionFromSameHost > AmountOfPeerConnectionsAllowed)
            {
                DoSAttackersList.Add(packet.Sender.Address.ToString(), DateTime.Now);
                TFTPServer.Current.WriteError(
                    packet, TFTPServerStrings.TFTPServerService_ConnectionPool_TransmissionRejected + TFTPServerStrings.TFTPServerService_ConnectionPool_HostAsDoSAtacker );
                if (!timerDoSAttackerCleaner.Enabled)
                {
                    timerDoSAttackerCleaner.Start();
                }

                _log.DebugFormat("Host {0} is a attacker.", packet.Sender.Address);
                // Matching connections are disposed in the first loop and removed in a second one,
                // because removing items from the list while enumerating it would throw.
                List<Connection> connectionsToBeDisposed = new List<Connection>(connections.Count);
                foreach (Connection connection in connections)
                {
                    if (IsPacketFromConnectionStartPoint(connection, packet))
                    {
                        connection.Dispose();
                        connectionsToBeDisposed.Add(connection);
                    }
                }
                foreach (Connection connection in connectionsToBeDisposed)
                {
                    connections.Remove(connection);
                }

                return true;
            }

            _log.DebugFormat("Host {0} isn't a attacker.", packet.Sender.Address);
            return false;
        }

        private bool IsPacketFromConnectionStartPoint(Connection conn, RequestPacket packet)
        {
            // Null or disposed entries never count toward a host.
            if (conn == null || conn.IsDisposed)
            {
                return false;
            }

            // A connection with a transmission is matched by its peer address. A connection
            // without one is matched by the InitializerIp that AcquireConnection records on
            // rejection.
            if (conn.Transmission != null)
            {
                if (conn.Transmission.PeerEndPoint.Address.ToString() == packet.Sender.Address.ToString())
                {
                    return true;
                }
            }
            else if (!string.IsNullOrEmpty(conn.InitializerIp))
            {
                if (conn.InitializerIp == packet.Sender.Address.ToString())
                {
                    return true;
                }
            }
            else
            {
                // An entry with neither a transmission nor an InitializerIp is disposed here, as a
                // side effect of counting.
                conn.Dispose();
            }

            return false;
        }

        #endregion

        [MethodImpl( MethodImplOptions.Synchronized )]
        private void UtilizeTimerTick(object state, ElapsedEventArgs e)
        {
            TranslationHelper.ApplyLocalization(TranslationHelper.LastAppliedThreadLocalization);
            // Dispose nulls both connections and this timer, so this check stops a tick that was
            // already waiting from touching either.
            if (connections == null) return; // disposed
            // Stopping the timer keeps Elapsed from queuing more ticks while Utilize runs. The
            // next tick comes a full second after each run ends.
            timerConnectionCleaner.Stop();
            Utilize();
            timerConnectionCleaner.Start();
        }

        private void Utilize()
        {
            using (_log.Block())
            {
                if (connections.Count == 0)
                {
                    return;
                }

                int freeCount = 0;
                // Iterates over an array copy, so the loop does not depend on the pool list
                // staying unchanged.
                foreach (Connection connection in connections.ToArray())
                {
                    // Each connection that returns true is counted as free, and the rest as
                    // occupied. For example, 5 pooled connections with 2 returning true log 2 free
                    // and 3 occupied.
                    if (connection.Utilize())
                        freeCount++;
                }

                if (freeCount > 0)
                {
                    _log.InfoFormat("In connection pool there are {0} free connections and {1} occupied connection",
                                        freeCount, connections.Count - freeCount);

                    // A full collection with a wait for pending finalizers runs only when at least
                    // one connection was free.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        private Connection AcquireConnection(AddressFamily addressFamily)
        {
            Connection acquired = null;
            int inProcessing = 0;
            int availableCount = 0;
            _log.DebugFormat("Connections in processing {0}", connections.Count);

            // The scan keeps the last disposed entry it meets as the one to reuse. Every disposed
            // entry of the wrong address family that it passes is recreated for the requested
            // family.
            foreach (Connection conn in connections)
            {
                if (conn.IsDisposed)
                {
                    acquired = conn;

                    if (acquired.LocalEndpoint.AddressFamily != addressFamily)
                    {
                        acquired.Recreate(addressFamily);
                    }

                    availableCount++;
                }
                else
                {
                    inProcessing++;
                }

                string peerEndPoint = string.Empty;
                if (conn.Transmission != null && conn.Transmission.PeerEndPoint != null)
                {
                    peerEndPoint = conn.Transmission.PeerEndPoint.ToString();
                }
                _log.DebugFormat("Connection:{0}, Is disposed: {1}, PeerEndPoint: {2}", conn, conn.IsDisposed, peerEndPoint);
            }

            if (acquired == null)
            {
                // The limit applies only when nothing is reusable. With
                // MAX_SIMULTANEOUS_CONNECTIONS live connections, a new request throws
                // TFTPException, which the callers turn into an error reply.
                if (inProcessing >= TFTPSettings.MAX_SIMULTANEOUS_CONNECTIONS)
                {
                    _log.WarnFormat("Too many simultaneous connections({0}).", inProcessing);
                    throw new TFTPException(TFTPServerStrings.TFTPServerService_ConnectionPool_TooManyConnections);
                }

                // The new connection joins the pool at once, before any transmission is attached
                // to it.
                acquired = new Connection(this, addressFamily);
                connections.Add(acquired);

                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("New connection {0} has been created. Currently there are {1} connection(s) alive.",
                        acquired, ++inProcessing);
                }
            }
            else
            {
                // Example: with 3 pooled connections, 2 live and 1 disposed, this logs 0 available
                // and 3 alive.
                _log.DebugFormat("Allocated connection {0} from {1} available connections. Currently there are {2} connection alive.",
                        acquired, --availableCount, ++inProcessing);
            }

            return acquired;
        }

        private Connection AcquireConnection(RequestPacket packet)
        {
            Connection acquired = null;
            try
            {
                using (_log.Block())
                {
                    // The connection is taken first, so a failure here and a failure in the
                    // transmission's constructor both land in the same catch.
                    acquired = AcquireConnection(packet.Sender.AddressFamily);

                    Transmission transmission;
                    // READ_REQUEST maps to TransmissionGet and WRITE_REQUEST to TransmissionPut.
                    // Any other opcode throws ArgumentException, which this catch does not handle.
                    switch (packet.OpCode)
                    {
                        case Packet.OpCodes.READ_REQUEST:
                            transmission = new TransmissionGet(this, packet);
                            break;
                        case Packet.OpCodes.WRITE_REQUEST:
                            transmission = new TransmissionPut(this, packet);
                            break;
                        default:
                            throw new ArgumentException(TFTPServerStrings.TFTPServerService_ConnectionPool_WrongPacketType);
                    }

                    _log.InfoFormat("Beginning processing {0} request from {1}, file name: {2}, transfer mode: {3}, ",
                         transmission.Operation, packet.Sender, TFTPUtils.String.Trim(packet.FileName, 256), packet.TransferMode);
                    // The transmission is attached only after its constructor has validated and
                    // resolved the file name.
                    acquired.Transmission = transmission;
                    return acquired;
                }
            }
            catch (TFTPException)
            {
                // acquired is null when the pool limit threw. A live connection records the sender
                // IP as InitializerIp, so it still counts against that host in the block check. A
                // disposed connection is taken out of the pool.
                if (acquired != null)
                {
                    if (!acquired.IsDisposed)
                    {
                        acquired.InitializerIp = packet.Sender.Address.ToString();
                    }
                    else
                    {
                        connections.Remove( acquired );
                    }
                }
                _log.InfoFormat("Rejecting new connection from {0}.", packet.Sender);
                // The exception is rethrown so ProcessPacket can send its message to the peer.
                throw;
            }
        }
        

        public void StopService()
        {
            Dispose();
        }

        [MethodImpl( MethodImplOptions.Synchronized )]
        public void Dispose()
        {
            // The timers are stopped and released before the connections are disposed.
            if (timerConnectionCleaner != null)
            {
                timerConnectionCleaner.Stop();
                timerConnectionCleaner.Dispose();
                timerConnectionCleaner = null;
            }
            if (timerDoSAttackerCleaner != null)
            {
                timerDoSAttackerCleaner.Stop();
                timerDoSAttackerCleaner.Dispose();
                timerDoSAttackerCleaner = null;
            }
            if (badRequestLimitCleaner != null)
            {
                badRequestLimitCleaner.Stop();
                badRequestLimitCleaner.Dispose();
                badRequestLimitCleaner = null;
            }
            if (connections != null)
            {
                foreach (Connection connection in connections)
                {
                    if (connection != null)
                    {
                        connection.Dispose();
                    }
                }
                // Null, rather than an empty list, is what UtilizeTimerTick and ProcessPacket
                // check to detect disposal.
                connections = null;
            }
            if (mainPortConnections != null)
            {
                // The listening connections are disposed and removed one at a time from the front.
                // The list ends up empty, so a second Dispose call finds nothing left to do.
                while (mainPortConnections.Count > 0)
                {
                    Connection mainConnection = mainPortConnections[0];
                    if (mainConnection != null)
                    {
                        mainConnection.Dispose();
                    }
                    mainPortConnections.RemoveAt(0);
                }
            }
        }

        [MethodImpl( MethodImplOptions.Synchronized )]
        public void ProcessPacket(RequestPacket packet, Connection receiver)
        {
            using (_log.Block())
            {
                // Requests that arrive after Dispose are ignored.
                if (connections == null) return; // disposed
                _log.DebugFormat("Processing {0}", packet);
                // The block check runs before the permission check, so a blocked host gets no
                // reply and adds no more bad requests.
                if (IsClientADosAttacker(packet))
                {
                    _log.InfoFormat( "Declined request from {0}. Remote host considered as DoS Attacker", packet.Sender  );
                    return;
                }

                // A refused request is answered through the listening connection it arrived on,
                // because no pooled connection exists for it.
                if (!IsClientPermittedToConnect(packet))
                {
                    receiver.Send(
                        ErrorPacket.CreateOutgoingPacket(TFTPErrors.ACCESS_VIOLATION, TFTPServerStrings.TFTPServerService_ConnectionPool_ConnectionProhibited), packet.Sender);
                    _log.InfoFormat("Declined request from {0}", packet.Sender);
                    return;
                }

                Connection connection = null;
                try
                {
                    connection = AcquireConnection(packet);
                    connection.DoBeginReceive();
                }
                catch (TFTPException e)
                {
                    // connection is set only if AcquireConnection returned. This branch therefore
                    // disposes it only when DoBeginReceive threw.
                    if (connection != null)
                    {
                        connection.Dispose();
                    }

                    TFTPServer.Current.WriteError(packet, e.Message);
                    // The error goes out through receiver because the request has no working
                    // pooled connection.
                    receiver.Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.NOT_DEFINED_SEE_ERROR_MESSAGE, e.Message), packet.Sender);
                    _log.InfoFormat("Bad connection{0}, exception {1}", packet.Sender, e.Message);
                    // Utilize runs right away, so connections left over from the failure are
                    // checked without waiting for the timer.
                    Utilize();
                }
            }
        }

        #endregion
    }
}
