/*
 * Receives a file uploaded by a TFTP client after a write request. Begin deletes or renames any
 * existing target, opens the file for writing, answers with an option acknowledgement or ACK 0 and
 * registers the transfer as active; ProcessDataPacket needs Begin to have run first, since it
 * writes through the stream Begin opens. Data blocks are written and acknowledged in order,
 * tracked by nextExpectedBlockNumber, until a block shorter than the block size ends the transfer.
 * Any failure sends an error packet and disposes the transfer, and OnDispose closes the file.
 */
using System;
using System.IO;
using System.Threading;
using ValteMex.Logging;
using TFTPServer.Service.PacketParser;
using TFTPServerStringResources;

namespace TFTPServer.Service
{
    public class TransmissionPut : Transmission
    {
        private static readonly Log _log = new Log();
        private BinaryWriter writeStream;
        /// <summary>
        /// Size announced in the client's transfer size option, or 0 when the option is absent, in
        /// which case log messages leave the size out.
        /// </summary>
        private readonly UInt64 tsize;
        /// <summary>
        /// Block number the next data packet must carry; set to 1 in Begin and wraps from 65535 to
        /// 0 as a UInt16.
        /// </summary>
        private UInt16 nextExpectedBlockNumber;


        public TransmissionPut(ConnectionPool owner, RequestPacket firstPacket)
            : base(owner, firstPacket)
        {
            tsize = firstPacket.TransferSize.GetValueOrDefault();
        }

        public override void Begin(RequestPacket firstPacket)
        {
            try
            {
                // An existing target is deleted first or, when RenameExistingFiles is set, moved
                // aside under a timestamped name.
                if (File.Exists(fileName))
                {
                    try
                    {
                        // first to avoid this problem: we already in processing of WRQ request and we receive the same again
                        var activeTransmissions = GetActiveTransmissions();
                        string ip = PeerEndPoint.Address.ToString();

                        // Only the first undisposed transmission whose peer has the same IP
                        // address is disposed, whatever its port, file or direction; failures in
                        // this search are logged and do not stop the upload.
                        foreach (Transmission t in activeTransmissions)
                        {
                            if (!t.IsDisposed && t.PeerEndPoint != null &&
                                t.PeerEndPoint.Address.ToString().Equals(ip, StringComparison.InvariantCultureIgnoreCase))
                            {
                                t.Dispose();
                                _log.Warn(string.Format("Put transmission from {0} to file {1} disposed", ip, fileName));
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(string.Format("Internal exception while processing request for one file: {0}", ex.Message));
                    }

                    TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_FileExistsFormatString, TFTPUtils.String.Trim(fileName, 256));
                    if (!TFTPServer.Current.RenameExistingFiles)
                    {
                        TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_DeletingExistingFile);
                        File.Delete(fileName);
                    }
                    else
                    {
                        // The new name inserts "_" plus month-day-two-digit-year, then "_" plus
                        // hour-minute-second, between the base name and the extension, so "a.bin"
                        // becomes "a_" followed by that stamp and ".bin".
                        string renameFilename = Path.Combine(
                            Path.GetDirectoryName(fileName),
                            Path.GetFileNameWithoutExtension(fileName) + DateTime.Now.ToString("_MM-dd-yy_HH-mm-ss") +
                            Path.GetExtension(fileName));
                        
                        TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_RenamingFileFormatString, TFTPUtils.String.Trim(renameFilename, 256));

                        File.Move(fileName, renameFilename);
                    }
                    // Waits up to 10 seconds for the old file to disappear, yielding the thread on
                    // each pass; after the deadline execution continues and FileMode.Create
                    // overwrites whatever is still there.
                    DateTime end = DateTime.Now.AddSeconds(10);
                    while (File.Exists(fileName) && end > DateTime.Now)
                    {
                        Thread.Sleep(0);
                    }
                }
                FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                writeStream = new BinaryWriter(fileStream);
                if (_log.IsDebugEnabled) _log.DebugFormat("Opened file '{0}' for writing.", fileStream.Name);

                // Any one of the three options makes the reply an option acknowledgement built
                // from them; without options the client gets ACK 0. Either way the first data
                // block expected is 1.
                if (firstPacket.Timeout != null || firstPacket.BlockSize != null || firstPacket.TransferSize != null)
                    Send(OptionAcknowledgePacket.CreateOutgoingPacket(firstPacket.BlockSize, firstPacket.TransferSize, firstPacket.Timeout));
                else
                    Send(AcknowledgePacket.CreateOutgoingPacket(0)); // ACK-0
                
                nextExpectedBlockNumber = 1;
                TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_StartedFormatString, TFTPUtils.String.Trim(fileName, 256),
                                             (tsize != 0) ? TFTPServerStrings.TFTPServerService_Connections_FileSize + tsize.ToString() : null);

