/*
 * Base protocol layer for both sides of networked play. It owns at most one Server or one
 * ClientConnection and registers its callbacks on it. It sends XML messages wrapped in a
 * FantasyMapProtocol element as ASCII bytes. Incoming bytes are split back into those envelopes
 * and handed to ProcessCommand, which derived classes override along with the other virtual hooks.
 * Images travel as STAMP_SIZE tiles encoded as Base64 PNG and are reassembled per object Guid in
 * BitmapBuilder instances kept in m_lStrokeBitmaps. A 500 ms timer polls whichever connection
 * object exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Drawing;
using FantasyMaps.GameSession;

namespace FantasyMaps.Network
{

    public class FantasyMapProtocol_L1
    {
        /// <summary>
        /// Tile edge length in pixels that SendImage uses when cutting images.
        /// </summary>
        protected static int STAMP_SIZE = 100;

        /// <summary>
        /// Log drops messages whose level is below this; levels 1 and 2, the ones used here, both
        /// pass.
        /// </summary>
        static int MIN_LOG_LEVEL = 1;

        protected bool m_bUsePassword;

        public enum SERVER_STATE
        {
            RUNNING,
            STOPPED
        }
        public enum CLIENT_STATE
        {
            DISCONNECTED,
            CONNECTED,
            AUTHENTICATED
        }
        protected Server MyServer;
        protected ClientConnection MyClient;
        /// <summary>
        /// Only separates CONNECTED from AUTHENTICATED in GetClientState; cleared at the start of
        /// every handshake, and nothing in this class sets it to true.
        /// </summary>
        protected bool   m_bAutenticated;

        /// <summary>
        /// Only stores the values; the port takes effect on the next StartServer call.
        /// </summary>
        public void SetServerParameters(int nPort, bool bUsePassword, string sPassword)
        {
            this.m_nServerPort = nPort;
            this.m_bUsePassword = bUsePassword;
            this.m_sPassword = sPassword;
        }
        #region NetworkTimer

        private void InitializeNetworkTimer ()
        {
    	    // Fires every 500 ms for the object's whole life, whether or not a server or client
    	    // exists; the handler skips whichever is null.
    	    NetworkTimer.Interval = 500;
            NetworkTimer.Enabled  = true;
            NetworkTimer.Elapsed +=
             new System.Timers.ElapsedEventHandler(NetworkTimer_Elapsed);
        }

        private void NetworkTimer_Elapsed(object sender,
        System.Timers.ElapsedEventArgs e)
        {
           if (MyServer != null)
            {
                MyServer.PeriodicCheckClientConnections();
            }
            if (MyClient != null)
            {
                MyClient.PeriodicCheckClientConnections();
            }
        }

        /// <summary>
        /// Partially received object images, one BitmapBuilder per asset Guid, kept until the last
        /// block arrives.
        /// </summary>
        private List<BitmapBuilder> m_lStrokeBitmaps = new List<BitmapBuilder>();

        #endregion // NetworkTimer
        /// <summary>
        /// Field initializers run before the constructor body, so this timer already exists when
        /// InitializeNetworkTimer configures it.
        /// </summary>
        protected System.Timers.Timer NetworkTimer = new System.Timers.Timer();
        /// <summary>
        /// Default listening port until SetServerParameters replaces it.
        /// </summary>
        protected int    m_nServerPort   = 6777;
        protected string m_sPassword     = "";
        protected string m_sPlayerName   = "";
        public FantasyMapProtocol_L1()
        {
            InitializeNetworkTimer();
        }
        public SERVER_STATE GetServerState()
        {
            // A server object that exists but has not started also counts as STOPPED.
            if (MyServer == null)
            {
                return SERVER_STATE.STOPPED;
            }
            else
            {
                if (MyServer.Started)
                {
                    return SERVER_STATE.RUNNING;
                }
                else
                {
                    return SERVER_STATE.STOPPED;
                }
            }
        }
        public CLIENT_STATE GetClientState()
        {
            if (MyClient == null)
            {
                return CLIENT_STATE.DISCONNECTED;
            }
            else
            {
                // A dropped ClientConnection reports DISCONNECTED even while MyClient is still
                // set, which is the case after OnCloseClient because that path does not clear it.
                if (MyClient.Connected)
                {
                    if (m_bAutenticated == false)
                    {
                        return CLIENT_STATE.CONNECTED;
                    }
                    else
                    {
                        return CLIENT_STATE.AUTHENTICATED;
                    }
                }
                else
                {
                    return CLIENT_STATE.DISCONNECTED;
                }
            }
        }
        public bool ServerStarted
        {
            get
            {
                return   GetServerState() == SERVER_STATE.RUNNING; 
            }
        }
        /// <summary>
        /// True only in the CONNECTED state, so it turns false once the client is authenticated.
        /// </summary>
        public bool ClientConnected
        {
            get
            {
                return GetClientState() == CLIENT_STATE.CONNECTED;
            }
        }

        protected void Log(int Level, string info)
        {
            // Does nothing when Program.NET is null, so logging is optional.
            if (Program.NET == null) return;
            if (Level < MIN_LOG_LEVEL) return;
            Program.NET.Log(info);
        }

        private void RefreshNetworkForm()
        {
            if (Program.NET == null)
                return;
            Program.NET.UpdateFromNetwork();
        }
        /// <summary>
        /// Refuses to run while acting as a client, so one instance is never both sides. Callbacks
        /// are registered before the server starts.
        /// </summary>
        public void StartServer()
        {
            if (MyClient != null) return;
            MyServer = new Server();
            MyServer.Port = m_nServerPort;
            MyServer.RegisterCallBacks(OnConnect, OnDataReceive, OnClose);
            MyServer.StartServer();
            Log(1, "Server Started!");
            RefreshNetworkForm();
            OnStartServer();
        }
        /// <summary>
        /// Also ignored while a client exists; otherwise it expects StartServer to have run first,
        /// since MyServer is used directly. Clients are closed before the listener stops.
        /// </summary>
        public void StopServer()
        {
            if (MyClient != null) return;
            DisconnectAllClients();
            MyServer.StopServer();
            MyServer = null;
            Log(1, "Server Stopped!");
            RefreshNetworkForm();
            OnStopServer();
        }
        // These are the methods that are supposed to be overriden by the derived classes
        protected virtual void OnStartServer()
        {

        }
        protected virtual void OnStopServer()
        {

        }
        protected virtual void AddPlayer(String Name, Guid ClientGuid)
        {

        }
        protected virtual void RemovePlayer(Guid ClientGuid)
        {

        }


        // The following actions are server side only
        public int ConnectedClients
        {
            get
            {
                if (MyServer == null) return 0;
                return MyServer.ConnectedClients;
            }
        }

        /// <summary>
        /// Returns Guid.Empty when no server runs; otherwise pos is a position in the server's
        /// client list.
        /// </summary>
        public Guid GetClientGuid(int pos)
        {
            if (MyServer == null) return default(Guid);
            return MyServer.GetClientGUID(pos);
        }
        public int GetClientPos(Guid clientGuid)
        {
            // -1 signals that no server is running.
            if (MyServer == null) return -1;
            return MyServer.GetClientPos(clientGuid);
        }
        public void DisconnectClient(Guid clientGuid)
        {
            if (MyServer == null) return;
            Log(1, "Disconnecting Client " + clientGuid.ToString());
            MyServer.CloseClient(clientGuid);
        }
        public void DisconnectClient(int pos)
        {
            if (MyServer == null) return;
            Log(1, "Disconnecting Client " + pos.ToString());
            MyServer.CloseClient(pos);
        }
        public void DisconnectAllClients()
        {
            if (MyServer == null) return;
            Log(1, "Disconnecting All Clients");
            MyServer.CloseAllClients();
        }

        public void OnConnect(Guid clientGuid)
        {
            Log(1, "Client Connected " + clientGuid);
            RefreshNetworkForm();
        }

        /// <summary>
        /// Drains every complete FantasyMapProtocol envelope buffered for this client. The loop
        /// ends when the server returns an empty string, and that empty string is also passed to
        /// ProcessCommand, so overrides must tolerate it.
        /// </summary>
        public void OnDataReceive(Guid clientGuid)
        {
            Log(1, "Incoming Data from " + clientGuid);
            string data = "";
            do
            {
                data = MyServer.GetProtocolString("<FantasyMapProtocol>", "</FantasyMapProtocol>", clientGuid);
                ProcessCommand(clientGuid, data);
            } while (data != "");
            RefreshNetworkForm();
        }

        /// <summary>
        /// Lets the derived class drop the player bound to this connection before the view
        /// refreshes.
        /// </summary>
        public void OnClose(Guid clientGuid)
        {
            Log(1, "Client Disconnected " + clientGuid);
            RemovePlayer(clientGuid);
            RefreshNetworkForm();
        }

        public string PlayerName
        {
            get
            {
                return m_sPlayerName;
            }
        }
        /// <summary>
        /// Stores name and password before connecting, because OnConnectCient sends them as soon as
        /// the link is up.
        /// </summary>
        public void StartClient(string IPAddress, int Port, string PlayerName, string Password)
        {
            m_sPlayerName = PlayerName;
            m_sPassword = Password;
            StartClient(IPAddress, Port);
        }
        public void StartClient(string IPAddress, int Port)
        {
            // Refuses while a server exists; the callbacks registered here drive the handshake and
            // data handling.
            if (MyServer != null) return;
            MyClient = new ClientConnection();
            MyClient.RegisterCallBacks(OnConnectCient, OnClientDataReceive, OnCloseClient);
            MyClient.Connect(IPAddress, Port);
        }
        public virtual void OnClientConnect()
        {
            Log(1, "Connected to Server");
            RefreshNetworkForm();
        }
        public virtual void OnClientDisconnect()
        {
            Log(1, "Disconnected to Server");
            RefreshNetworkForm();
        }
        /// <summary>
        /// Clears MyClient before raising OnClientDisconnect, so the hook already sees
        /// DISCONNECTED.
        /// </summary>
        public virtual void Disconnect()
        {
            if (MyClient == null) return;
            MyClient.Disconnect();
            MyClient = null;
            OnClientDisconnect();
        }

        /// <summary>
        /// Same draining loop as OnDataReceive, for the single server link; the final empty string
        /// also reaches ProcessCommand.
        /// </summary>
        public void OnClientDataReceive()
        {
            Log(1, "Incoming Data");
            string data = "";
            do
            {
                data = MyClient.GetProtocolString("<FantasyMapProtocol>", "</FantasyMapProtocol>");
                ProcessCommand(data);
            } while (data != "");
            RefreshNetworkForm();
        }
        /// <summary>
        /// MyClient stays set here, so GetClientState falls back to MyClient.Connected.
        /// </summary>
        public void OnCloseClient()
        {
            Log(1, "Connection Lost");
            OnClientDisconnect();
        }

        /// <summary>
        /// Starts the handshake: authentication is reset, then ConnectionData with the stored
        /// player name and password is sent before derived code hears about the connection.
        /// </summary>
        public void OnConnectCient()
        {
            Log(1, "Connection Estabilished");
            RefreshNetworkForm();
            // Initiate Protocol Handshake

            m_bAutenticated = false;
            SendAutenticationData();
            OnClientConnect();
        }
        protected void SendString(string strData)
        {
            Log(1, "Sending : " + strData);
            // ASCII encoding turns any non-ASCII character, for example in a player name, into
            // '?'.
            byte[] data = System.Text.Encoding.ASCII.GetBytes(strData);
            if (MyClient != null)
            {
                MyClient.SendData(data);
            }
        }
        /// <summary>
        /// Routes by Guid: a non-empty Guid means server to that client, Guid.Empty means client to
        /// server; when neither case matches, the data is not sent.
        /// </summary>
        protected void SendString(string strData, Guid clientGuid)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(strData);
            // If server write data to client
            if (MyServer != null && clientGuid != default(Guid))
            {
                MyServer.SendData(data, clientGuid);
            }
            // If client write data to server
            if (MyClient != null && clientGuid == default(Guid))
            {
                MyClient.SendData(data);
            }
        }
        /// <summary>
        /// Round-trips the bytes through a temporary file, then copies the loaded bitmap so the
        /// file is no longer held by GDI+ and can be deleted.
        /// </summary>
        protected static Bitmap FromBase64String(String bmp, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            byte[] binaryData = Convert.FromBase64String(bmp);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(binaryData);
            string tmpFileName = System.IO.Path.GetTempFileName();
            using (System.IO.FileStream fs = new System.IO.FileStream(tmpFileName, System.IO.FileMode.Open, System.IO.FileAccess.Write))
            {
                ms.WriteTo(fs);
                fs.Flush();
                fs.Close();
            }
            Bitmap result;
            using (Bitmap fileBitmap = new Bitmap(tmpFileName))
            {
                result = new Bitmap(fileBitmap);
            }
            System.IO.File.Delete(tmpFileName);
            return result;
        }
        /// <summary>
        /// Saves bmp in the given format and returns the bytes as Base64, the form carried in the
        /// InnerText of image blocks.
        /// </summary>
        public static String ToBase64String(Bitmap bmp, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            bmp.Save(ms, imageFormat);
            byte[] imageBytes = ms.ToArray();
            string base64String = Convert.ToBase64String(imageBytes);
            return base64String;
        }
        /// <summary>
        /// Cuts bmpToSend into STAMP_SIZE squares and sends each as its own envelope, column by
        /// column because x is the outer loop. For a 250x150 image with size 100, six blocks go to
        /// (0,0),(0,100),(100,0),(100,100),(200,0),(200,100) with BlockCount 1 to 6.
        /// </summary>
        protected void SendImage(Guid playerGuid, string tagBlockName, Bitmap bmpToSend, Guid ImageGuid)
        {
            Log(1, "Sending Image " + tagBlockName);
            XmlDocument       xmldoc;
            XmlElement        xelem, xEnvelop;
            int x = 0;
            int y = 0;
            int numX = bmpToSend.Width / STAMP_SIZE;
            if (numX * STAMP_SIZE < bmpToSend.Width) numX++;
            int numY = bmpToSend.Height / STAMP_SIZE;
            if (numY * STAMP_SIZE < bmpToSend.Height) numY++;
            int numBlocks = numX * numY;
            int blockCount = 1;
            while (x < bmpToSend.Width)
            {
                y = 0;
                while (y < bmpToSend.Height)
                {
                    // Every tile is a full STAMP_SIZE square; the part of the source rectangle
                    // beyond the image edge has no pixels, so that part of the tile stays
                    // transparent.
                    Bitmap TempBitmap = new Bitmap(STAMP_SIZE, STAMP_SIZE);
                    Graphics g = Graphics.FromImage(TempBitmap);
                    Rectangle rRect = new Rectangle(x, y, STAMP_SIZE, STAMP_SIZE);
                    g.DrawImage(bmpToSend, 0, 0, rRect, GraphicsUnit.Pixel);
                    g.Dispose();
                    xmldoc = new XmlDocument();
                    xelem = xmldoc.CreateElement(tagBlockName);
                    xelem.SetAttribute("Guid", ImageGuid.ToString());
                    xelem.SetAttribute("Size", STAMP_SIZE.ToString());

                    xelem.SetAttribute("X_start", x.ToString());
                    xelem.SetAttribute("Y_start", y.ToString());
                    xelem.SetAttribute("BlockCount", blockCount.ToString());
                    xelem.SetAttribute("NumBlocks", numBlocks.ToString());
                    // PctWidth and PctHeight carry the full image size, so the receiver can
                    // allocate its BitmapBuilder from whichever block arrives first.
                    xelem.SetAttribute("PctWidth", bmpToSend.Width.ToString());
                    xelem.SetAttribute("PctHeight", bmpToSend.Height.ToString());
                    xelem.InnerText = ToBase64String(TempBitmap, System.Drawing.Imaging.ImageFormat.Png);
                    xEnvelop = xmldoc.CreateElement("FantasyMapProtocol");
                    xEnvelop.AppendChild(xelem);
                    xmldoc.AppendChild(xEnvelop);
                    SendString(xmldoc.OuterXml, playerGuid);
                    y += STAMP_SIZE;
                    blockCount++;
                }
                x += STAMP_SIZE;
            }
        }

        /// <summary>
        /// Derives progress from the block counter alone: block 3 of 4 gives Start false, Completed
        /// false, Percentage 75. A missing or malformed Guid leaves ObjectGuid as Guid.Empty, but
        /// missing counters make int.Parse throw.
        /// </summary>
        protected void AnalyzeBitmapBlock(XmlElement xe, out bool Start, out bool Completed, out int Percentage, out Guid ObjectGuid)
        {
            int BlockCount = int.Parse(xe.GetAttribute("BlockCount"));
            int NumBlocks = int.Parse(xe.GetAttribute("NumBlocks"));
            ObjectGuid = default(Guid);
            try
            {
                if (xe.HasAttribute("Guid"))
                    ObjectGuid = new Guid(xe.GetAttribute("Guid"));
            }
            catch { }
            Completed = BlockCount == NumBlocks;
            Start = BlockCount == 1;
            Percentage = BlockCount * 100 / NumBlocks;
        }

        /// <summary>
        /// Reads every positional attribute SendImage writes; an unparsable Guid becomes
        /// Guid.Empty, while a missing numeric attribute throws.
        /// </summary>
        protected void GetImageBlockInfo(XmlElement xe, out int start_X, out int start_Y, out int blockCount, out int numBlocks,
                                                         out int pctWidth, out int pctHeight, out Guid AssetGuid)
        {
            start_X = int.Parse(xe.GetAttribute("X_start"));
            start_Y = int.Parse(xe.GetAttribute("Y_start"));
            blockCount = int.Parse(xe.GetAttribute("BlockCount"));
            numBlocks = int.Parse(xe.GetAttribute("NumBlocks"));
            pctWidth = int.Parse(xe.GetAttribute("PctWidth"));
            pctHeight = int.Parse(xe.GetAttribute("PctHeight"));
            try
            {
                AssetGuid = new Guid(xe.GetAttribute("Guid"));
            }
            catch (Exception)
            {
                AssetGuid = Guid.Empty;
            }
        }

        /// <summary>
        /// Server-side answer to RequestObjectBitmap: looks the object up in the current campaign
        /// and replies only to the requesting client, tagging the blocks ObjectBitmap with the
        /// object's own Guid. An unknown object, or no open campaign, sends nothing.
        /// </summary>
        protected void ProcessRequestObjectBitmap(Guid clientGuid, XmlElement xe)
        {
            Log(1, "Process Object Bitmap Request from " + clientGuid);
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null) return;
            Guid StrokeGuid = new Guid(xe.GetAttribute("ObjectGuid"));
            Bitmap strokeBitmap = campaign.GetObjectBitmap(StrokeGuid);
            if (strokeBitmap != null)
                SendImage(clientGuid, "ObjectBitmap", strokeBitmap, StrokeGuid);
        }

        protected void SendAutenticationData()
        {
            XmlDocument xmlDoc      = new XmlDocument();
            XmlElement xeData       = xmlDoc.CreateElement("ConnectionData");
            xeData.SetAttribute("PlayerName", PlayerName);
            xeData.SetAttribute("Password", m_sPassword);
            XmlElement xEnvelop     = xmlDoc.CreateElement("FantasyMapProtocol");
            xEnvelop.AppendChild(xeData);
            xmlDoc.AppendChild(xEnvelop);
            SendString(xmlDoc.OuterXml, Guid.Empty);
        }

        /// <summary>
        /// Builds but does not send the stroke announcement with the object's first corner and its
        /// size.
        /// </summary>
        protected String PrepareNewStrokeMessage(DrawingObject dro)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xeAddStroke = xmlDoc.CreateElement("AddStrokeMessage");
            xeAddStroke.SetAttribute("StrokeGuid", dro.ObjectGuid.ToString());
            xeAddStroke.SetAttribute("X", dro.GetXY1().X.ToString());
            xeAddStroke.SetAttribute("Y", dro.GetXY1().Y.ToString());
            xeAddStroke.SetAttribute("Width", dro.Width.ToString());
            xeAddStroke.SetAttribute("Height", dro.Height.ToString());
            XmlElement xEnvelop = xmlDoc.CreateElement("FantasyMapProtocol");
            xEnvelop.AppendChild(xeAddStroke);
            xmlDoc.AppendChild(xEnvelop);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// clientGuid chooses the direction as in SendString, so Guid.Empty sends from a client to
        /// the server. Logged at level 2.
        /// </summary>
        protected void SendRequestObjectBitmap(Guid ObjectGuid, Guid clientGuid)
        {
            Log(2, "Requesting Object bitmap..." + ObjectGuid);
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xeRequestBitmap = xmlDoc.CreateElement("RequestObjectBitmap");
            xeRequestBitmap.SetAttribute("ObjectGuid", ObjectGuid.ToString());
            XmlElement xEnvelop = xmlDoc.CreateElement("FantasyMapProtocol");
            xEnvelop.AppendChild(xeRequestBitmap);
            xmlDoc.AppendChild(xEnvelop);
            SendString(xmlDoc.OuterXml, clientGuid);
        }

        /// <summary>
        /// Decodes one tile and stamps it at its X_start/Y_start position. A builder is created
        /// from PctWidth/PctHeight only when none is passed in, so the first block received defines
        /// the image size.
        /// </summary>
        protected BitmapBuilder ProcessBitmapBlock(String LogString, XmlElement xe, BitmapBuilder builder)
        {
            int start_X, start_Y, blockCount, numBlocks, pctWidth, pctHeight;
            Guid AssetGuid;
            GetImageBlockInfo(xe, out start_X, out start_Y, out blockCount, out numBlocks, out pctWidth, out pctHeight, out AssetGuid);
            Log(1, LogString + " " + blockCount + "/" + numBlocks);
            Bitmap RecievedBitmap = FromBase64String(xe.InnerText, System.Drawing.Imaging.ImageFormat.Png);
            if (builder == null)
            {
                builder = new BitmapBuilder(pctWidth, pctHeight);
            }
            builder.SetStamp(start_X, start_Y, RecievedBitmap);
            builder.AssetGuid = AssetGuid;
            return builder;
        }

        protected void ProcessObjectBitmapBlock(XmlElement xe)
        {
            bool Completed, Start;
            int Percentage;
            Guid StrokeGuid;
            AnalyzeBitmapBlock(xe, out Start, out Completed, out Percentage, out StrokeGuid);
            BitmapBuilder builder = null;
            Log(1, "Receveing Object Bitmap Block");
            // Keeps the last builder whose AssetGuid matches; if none matches, ProcessBitmapBlock
            // creates a new one.
            foreach (BitmapBuilder bmpB in m_lStrokeBitmaps)
            {
                if (bmpB.AssetGuid == StrokeGuid)
                    builder = bmpB;
            }
            builder = ProcessBitmapBlock("Object Image Block", xe, builder);
            if (!m_lStrokeBitmaps.Contains(builder))
                m_lStrokeBitmaps.Add(builder);
            // Completion is judged by this block's counter reaching NumBlocks, so it relies on
            // blocks arriving in the order SendImage sends them.
            if (Completed)
            {
                OnCompleteBitmap(builder);
            }
        }
        /// <summary>
        /// The base version only discards the finished builder; overrides that use the image must
        /// still remove it from m_lStrokeBitmaps, for example by calling this.
        /// </summary>
        protected virtual void OnCompleteBitmap(BitmapBuilder builder)
        {
            m_lStrokeBitmaps.Remove(builder);
        }

        /// <summary>
        /// Client-side handler for each received envelope string; empty by default.
        /// </summary>
        protected virtual void ProcessCommand(String command)
        {
        }
        /// <summary>
        /// Server-side handler, given the Guid of the client that sent the envelope.
        /// </summary>
        protected virtual void ProcessCommand(Guid clientGuid, String command)
        {

        }
        /// <summary>
        /// Wraps the character's own XML element in CharInMapUpdate and returns the envelope text
        /// without sending it.
        /// </summary>
        protected String PrepareCharInMapUpdateMsg(FantasyMaps.GameSession.CharacterInMap cim)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xsm = xmlDoc.CreateElement("CharInMapUpdate");
            XmlElement cimEl = cim.Get_XML_Element(xmlDoc);
            xsm.AppendChild(cimEl);
            XmlElement xEnvelop = xmlDoc.CreateElement("FantasyMapProtocol");
            xEnvelop.AppendChild(xsm);
            xmlDoc.AppendChild(xEnvelop);
            return xmlDoc.OuterXml;
        }
    }
}
