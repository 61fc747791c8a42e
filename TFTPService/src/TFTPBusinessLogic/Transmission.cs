/*
 * Forms the base for one TFTP transfer with a single peer. The constructor checks the requested
 * file name and resolves it under the server root. Begin(Connection) attaches the connection and
 * starts the subclass, and ProcessPacket passes matching DATA, ACK and ERROR packets to the
 * subclass handlers. Send records each outgoing packet and its time. Utilize compares the time
 * since that send with the timeout, resends the packet, and gives up after the configured number
 * of retries. Dispose clears the connection, which is what IsDisposed reports, and removes the
 * transfer from the pool's shared ActiveTransmissions list under one static lock.
 */
using System;
using System.Net;
using System.IO;

using System.Text.RegularExpressions;

using TFTPServer.Service.PacketParser;
using System.Collections.Generic;

using ValteMex.Logging;
using System.Runtime.CompilerServices;
using TFTPServerStringResources;

using TranslationManager;

namespace TFTPServer.Service
{
    public abstract class Transmission : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Set in Begin(Connection) and cleared by Dispose. Null means disposed for IsDisposed,
        /// Send and Utilize.
        /// </summary>
        private Connection connection;
        /// <summary>
        /// Fixed from the first request's sender. Only packets from exactly this address and port
        /// are processed.
        /// </summary>
        private readonly IPEndPoint peerEndPoint;

        private static readonly Log _log = new Log();
        private static Regex fileNameChecker = new Regex(fileNameRegExPattern);

        /// <summary>
        /// Rejects a name that is empty or contains a forward slash, double quote, colon, asterisk,
        /// question mark, angle bracket or pipe. Backslashes pass, and the constructor turns them
        /// into directory separators.
        /// </summary>
        private const string fileNameRegExPattern = @"^[^/"":*?<>|]+$";

        #endregion

        #region Protected Members

        /// <summary>
        /// After construction this holds the full path under the server root.
        /// GetActiveTransmissions compares it across transfers, ignoring case.
        /// </summary>
        protected string fileName;
        /// <summary>
        /// Defaults to 512. The constructor replaces it with the request's BlockSize when one is
        /// given.
        /// </summary>
        protected readonly Int32 blockSize = 512;
        protected readonly TransferMode transferMode;
        /// <summary>
        /// Seconds without a reply before Utilize resends. The request's Timeout is used when
        /// present, otherwise the server's Timeout.
        /// </summary>
        protected readonly Int32 timeout = 16;
        protected ConnectionPool parentConnectionPool;
    
        #endregion

        #region Private methods

        /// <summary>
        /// The packet that SendPreviousChunk repeats. Every fresh Send overwrites it.
        /// </summary>
        private OutgoingPacket lastPacketSent;

        /// <summary>
        /// Kept only until Begin(Connection) passes it to the subclass Begin and clears it.
        /// </summary>
        private RequestPacket firstPacket;

        private DateTime lastTimeSent;
        /// <summary>
        /// Resends since the last fresh Send. Send resets it to zero and SendPreviousChunk adds
        /// one.
        /// </summary>
        private int countOfRetries;

        #endregion

        #region Abstract methods ( protected )

        public abstract void Begin(RequestPacket firstPacket);

        public abstract string Operation { get; }

        protected abstract void ProcessDataPacket(DataPacket packet);
        protected abstract void ProcessErrorPacket(ErrorPacket packet);
        protected abstract void ProcessAcknowledgePacket(AcknowledgePacket packet);
        protected abstract void OnDispose();

        #endregion

        #region Properties