                AddActiveTransmission();
            }
            catch (Exception ex)
            {
                // Any failure while preparing the file, including a delete, rename or open error,
                // reaches the client as FILE_NOT_FOUND with the exception message, and the
                // transfer is disposed.
                _log.Warn("Exception caught while trying to open file for reading.", ex);
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, ex.Message));
                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_InterruptedByClientCauseFromatString, ex.Message);
                Dispose();
            }
        }

        public UInt64 TSize { get { return tsize; } }
        public override string Operation { get { return "PUT"; } }

        /// <summary>
        /// Closing the BinaryWriter also closes its FileStream; setting it to null makes a second
        /// dispose skip the close.
        /// </summary>
        protected override void OnDispose()
        {
            if (writeStream != null)
            {
                try
                {
                    writeStream.Close();
                    writeStream = null;
                }
                catch (Exception ex)
                {
                    _log.Warn("Can't close write stream", ex);
                }
            }
        }


        protected override void ProcessDataPacket(DataPacket packet)
        {
            try
            {
                // Example with a 512-byte block size: a 1000-byte file ends at block 2 carrying
                // 488 bytes, while a 1024-byte file fills blocks 1 and 2, so a third block of 0
                // bytes is needed to end it.
                if (nextExpectedBlockNumber == packet.BlockNumber)
                {
                    writeStream.Write(packet.Data, packet.StartIndex, packet.Length);
                    Send(AcknowledgePacket.CreateOutgoingPacket(packet.BlockNumber));
                    nextExpectedBlockNumber++;

                    // if we got less than declared in options (whether with default of 512), it's the last datagram
                    if (packet.Length < blockSize)
                    {
                        if (_log.IsDebugEnabled)
                            _log.DebugFormat("Client {0} sent {1} bytes in data packet, so it's the last datagram.", PeerEndPoint, packet.Length);

                        TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_Completed2FormatString, TFTPUtils.String.Trim(fileName, 256),
                                                     (tsize != 0) ? TFTPServerStrings.TFTPServerService_Connections_FileSize + tsize.ToString() : null);
                        Dispose();
                    }
                }
                else
                {
                    // A repeated or out-of-order block is not written; the last accepted block is
                    // acknowledged again. Before any data arrives this resends ACK 0, and once the
                    // counter has wrapped to 0 the cast yields 65535.
                    Send(AcknowledgePacket.CreateOutgoingPacket((UInt16)(nextExpectedBlockNumber - 1)));
                    if (_log.IsDebugEnabled)
                        _log.DebugFormat("While receiving file from {0} received block #{1}, but expecting #{2}", PeerEndPoint, packet.BlockNumber,
                                         nextExpectedBlockNumber);
                }
            }
            catch (Exception ex)
            {
                // A failure here, such as a write error, ends the transfer with an error packet to
                // the client.
                _log.Warn("Exception caught while processing data packet", ex);
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, ex.Message));
                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_TransmissionFailedFormatString, ex.Message);
                Dispose();
            }
        }


        /// <summary>
        /// An error packet from the client ends the transfer; OnDispose then closes the partly
        /// written file.
        /// </summary>
        protected override void ProcessErrorPacket(ErrorPacket packet)
        {
            _log.InfoFormat("Received error packet, tearing down connection. Error code: {0}, message: {1}", packet.ErrorCode, packet.ErrorMessage);
            TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_InterruptedByClientErrorPacket2FromatString, packet.ErrorCode);
            Dispose();
        }


        /// <summary>
        /// A write transfer handles data and error packets; an ACK gets an ILLEGAL_TFTP_OPERATION
        /// reply, but the transfer stays open.
        /// </summary>
        protected override void ProcessAcknowledgePacket(AcknowledgePacket packet)
        {
            _log.InfoFormat("Received packet of wrong type {0}", packet.OpCode);
            Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.ILLEGAL_TFTP_OPERATION, TFTPServerStrings.TFTPServerService_Errors_AcknowledgePackets));
        }

        public override string ToString()
        {
            return "Get connection with: " + (PeerEndPoint == null ? null : PeerEndPoint.ToString());
        }

    }
}
