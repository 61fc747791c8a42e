/*
 * Serves a read request by sending a file to the client one block at a time in lockstep. Begin
 * opens the file and sends either an option acknowledgement or block 1, and each acknowledgement
 * of the current block brings the next one. A block shorter than blockSize ends the transfer; once
 * the client acknowledges it, the transmission disposes itself, and OnDispose closes the file.
 * Older acknowledgements are ignored, and ones ahead of the current block end the transfer with an
 * error. Any exception is reported to the client as an error packet before disposal.
 */
using System;
using System.IO;
using ValteMex.Logging;
using TFTPServer.Service.PacketParser;
using TFTPServerStringResources;

namespace TFTPServer.Service
{
    public class TransmissionGet : Transmission
    {
        private static readonly Log _log = new Log();
        private BinaryReader readStream;
        /// <summary>
        /// Read once, when the file opens; it appears in the log texts and in the option
        /// acknowledgement when the client asked for the transfer size.
        /// </summary>
        private long fileLength;
        /// <summary>
        /// Sixteen bits, so after 65535 it wraps to 0 on long files; the comparison in
        /// ProcessAcknowledgePacket is built to handle that wrap.
        /// </summary>
        private UInt16 currentBlockNumber;
        private bool lastBlockSent;


        public TransmissionGet(ConnectionPool owner, RequestPacket firstPacket)
            : base(owner, firstPacket)
        {
        }

        public override void Begin(RequestPacket firstPacket)
        {
            try
            {
                // FileShare.Read lets several GET transfers read the same file at once but keeps
                // writers out.
                FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                readStream = new BinaryReader(fileStream);
                fileLength = fileStream.Length;
                if (_log.IsDebugEnabled) _log.DebugFormat("Opened file '{0}' for reading.", fileStream.Name);

                TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_StartedTransferFormatString, TFTPUtils.String.Trim(fileName, 256), SizeText);
                // Registered only after the file has opened; an open failure jumps to the catch
                // before this line.
                AddActiveTransmission();

                // Zero is the block number a client acknowledges after an option acknowledgement,
                // so that ACK matches and sends block 1.
                currentBlockNumber = 0;
                // Any of the three options makes the server answer with an option acknowledgement
                // first; the transfer size sent back is the real file length, not the client's
                // value.
                if (firstPacket.Timeout != null || firstPacket.BlockSize != null || firstPacket.TransferSize != null)
                    Send(OptionAcknowledgePacket.CreateOutgoingPacket(firstPacket.BlockSize,
                        firstPacket.TransferSize != null ? (ulong?)fileLength : null, firstPacket.Timeout)); // data starts after ACK-0
                else
                    SendNextBlock();
            }
            catch (Exception ex)
            {
                _log.Warn("Exception caught while trying to open file for reading.", ex);
                // Every exception here, a denied access included, reaches the client as file not
                // found, carrying the exception's message.
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, ex.Message));
                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_TransmissionFailedFormatString, ex.Message);
                Dispose();
            }
        }

        public override string Operation { get { return "GET"; } }

        private string SizeText
        {
            // An empty file gives null, so the log line shows no size.
            get { return (fileLength != 0) ? TFTPServerStrings.TFTPServerService_Connections_FileSize + fileLength.ToString() : null; }
        }

        private void SendNextBlock()
        {
            // ReadBytes returns fewer bytes only at the end of the file. A 1024-byte file with
            // blockSize 512 is sent as 512 bytes, 512 bytes, then an empty block 3.
            byte[] data = readStream.ReadBytes(blockSize);
            // Incremented before sending, so numbering starts at 1.
            currentBlockNumber++;
            // a block shorter than blockSize (possibly empty) is the last one
            lastBlockSent = data.Length < blockSize;
            Send(DataPacket.CreateOutgoingPacket(currentBlockNumber, data, (ushort)data.Length));
        }

        protected override void OnDispose()
        {
            if (readStream != null)
            {
                try
                {
                    readStream.Close();
                    // Nulled so that a second dispose skips the close.
                    readStream = null;
                }
                catch (Exception ex)
                {
                    _log.Warn("Can't close read stream", ex);
                }
            }
        }


        protected override void ProcessAcknowledgePacket(AcknowledgePacket packet)
        {
            try
            {
                if (packet.BlockNumber == currentBlockNumber)
                {
                    // The final short block has been acknowledged, so the transfer is complete.
                    if (lastBlockSent)
                    {
                        TFTPServer.Current.WriteInfo(this, TFTPServerStrings.TFTPServerService_Connections_CompletedFormatString, TFTPUtils.String.Trim(fileName, 256), SizeText);
                        Dispose();
                    }
                    else
                    {
                        SendNextBlock();
                    }
                }
                else if ((UInt16)(currentBlockNumber - packet.BlockNumber) < 0x8000)
                {
                    // Reached when the unsigned difference (current minus acknowledged) is below
                    // 0x8000, which marks an older block even across the wrap. For example,
                    // current 2 and acknowledgement 65535 give 3. These duplicates are only
                    // logged, and no block is sent again.
                    if (_log.IsDebugEnabled)
                        _log.DebugFormat("While sending file to {0} received ACK of older block #{1}, current block is #{2}", PeerEndPoint, packet.BlockNumber,
                                         currentBlockNumber);
                }
                else
                {
                    // Reached for acknowledgements ahead of the current block. For example,
                    // current 2 and acknowledgement 5 give 65533.
                    Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.ILLEGAL_TFTP_OPERATION, TFTPServerStrings.TFTPServerService_Errors_WrongBlockNumber));
                    TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Errors_WrongBlockNumber);
                    Dispose();
                }
            }
            catch (Exception ex)
            {
                _log.Warn("Exception caught while processing acknowledge packet", ex);
                // Failures while reading or sending a later block also reach the client as file
                // not found.
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.FILE_NOT_FOUND, ex.Message));
                TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_TransmissionFailedFormatString, ex.Message);
                Dispose();
            }
        }


        protected override void ProcessErrorPacket(ErrorPacket packet)
        {
            _log.InfoFormat("Received error packet, tearing down connection. Error code: {0}, message: {1}", packet.ErrorCode, packet.ErrorMessage);
            TFTPServer.Current.WriteWarn(this, TFTPServerStrings.TFTPServerService_Connections_InterruptedByClientErrorPacketFromatString, packet.ErrorCode);
            // No reply goes back to an error packet; the transmission simply ends.
            Dispose();
        }


        protected override void ProcessDataPacket(DataPacket packet)
        {
            _log.InfoFormat("Received packet of wrong type {0}", packet.OpCode);
            // The data packet is refused, but the transfer stays open, so the client can still
            // acknowledge.
            Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.ILLEGAL_TFTP_OPERATION, TFTPServerStrings.TFTPServerService_Errors_PDUProhibitedFormatString, packet.OpCode));
        }

        public override string ToString()
        {
            // PeerEndPoint may be null, and then only the prefix is returned.
            return "Get connection with: " + (PeerEndPoint == null ? null : PeerEndPoint.ToString());
        }

    }
}