        public TransferMode TransferMode
        {
            get
            {
                return transferMode;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
        }

        #region DONT USE ( private )

        private bool VerifyUnderRoot(String filename, String root)
        {
            string newpath = null;
            string rootPath = null;
            try
            {
                // Compares the file's directory, not the file itself, with the root. Both paths
                // are made absolute first, so dot-dot segments are resolved. A path that cannot be
                // resolved fails the check.
                newpath = Path.GetDirectoryName(Path.GetFullPath(filename));
                rootPath = Path.GetFullPath(String.IsNullOrEmpty(root) ? "." : root);
            }
            catch (Exception)
            {
                return false;
            }
            if (newpath == null || rootPath == null)
            {
                return false;
            }
            // Both sides get a trailing separator, so a root of C:\tftp does not match a directory
            // C:\tftp2.
            if (newpath.Substring(newpath.Length - 1) != Path.DirectorySeparatorChar.ToString())
            {
                newpath += Path.DirectorySeparatorChar;
            }
            if (rootPath.Substring(rootPath.Length - 1) != Path.DirectorySeparatorChar.ToString())
            {
                rootPath += Path.DirectorySeparatorChar;
            }

            // Example: root C:\tftp and file C:\tftp\sub\a.bin give C:\tftp\ and C:\tftp\sub\. The
            // first 8 characters match ignoring case, so the check passes.
            if (rootPath.Length <= newpath.Length)
            {
                return String.Compare(newpath.Substring(0, rootPath.Length), rootPath, true) == 0;
            }
            else
            {
                return false;
            }
        }

        #endregion

        protected List<Transmission> GetActiveTransmissions()
        {
            List<Transmission> result = new List<Transmission>();
            // The lock is held for the scan because AddActiveTransmission and
            // RemoveActiveTransmission change the same list under it.
            lock (transmissionLock)
            {
                foreach (Transmission transmission in parentConnectionPool.ActiveTransmissions)
                {
                    // Collects other write transfers to the same resolved path. The caller's own
                    // entry and all read transfers are skipped.
                    if (transmission == this || !(transmission is TransmissionPut))
                    {
                        continue;
                    }

                    if (transmission.FileName.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(transmission);
                    }
                }
            }
            return result;
        }

        #endregion

        #region constructor
        private static readonly object transmissionLock = new object(); // the pool's list is shared by all transmissions

        #region constructors

        protected Transmission(ConnectionPool parentConnectionPool, RequestPacket firstPacket) 
        {
            peerEndPoint = firstPacket.Sender;
            this.firstPacket = firstPacket;
            this.parentConnectionPool = parentConnectionPool;

            // A name that fails the pattern is rejected before any path is built.
            if (fileNameChecker.IsMatch(firstPacket.FileName))
            {
                bool pathOk = false;
                try
                {
                    // Backslashes in the request become the platform separator before the name is
                    // joined with RootDir.
                    fileName = Path.Combine(TFTPServer.Current.RootDir, firstPacket.FileName.Replace('\\', Path.DirectorySeparatorChar));
                    pathOk = VerifyUnderRoot(fileName, TFTPServer.Current.RootDir);
                    // When junctions are not allowed, every directory along the requested path is
                    // also checked for a reparse point.
                    if (!TFTPServer.Current.AllowDirectoryJunctions)
                    {
                        pathOk = pathOk && !HasJunctionInPath(firstPacket.FileName);
                    }
                }
                catch (Exception e)
                {
                    // Any exception while building or checking the path leaves pathOk false. The
                    // request is then treated like a path outside the root.
                    _log.Warn("Exception parsing file path \"" + firstPacket.FileName + "\".", e);
                }

                if (!pathOk)
                {
                    _log.Warn("Invalid Path or Access Denied.", new NotSupportedException("Invalid Path or Access Denied."));
                    Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, TFTPServerStrings.TFTPServerService_Connections_InvalidPath));

                    TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_TransmissionFailedFormatString,
                        TFTPServerStrings.TFTPServerService_Connections_InvalidPath );

                    // Dispose runs before the throw. No connection is attached yet, so it skips
                    // OnDispose and only removes the transfer from the active list.
                    Dispose();
                    // The pool's AcquireConnection catches this TFTPException, records the sender
                    // on the connection and rethrows it.
                    throw new TFTPException(String.Format(TFTPServerStrings.TFTPServerService_Connections_BailingOutBadPath, firstPacket.FileName));
                }

