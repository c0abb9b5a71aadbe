/*
 * TCP plumbing for both ends of a connection. ClientConnection owns one outgoing socket, keeps a
 * single asynchronous receive pending, and reports connect, data and close through callbacks
 * registered beforehand. ServerConnection wraps one accepted socket whose receive callback is
 * supplied by its owner. Both append received bytes to a growing buffer, and GetProtocolString
 * cuts the first header-to-footer span from it as ASCII text. This rejoins messages split across
 * reads and separates messages packed into one read. SocketPacket is the state object passed along
 * with each receive.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Net;
using System.Net.Sockets;

namespace FantasyMaps.Network
{
    public class SocketPacket
    {
        public Socket m_currentSocket;
        public ServerConnection m_ServerConnecion;

        /// <summary>
        /// A single receive reads at most 1024 bytes; longer messages arrive over several callbacks
        /// and are joined by AddData.
        /// </summary>
        public byte[] dataBuffer = new byte[1024];
    }
    
    public class ClientConnection
    {
        protected Socket m_clientSocket;
        protected AsyncCallback m_pfnCallBack;

        private Action m_CallBackOnConnect;
        private Action m_CallBackOnReceive;
        private Action m_CallBackOnClose;


        /// <summary>
        /// Starts empty, grows with every AddData, and shrinks only when GetProtocolString removes
        /// a message.
        /// </summary>
        protected byte[] m_BUFFER = new byte[] { };

        public ClientConnection()
        {
            // One callback object is created here and reused by every BeginReceive this connection
            // posts.
            m_pfnCallBack = new AsyncCallback(OnDataReceived);
        }

        public bool Connected
        {
            // True whenever a socket object is held, not whether the peer is still reachable;
            // failed connects and Disconnect both clear it.
            get { return (m_clientSocket != null); }
        }

        public void RegisterCallBacks(Action connect, Action datarecv, Action close)
        {
            m_CallBackOnConnect = connect;
            m_CallBackOnReceive = datarecv;
            m_CallBackOnClose = close;
        }

        /////////////////////////////////////////////////
        public void AddData(byte[] data)
        {
            // The new array is sized old plus new, with the old bytes first. For example, 300
            // buffered bytes plus a 1024-byte read give 1324.
            int newlen = m_BUFFER.Length + data.Length;
            byte[] newBUFFER = new byte[newlen];
            Buffer.BlockCopy(m_BUFFER, 0, newBUFFER, 0, m_BUFFER.Length);
            Buffer.BlockCopy(data, 0, newBUFFER, m_BUFFER.Length, data.Length);

            m_BUFFER = newBUFFER;
        }

        /// <summary>
        /// Blocks until connected. IPAddress.Parse accepts only an address literal and throws
        /// FormatException for anything else; that exception is not caught here.
        /// </summary>
        public void Connect(string IP, int port = 6777 )
        {
            try
            {
                m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                IPAddress ip = IPAddress.Parse(IP);
                IPEndPoint iep = new IPEndPoint(ip, port);

                m_clientSocket.Connect(iep); 

                if (m_clientSocket.Connected)
                {
                    // The connect callback runs before the first receive is posted, so no data can
                    // have arrived yet.
                    if (m_CallBackOnConnect != null) m_CallBackOnConnect();
                    WaitForData();
                }
            }
            catch (SocketException)
            {
                // On failure the socket is disposed and cleared, so Connected reports false; the
                // close callback is not called.
                if (m_clientSocket != null) m_clientSocket.Dispose();
                m_clientSocket = null;
            }
        }

        public void WaitForData()
        {
            try
            {
                if (m_clientSocket == null) return;

                if (!m_clientSocket.Connected)
                {
                    Disconnect();
                    return;
                }

                SocketPacket theSocPkt = new SocketPacket();
                theSocPkt.m_currentSocket = m_clientSocket;

                // Exactly one receive is posted here, and OnDataReceived posts the next one only
                // after handling the current one. Chunks are therefore appended in the order they
                // were received.
                IAsyncResult res = m_clientSocket.BeginReceive(theSocPkt.dataBuffer, 0, theSocPkt.dataBuffer.Length, SocketFlags.None, m_pfnCallBack, theSocPkt);
                if (res == null) Disconnect();

            }
            catch (SocketException)
            {
                // do nothing
            }
        }

        public void OnDataReceived(IAsyncResult asyn)
        {
            try
            {
                SocketPacket theSockId = (SocketPacket)asyn.AsyncState;

                // EndReceive returning zero means the remote side has closed the connection, so
                // the local end is closed too.
                int iRx = theSockId.m_currentSocket.EndReceive(asyn);
                if (iRx == 0)
                {
                    Disconnect();
                    return;
                }

                if (iRx != 0)
                {
                    byte[] data = new byte[iRx];
                    Buffer.BlockCopy(theSockId.dataBuffer, 0, data, 0, iRx);

                    // Bytes are appended before the callback so it can pull complete messages out
                    // with GetProtocolString. The callback runs on the thread that completes the
                    // receive, not the window thread.
                    AddData(data);

                    if (m_CallBackOnReceive != null) m_CallBackOnReceive();
                }

                WaitForData();
            }
            catch (ObjectDisposedException)
            {
                // A receive completing on a socket that Disconnect has already disposed ends here.
                Disconnect();
            }
            catch (SocketException)
            {
                // do nothing
            }
        }

        public void SendData(byte[] data)
        {
            try
            {
                // A blocking send; with no socket the data is dropped, and any failure closes the
                // connection and fires the close callback.
                if (m_clientSocket != null) m_clientSocket.Send(data);
            }
            catch (Exception)
            {
                Disconnect();
            }
        }

        public void Disconnect()
        {
            try
            {
                // Errors from an already closed or null socket are swallowed, so the field is
                // always cleared and the close callback always runs.
                m_clientSocket.Disconnect(false);
                m_clientSocket.Dispose();
            }
            catch (Exception)
            {
                // do nothing
            }

            m_clientSocket = null;

            if (m_CallBackOnClose != null) m_CallBackOnClose();
        }

        public void PeriodicCheckClientConnections()
        {
            if (m_clientSocket == null) return;
            // Socket.Connected reflects the state after the last send or receive, so this check
            // only catches failures those operations have already seen.
            if (!m_clientSocket.Connected) Disconnect();
        }

        public string GetProtocolString(string Header, string Footer)
        {
            // Decodes the whole buffer as ASCII, where bytes above 127 become '?', and keeps them
            // as '?' when the remainder is encoded again.
            string leString = System.Text.Encoding.ASCII.GetString(m_BUFFER);

            //find  Header + Footer
            int ind1 = leString.IndexOf(Header);
            int ind2 = leString.IndexOf(Footer);

            // When either marker is missing, nothing is removed; the partial message stays
            // buffered for the next read.
            if (ind1 == -1 || ind2 == -1) return "";

            //get message
            string command = leString.Substring(ind1, ind2 - ind1 + Footer.Length);

            //remove command from buffer
            string leString2 = leString.Substring(ind2 + Footer.Length);
            m_BUFFER = System.Text.Encoding.ASCII.GetBytes(leString2);

            return command;
        }
    }

    public class ServerConnection
    {
        private Socket m_oWorkerSocket;
        private Guid m_nGuid;
        private AsyncCallback m_pfnWorkerCallBack;

        // Public guid
        public Guid ConGUID 
        { 
            get { return m_nGuid; }  
        }
        

        // Buffer - usado para manusear mensagens multiplas
        protected byte[] m_BUFFER = new byte[] {  };

        public ServerConnection(Socket p, AsyncCallback pfnWorkerCallBack)
        {
            // Each accepted connection gets a fresh guid, exposed through ConGUID.
            m_nGuid = Guid.NewGuid();
            m_oWorkerSocket = p;
            m_pfnWorkerCallBack = pfnWorkerCallBack;
        }

        public bool Connected 
        {
            get 
            {
                if( m_oWorkerSocket == null ) return false;

                return m_oWorkerSocket.Connected;
            }
        }

        public void Disconnect()
        {
            m_oWorkerSocket.Disconnect(false);
            m_oWorkerSocket.Dispose();

            m_oWorkerSocket = null;
        }

        public Socket GetSocket()
        {
            return m_oWorkerSocket;
        }

        public void ReceiveData()
        {
            try
            {
                SocketPacket theSocPkt = new SocketPacket();
                theSocPkt.m_currentSocket = m_oWorkerSocket;
                // The state object carries this connection, so a callback shared by many
                // connections can tell which buffer to append to.
                theSocPkt.m_ServerConnecion = this;

                // Any exception from posting the receive is swallowed, so no further data is read
                // on this socket.
                m_oWorkerSocket.BeginReceive(theSocPkt.dataBuffer , 0, theSocPkt.dataBuffer.Length ,SocketFlags.None , m_pfnWorkerCallBack , theSocPkt);
            }
            catch( Exception )
            {
            }
        }

        public void Send(byte[] data)
        {
            // A blocking send; exceptions reach the caller.
            m_oWorkerSocket.Send(data);
        }

        public void AddData(byte[] data)
        {
            int newlen = m_BUFFER.Length + data.Length;
            byte[] newBUFFER = new byte[newlen];
            Buffer.BlockCopy(m_BUFFER, 0, newBUFFER, 0, m_BUFFER.Length);
            Buffer.BlockCopy(data, 0, newBUFFER, m_BUFFER.Length, data.Length);

            m_BUFFER = newBUFFER;
        }

        public string GetProtocolString(string Header, string Footer)
        {
            // Same extraction as ClientConnection.GetProtocolString, applied to this connection's
            // own buffer.
            string leString = System.Text.Encoding.ASCII.GetString(m_BUFFER);

            //find  Header + Footer
            int ind1 = leString.IndexOf(Header);
            int ind2 = leString.IndexOf(Footer);

            if (ind1 == -1 || ind2 == -1) return "";

            //get message
            string command = leString.Substring(ind1, ind2 - ind1 + Footer.Length);
            
            //remove command from buffer
            string leString2 = leString.Substring(ind2 + Footer.Length);
            m_BUFFER = System.Text.Encoding.ASCII.GetBytes(leString2);

            return command;
        }
    }
}
