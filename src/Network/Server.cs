using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace FantasyMaps.Network {
	/// <summary>
	/// Accepts TCP clients on Port, keeps one ServerConnection per client and reports connect,
	/// receive and close to the registered callbacks by the connection's Guid.
	/// </summary>
	public class Server {

		//*******************************************************************
		// Members
		//*******************************************************************
		
		int m_nPort = 6777;

		Socket m_mainSocket = null;
		protected AsyncCallback pfnWorkerCallBack;
		List<ServerConnection> m_lConnections = new List<ServerConnection>();

		/// <summary>
		/// Each callback may stay null; every call site checks before invoking.
		/// </summary>
		System.Action<Guid> m_CallBackOnConnect = null, m_CallBackOnReceive = null, m_CallBackOnClose = null;
		public int Port {
			get { return m_nPort; }
			set { m_nPort = value; }
		}

		/// <summary>
		/// Linear search by reference; returns null when the socket belongs to no tracked
		/// connection.
		/// </summary>
		protected ServerConnection GetServerConnectionFromSocket(Socket s) {
			lock (m_lConnections) {
				foreach (ServerConnection sc in m_lConnections) {
					if (sc.GetSocket() == s) {
						return sc;
					}
				}
			}
			return null;
		}

		protected ServerConnection GetServerConnectionFromGuid(Guid clientGuid) {
			lock (m_lConnections) {
				foreach (ServerConnection sc in m_lConnections) {
					if (sc.ConGUID == clientGuid) {
						return sc;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// True from StartServer until the process ends, since StopServer closes the socket but
		/// never clears the field.
		/// </summary>
		public bool Started {
			get { return m_mainSocket != null; }
		}

		//*******************************************************************
		// Constructor
		//*******************************************************************
		
		public Server() {

			// The field is always null here, so this binds every connection's receive completion
			// to OnDataReceived.
			if (pfnWorkerCallBack == null) {
				pfnWorkerCallBack =new AsyncCallback(this.OnDataReceived);
			}
		}
		
		/// <summary>
		/// Replaces all three callbacks at once; passing null for one disables it.
		/// </summary>
		public void RegisterCallBacks(System.Action<Guid> connect, System.Action<Guid> datarecv, System.Action<Guid> close) {
			m_CallBackOnConnect = connect;
			m_CallBackOnReceive = datarecv;
			m_CallBackOnClose = close;
		}

		/// <summary>
		/// Start the server.
		/// </summary>
		public bool StartServer() {
			// Bind fails with SocketException when the port is already in use, which is reported
			// as false.
			try {
				m_mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				// Bind the socket
                IPEndPoint ipLocal = new IPEndPoint(IPAddress.Any, m_nPort);

                m_mainSocket.Bind(ipLocal);

				// Max 4 pending connections
				m_mainSocket.Listen(4);

				// Start listening
				m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
			}
			catch (SocketException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stop the server if it is running.
		/// </summary>
		public bool StopServer() {
			try {
				// Closing the listener makes the pending BeginAccept complete, and OnClientConnect
				// then swallows the ObjectDisposedException from EndAccept.
				m_mainSocket.Close();
			}
			catch (SocketException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// This the call back function which will be invoked when a client is connected.
		/// </summary>
		protected void OnClientConnect(IAsyncResult asyn) {
			try {
				// Here we complete/end the BeginAccept() asynchronous call.
				// by which we obtain reference to the new client socket.
				// Using the Socket allocate a ClientInfo object.
				ServerConnection sc = new ServerConnection(m_mainSocket.EndAccept(asyn), pfnWorkerCallBack);
				// Added before the connect callback so the callback can already look the client up
				// by Guid or position, and before the first receive, whose data (the player's
				// ConnectionData, sent at once) is looked up by socket and Guid in this list.
				lock (m_lConnections) { m_lConnections.Add(sc); }
				sc.ReceiveData();
				if (m_CallBackOnConnect != null) {
					m_CallBackOnConnect.Invoke(sc.ConGUID);
				}

				// Another call to BeginAccept so that we continue to receive incoming connections.
				m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
			}
			catch (ObjectDisposedException) {}
			catch (System.Net.Sockets.SocketException) {
				try {
					m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
				}
				catch (ObjectDisposedException) {}
			}
		}

		/// <summary>
		/// This is the call back function which will be invoked when the socket
		/// detects any client writing of data on the stream.
		/// </summary>
		public void OnDataReceived(IAsyncResult asyn) {
			SocketPacket theSockId = null;

			try {
				// Complete the BeginReceive() asynchronous call by EndReceive() method
				// which will return the number of characters written to the stream 
				// by the client
				theSockId = (SocketPacket) asyn.AsyncState;

                // Zero bytes means the peer closed the connection gracefully.
                int iRx  = theSockId.m_currentSocket.EndReceive (asyn);

				// May be null if the connection was already removed; such a socket is closed and
				// ignored.
				ServerConnection sc = this.GetServerConnectionFromSocket(theSockId.m_currentSocket);
				if (sc == null) {
					theSockId.m_currentSocket.Close();
					return;
				}

				// Check if the connection must be closed
				if (iRx == 0) {
					// Removed from the list before the close callback runs, so the callback no
					// longer sees this client among ConnectedClients.
					lock (m_lConnections) { m_lConnections.Remove(sc); }
					sc.Disconnect();
					if (m_CallBackOnClose != null) {
						m_CallBackOnClose.Invoke(sc.ConGUID);
					}
					return;
				}

                // Copies only the bytes actually received; the shared dataBuffer is reused by the
                // next receive.
                byte[] received = new byte[iRx];

                System.Buffer.BlockCopy(theSockId.dataBuffer, 0, received, 0, iRx);

				sc.AddData(received);

				if (m_CallBackOnReceive != null) {
					m_CallBackOnReceive.Invoke(theSockId.m_ServerConnecion.ConGUID);
				}
			    // Starts the next receive only after the data is queued and the callback has run,
			    // so chunks are handled in order.
			    theSockId.m_ServerConnecion.ReceiveData();
			}
			catch (ObjectDisposedException) {
				// A disposed socket means the client went away; it is removed and the close
				// callback is raised.
				if (theSockId != null)
					this.CloseClient(theSockId.m_ServerConnecion.ConGUID);
			}
			catch (System.Net.Sockets.SocketException) {}
		}

		/// <summary>
		/// Send a message to a client.
		/// </summary>
		public void SendData(byte[] byData, Guid Dest ) {
			// Loops over every connection rather than stopping at the first Guid match.
			lock (m_lConnections) {
				for (int i = 0; i < m_lConnections.Count; i++) {
					ServerConnection sc = m_lConnections[i];
					try {
						if (sc.Connected && sc.ConGUID == Dest) {
							sc.Send(byData);
						}
					}
					catch (SocketException) {}
				}
			}
		}

		/// <summary>
		/// Send a message to all connected clients.
		/// </summary>
		public void BroadcastData(byte[] byData) {
			lock (m_lConnections) {
				foreach (ServerConnection sc in m_lConnections) {
					try {
						if (sc.Connected) {
							sc.Send(byData);
						}
					}
					catch (SocketException) {}
				}
			}
		}

		/// <summary>
		/// Returns an empty string for an unknown Guid.
		/// </summary>
		public string GetProtocolString(string Header, string Footer, Guid clientGuid) {
			ServerConnection sc = this.GetServerConnectionFromGuid(clientGuid);
			if (sc == null) {
				return "";
			}
			return sc.GetProtocolString(Header, Footer);
		}

		public int ConnectedClients {
			get {
				lock (m_lConnections) { return m_lConnections.Count; }
			}
		}

		/// <summary>
		/// Guid.Empty signals a position out of range.
		/// </summary>
		public Guid GetClientGUID(int pos) {
			lock (m_lConnections) {
				if (pos >= 0 && pos < this.m_lConnections.Count) {
					return this.m_lConnections[pos].ConGUID;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Returns -1 when the Guid is not tracked, which CloseClient(int) ignores.
		/// </summary>
		public int GetClientPos(Guid clientGuid) {
			lock (m_lConnections) {
				for (int i = 0; i < this.m_lConnections.Count; i++) {
					if (this.m_lConnections[i].ConGUID == clientGuid) {
						return i;
					}
				}
			}
			return -1;
		}

		public void PeriodicCheckClientConnections() {
			// Dead connections are collected first because removing inside the foreach would
			// invalidate the enumerator.
			List<ServerConnection> subListToEliminate = new List<ServerConnection>();

			lock (m_lConnections) {
				foreach (ServerConnection sc in m_lConnections) {
					if (!sc.Connected) {
						subListToEliminate.Add(sc);
					}
				}
			}
			if (subListToEliminate.Count > 0) {
				foreach (ServerConnection sc in subListToEliminate) {
					lock (m_lConnections) { this.m_lConnections.Remove(sc); }
					if (this.m_CallBackOnClose != null) {
						m_CallBackOnClose.Invoke(sc.ConGUID);
					}
				}
			}
		}

		public void CloseClient(int pos) {
			ServerConnection sc;
			lock (m_lConnections) {
				if (pos < 0 || pos >= this.m_lConnections.Count) {
					return;
				}
				sc = this.m_lConnections[pos];
				// Removed before Disconnect so the receive callback's ObjectDisposedException path
				// finds no position and does nothing.
				m_lConnections.RemoveAt(pos);
			}
			sc.Disconnect();
			if (m_CallBackOnClose != null) {
				m_CallBackOnClose.Invoke(sc.ConGUID);
			}
		}

		public void CloseClient(Guid clientGuid) {
			this.CloseClient(this.GetClientPos(clientGuid));
		}

		public void CloseAllClients() {
			// Always closes index 0 because each CloseClient shifts the remaining connections
			// down.
			while (this.m_lConnections.Count > 0) {
				this.CloseClient(0);
			}
		}
	}
}