                // blockSize, transferMode and timeout are set only once the path has been
                // accepted.
                blockSize = firstPacket.BlockSize ?? 512;
                transferMode = firstPacket.TransferMode;
                timeout = firstPacket.Timeout ?? TFTPServer.Current.Timeout;
        
            }
            else
            {
                _log.Warn("Exception caught while trying to open file for reading.", new NotSupportedException("Illegal characters in path."));
                
                Send( 
                    ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, TFTPServerStrings.TFTPServerService_Connections_IllegalCharacters) );
                
                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_TransmissionFailedFormatString,
                    TFTPServerStrings.TFTPServerService_Connections_IllegalCharacters ); 
                
                Dispose();
                throw new TFTPException(String.Format(TFTPServerStrings.TFTPServerService_Connections_BailingOutBadChars,
                                                      firstPacket.FileName));
            }
        }

        private bool HasJunctionInPath(string path)
        {
            // Walks from RootDir through each directory of the requested path, so a\b\f.bin checks
            // Root\a and then Root\a\b. A bare name yields one empty part, and Path.Combine with
            // an empty part returns RootDir, so the root itself is checked.
            string[] directories = Path.GetDirectoryName(path.Replace('\\', Path.DirectorySeparatorChar)).Split(new char[] {Path.DirectorySeparatorChar});
            string directoryPath = TFTPServer.Current.RootDir;
            foreach (string directory in directories)
            {
                directoryPath = Path.Combine(directoryPath, directory);
                DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);
                // Only existing directories are tested. The first one with the ReparsePoint
                // attribute ends the walk with true.
                if (dirInfo.Exists && (dirInfo.Attributes.HasFlag(FileAttributes.ReparsePoint)))
                {
                    _log.WarnFormat("Junction or symbolic link has been detected:{0}", directoryPath);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #endregion

        #region public methods


        public void Begin(Connection connection)
        {
            TranslationHelper.ApplyLocalization(TranslationHelper.LastAppliedThreadLocalization);
            // The connection is set before the subclass Begin runs, so Send calls inside it reach
            // the peer. The first packet is released afterwards.
            this.connection = connection;
            Begin(firstPacket);
            firstPacket = null;
        }

        public IPEndPoint PeerEndPoint
        {
            get { return peerEndPoint; }
        }

        public Connection Connection
        {
            get { return connection; }
        }

        public void ProcessPacket(Packet packet)
        {
            // Packets from any other port or address return without a reply and without touching
            // the retry state.
            if (packet.Sender.Port != peerEndPoint.Port)
            {
                return;
            }

            if (!packet.Sender.Address.Equals(peerEndPoint.Address))
            {
                return;
            }

            switch (packet.OpCode)
            {
                case Packet.OpCodes.DATA:
                    ProcessDataPacket((DataPacket)packet);
                    break;
                case Packet.OpCodes.ERROR:
                    ProcessErrorPacket((ErrorPacket)packet);
                    break;
                case Packet.OpCodes.ACKNOWLEDGE:
                    ProcessAcknowledgePacket((AcknowledgePacket)packet);
                    break;
                // Any other opcode gets an ILLEGAL_TFTP_OPERATION error. Through Send, that error
                // also becomes the packet a timeout would resend.
                default:
                    Send(ErrorPacket.CreateOutgoingPacket(
                        TFTPErrors.ILLEGAL_TFTP_OPERATION, TFTPServerStrings.TFTPServerService_Errors_IllegalTftpOperationFormatString, packet ) );
                    _log.InfoFormat("Received packet of wrong type {0}", packet.OpCode);
                    break;
            }
        }


        /// <summary>
        /// <b>true</b> if this transmission is completed and no longer needed
        /// </summary>
        public bool Utilize()
        {
            // A disposed transfer reports itself finished.
            if (connection == null)
            {
                return true;
            }

            // Example with timeout 16 and Retries 3: the packet is resent about 16, 32 and 48
            // seconds after the original send, and the check after that sends TIMEOUT and
            // disposes. Each resend restarts the wait.
            if ((DateTime.Now - lastTimeSent).TotalSeconds > timeout)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat(
                        "More then {0} seconds has passed when since last packet was send to {1} and no response has got." +
                        " It's {2} try to resent the packet.", timeout, peerEndPoint, countOfRetries);
                }

                if (countOfRetries < TFTPServer.Current.Retries)
                {
                    SendPreviousChunk();
                    return false;
                }

                // The TIMEOUT error refers to the packet that went unanswered.
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.TIMEOUT, TFTPServerStrings.TFTPServerService_TFTPServer_TFTPErrors_Timeout, lastPacketSent));

                _log.Info("\tIt's last try, tearring down connection");

                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_DroppedPeerDidNotRespond);

                Dispose();
                return true;
            }

            return false;
        }

        public void Dispose()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Disposing self: {0}", this);
            }

            // OnDispose runs only while a connection is attached. A repeat Dispose, or the one
            // called from the constructor, skips it.
            if (connection != null)
            {
                OnDispose();
            }

            RemoveActiveTransmission();
            // Clearing connection makes IsDisposed true and turns later Send calls into no-ops.
            connection = null;
            fileName = null;
        }

        protected void RemoveActiveTransmission()
        {
            lock (transmissionLock)
            {
                if (parentConnectionPool != null && parentConnectionPool.ActiveTransmissions.Contains(this))
                {
                    parentConnectionPool.ActiveTransmissions.Remove(this);
                }
            }
        }

        protected void AddActiveTransmission()
        {
            lock (transmissionLock)
            {
                // Adding is skipped when the transfer is already present, so the list holds each
                // transfer at most once.
                if (parentConnectionPool != null && !parentConnectionPool.ActiveTransmissions.Contains(this))
                {
                    parentConnectionPool.ActiveTransmissions.Add(this);
                }
            }
        }

        protected void Send(OutgoingPacket packet)
        {
            if (connection != null)
            {
                // A fresh packet resets the retry count and the timeout wait, and becomes what
                // SendPreviousChunk repeats.
                countOfRetries = 0;
                lastPacketSent = packet;
                lastTimeSent = DateTime.Now;
                connection.Send(packet, peerEndPoint);
            }
            else
            {
                // Without a connection the packet is dropped. The warning is written only when
                // debug logging is on.
                if (_log.IsDebugEnabled)
                {
                    _log.WarnFormat("Attempt to Resent {0} time packet on disposed transmission {1}", countOfRetries, this);
                }
            }
        }

        protected void SendPreviousChunk()
        {
            if (connection != null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("Resending {0} time packet", countOfRetries);
                }
                // Counts the attempt and restarts the timeout wait, without changing which packet
                // is kept.
                countOfRetries++;
                lastTimeSent = DateTime.Now;
                connection.Send(lastPacketSent, peerEndPoint);
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.WarnFormat("Attempt to Resent {0} time packet on disposed transmission {1}", countOfRetries, this);
                }
            }
        }

        public bool IsDisposed
        {
            // Reads under a lock on this instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return connection == null;
            }
        }


        #endregion
    }
}
