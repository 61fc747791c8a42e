using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

using ValteMex.Logging;
using TFTPServer.Service.PacketParser;
using TFTPServerStringResources;

namespace TFTPServer.Service
{
    public class Connection : IDisposable
    {
        #region private members
        private static readonly Log _log = new Log();

        private Transmission transmission;
        private string initializerIp;
        private readonly bool isMainPortReceiver;
        private readonly int desiredPortNumber;
        private ConnectionPool pool;
        private IPEndPoint receivedPacketFrom;
        private IPEndPoint localEndPoint;
        private Socket socket;
        private IPAddress localAddress;
        private byte[] packetBuffer = new byte[TFTPSettings.MAX_TFTP_PACKET_SIZE];

        #endregion //private members

        #region public members

        public Transmission Transmission
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return transmission; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {                
                transmission = value;
                if (socket == null)
                {
                    socket = CreateSocket();        
                }                
                transmission.Begin(this);
            }
        }

        public string InitializerIp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return initializerIp; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { initializerIp = value; }
        }

        #endregion //public members
        public Connection(ConnectionPool pool, AddressFamily addressFamily)
            : this(pool, IPAddress.Any, false, addressFamily)
        {
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Connection(ConnectionPool parentConnectionPool, IPAddress addr, bool isMainPortReceiver, AddressFamily addressFamily)
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("New listening port is being created. It's {0}main port receiver.",
                    isMainPortReceiver ? "" : "not ");
            }
            pool = parentConnectionPool;
            this.isMainPortReceiver = isMainPortReceiver;
            this.desiredPortNumber = isMainPortReceiver ? TFTPSettings.MAIN_PORT_NUMBER : 0;
            this.localAddress = isMainPortReceiver ? addr : CreateAnyIPAddress(addressFamily);
            this.socket = CreateSocket();
        }

        private Socket CreateSocket()
        {
            byte[] optionValue = new byte[] { Convert.ToByte(false) };
            byte[] optionOutValue = null;
            socket = new Socket(localAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) socket.IOControl(-1744830452, optionValue, optionOutValue);
            socket.ReceiveBufferSize = TFTPSettings.UDP_RECEIVE_SEND_BUFFER_SIZE;
            socket.SendBufferSize = TFTPSettings.UDP_RECEIVE_SEND_BUFFER_SIZE;
            socket.ReceiveTimeout = -1;             //block on socket.ReceiveFrom()

            socket.Bind(new IPEndPoint(localAddress, desiredPortNumber));
            localEndPoint = (IPEndPoint)socket.LocalEndPoint;
            return socket;
        }

        private IPAddress CreateAnyIPAddress(AddressFamily family)
        {
            if (family == AddressFamily.InterNetworkV6)
            {
                return IPAddress.IPv6Any;
            }

            return IPAddress.Any;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DoBeginReceive()
        {
            DoBeginReceiveInternal();
        }

        public IPEndPoint LocalEndpoint
        {
            get { return localEndPoint; }
        }

        private void DoBeginReceiveInternal()
        {
            if (IsDisposed)
            {
                return;
            }

            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("DoBeginReceive() from {0}", this);
            }
            receivedPacketFrom = new IPEndPoint(CreateAnyIPAddress(socket.AddressFamily), 0);
            EndPoint tempEndPoint = receivedPacketFrom;
            try
            {
                socket.BeginReceiveFrom(packetBuffer, 0, packetBuffer.Length, SocketFlags.None, ref tempEndPoint, ProcessPacketAsync, socket);
            }
            catch (SocketException se)
            {
                ProcessSocketException(se);
            }
        }

        private void ProcessSocketException(SocketException se)
        {
            _log.Warn(string.Format("SocketException('{0}') was caught while listening {1}.", se.Message, localEndPoint));
            if (isMainPortReceiver)
            {
                pool.StopService();
            }
            else
            {
                Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ProcessPacketAsync(IAsyncResult ar)
        {
            if (socket == null)
                return;
            if (!(ar.AsyncState as Socket).Equals(socket))
                return;
            if (_log.IsDebugEnabled)
            {
                _log.Debug("###########################");
                _log.DebugFormat("{0} has received packet.", this);
            }
            EndPoint remoteEndPoint = null;
            try
            {
                TranslationManager.TranslationHelper.ApplyLocalization(TranslationManager.TranslationHelper.LastAppliedThreadLocalization);

                remoteEndPoint = new IPEndPoint(CreateAnyIPAddress(socket.AddressFamily), 0);
                int packetLength = socket.EndReceiveFrom(ar, ref remoteEndPoint);
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("\tfrom {0}, {1} bytes long", remoteEndPoint, packetLength);
                }

                IncomingPacket packet = new IncomingPacket(packetLength, (IPEndPoint)remoteEndPoint, packetBuffer);
                Packet receivedPacket = Packet.Parse(packet);
                if (receivedPacket.OpCode == Packet.OpCodes.READ_REQUEST ||
                    receivedPacket.OpCode == Packet.OpCodes.WRITE_REQUEST)
                {
                    ThreadPool.QueueUserWorkItem(state =>
                        {
                            TranslationManager.TranslationHelper.ApplyLocalization(TranslationManager.TranslationHelper.LastAppliedThreadLocalization);
                            pool.ProcessPacket((RequestPacket)receivedPacket, this);
                        }
                    );
                }
                else
                {
                    if (transmission != null && !transmission.IsDisposed)
                    {
                        transmission.ProcessPacket(receivedPacket);
                    }
                    else
                    {
                        _log.WarnFormat("Packet received from {0}, the related transmission session for this end point already closed.", remoteEndPoint);
                        Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.UNKNOWN_TRANSFER_ID, TFTPServerStrings.TFTPServerService_Errors_NotEstablishedConnection), remoteEndPoint);
                    }
                }
                DoBeginReceiveInternal();
            }
            catch (IncorrectTftpOperationException ex)
            {
                _log.WarnFormat("Recoverable error: Incorrect operation received: {0}.", ex);
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.ILLEGAL_TFTP_OPERATION, ex.Message), remoteEndPoint);
                DoBeginReceiveInternal();
            }
            catch (IncorrectTftpPacketException ex)
            {
                _log.WarnFormat("Recoverable error, incorrect TFTP packet: {0}.", ex);
                Send(ErrorPacket.CreateOutgoingPacket(TFTPErrors.ILLEGAL_TFTP_OPERATION, ex.Message), remoteEndPoint);
                DoBeginReceiveInternal();
            }
            catch (SocketException se)
            {
                ProcessSocketException(se);
            }
            catch (Exception e)
            {
                _log.DebugFormat("Caught exception processing initial packet: {0}",e);
                DoBeginReceiveInternal(); // keep listening after a malformed packet (e.g. a request without its zero terminators)
            }
        }

        public void Recreate(AddressFamily addressFamily)
        {
            localAddress = CreateAnyIPAddress(addressFamily);
        }

        public void Send(OutgoingPacket packet, EndPoint remoteEndPoint)
        {
            if (socket == null)
                return;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(">>>>>>>>>>>>>>>>>>>");
                _log.DebugFormat("Sending response from local end-point {0} to end-point {1}, packet type: {2}", localEndPoint, remoteEndPoint,packet.PDUType);
            }
            socket.SendTo(packet.Data, remoteEndPoint);
        }

        public override string ToString()
        {
            return "Port on " + localEndPoint;
        }

        #region IDisposable Members

        public bool IsDisposed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return socket == null; }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Utilize()
        {
            if (transmission != null)
            {
                if (transmission.Utilize())
                {
                    Dispose();
                    return true;
                }
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            try
            {
                if (socket != null)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Closing connection");
                    }
                    socket.Close();
                    socket = null;
                }
            }
            catch
            {
                _log.Warn("Failed to close socket");
            }
            if (transmission != null)
            {
                transmission.Dispose();
                transmission = null;
                Array.Clear(packetBuffer, 0, packetBuffer.Length);
            }
        }
        #endregion
    }
}
