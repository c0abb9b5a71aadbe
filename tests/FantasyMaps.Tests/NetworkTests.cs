/*
 * Exercises the program's multiplayer session end to end: the game master's server is started
 * through its menu items, and test players connect over loopback with a subclass of the level-one
 * protocol client that records every message. The tests then check the server's reactions, or
 * replay the recorded messages into a real level-two player client through reflection and inspect
 * the player's rebuilt campaign. The constructor puts a free port and no password into the
 * settings before any server starts or any line connects, and Dispose stops everything and
 * restores those settings. Program-wide statics are shared, and window work goes through
 * ProgramStart.Run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FantasyMaps.GameSession;
using FantasyMaps.Network;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// Network jobs: the game master's server is started from the menu on a port set in the settings;
    /// a player connects on 127.0.0.1 through the program's own protocol classes.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// A player connection (the program's L1 client) that keeps every message the server sends,
        /// so the test can see what arrives and hand it on to a player's L2 client.
        /// </summary>
        class PlayerLine : FantasyMapProtocol_L1
        {
            /// <summary>
            /// Written by the connection's receiving thread and read by the test thread, so every
            /// access locks the list itself.
            /// </summary>
            public readonly List<string> Received = new List<string>();

            public PlayerLine(string name, string password)
            {
                // Connects at once to the port held in the settings, so the test class constructor
                // must already have stored a free port there.
                StartClient("127.0.0.1", int.Parse(Program.CF.GetConfigurationItem("ServerPort")), name, password);
            }

            protected override void ProcessCommand(string command)
            {
                // Empty commands are dropped, so every kept entry can be parsed as XML by
                // Messages.
                if (command != "")
                    lock (Received) Received.Add(command);
            }

            public void Send(string xml) { SendString(xml); }

            /// <summary>What arrived so far, copied under the lock the receiving thread adds under.</summary>
            public string[] Snapshot()
            {
                lock (Received) return Received.ToArray();
            }

            /// <summary>
            /// Passes the bitmap to the base class's image sending with Guid.Empty as the first
            /// argument, so a test can answer the server's request for a stroke's bitmap.
            /// </summary>
            public void SendBitmap(string tag, Bitmap bmp, Guid guid) { SendImage(Guid.Empty, tag, bmp, guid); }

            /// <summary>
            /// Parses every message kept so far and returns, in arrival order, the first child of
            /// each root whose name equals the tag. This relies on each message having the form
            /// &lt;FantasyMapProtocol&gt;&lt;Tag .../&gt;&lt;/FantasyMapProtocol&gt;. The lock is
            /// held while parsing, so the receiving thread waits until the scan ends.
            /// </summary>
            public List<XmlElement> Messages(string tag)
            {
                List<XmlElement> list = new List<XmlElement>();
                lock (Received)
                    foreach (string s in Received)
                    {
                        XmlDocument d = new XmlDocument();
                        d.LoadXml(s);
                        XmlElement e = (XmlElement)d.DocumentElement.FirstChild;
                        if (e.Name == tag) list.Add(e);
                    }
                return list;
            }

            /// <summary>
            /// Polls every 20 ms for up to 5 seconds and returns the newest matching message,
            /// because LastOrDefault is used; when a tag repeats, a match filter picks the one the
            /// test waits for. On timeout the assertion lists pieces of what did arrive and the
            /// network window's pending lines.
            /// </summary>
            public XmlElement WaitFor(string tag, Func<XmlElement, bool> match = null)
            {
                DateTime limit = DateTime.Now.AddSeconds(5);
                while (true)
                {
                    XmlElement found = Messages(tag).LastOrDefault(e => match == null || match(e));
                    if (found != null)
                        return found;
                    if (DateTime.Now > limit)
                        lock (Received)
                            Assert.True(false, tag + " did not arrive; got " + string.Join(" ", Received.Select(r => r.Substring(20, 25))) + "\n" + string.Join("\n", ProgramStart.Field<List<string>>(Program.NET, "m_cPendingLines")));
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// The three server settings as they stood before the test, written back in Dispose.
        /// </summary>
        readonly Dictionary<string, string> m_cSavedSettings = new Dictionary<string, string>();
        /// <summary>
        /// Every line opened through Connect, so Dispose can disconnect them even after a failed
        /// assertion.
        /// </summary>
        readonly List<PlayerLine> m_lLines = new List<PlayerLine>();
        /// <summary>
        /// The player-side client built by the first PlayerProcesses call; xUnit makes a new
        /// instance for each test, so each test starts with none.
        /// </summary>
        FantasyMapProtocol_L2_Client m_oPlayer;

        /// <summary>
        /// Saves the server settings, then sets a free port and turns the password off, so
        /// StartServer with no argument gives an open server.
        /// </summary>
        public NetworkTests()
        {
            MainForm mf = ProgramStart.MainForm;
            Program.CAMPAIGN_ENABLED = true;
            foreach (string key in new[] { "ServerPort", "ServerUsePassword", "ServerPassword" })
                m_cSavedSettings[key] = Program.CF.GetConfigurationItem(key);
            Program.CF.UpdateConfigurationItem("ServerPort", FreePort().ToString());
            Program.CF.UpdateConfigurationItem("ServerUsePassword", "false");
            Program.CF.UpdateConfigurationItem("ServerPassword", "");
        }

        /// <summary>
        /// Closes the player lines first, then stops the server through its menu on the program's
        /// thread. It clears the shared server, client and campaign, deletes the campaign's maps,
        /// hides the network window and refreshes the menus, so the next test finds the program
        /// idle. The settings are restored last, after the server has stopped.
        /// </summary>
        public void Dispose()
        {
            foreach (PlayerLine l in m_lLines)
                l.Disconnect();
            ProgramStart.Run(() =>
            {
                if (Program.FMP_Server != null)
                    ProgramStart.Click("stopServerToolStripMenuItem");
                Program.FMP_Server = null;
                Program.FMP_Client = null;
                if (Program.MF.CurrentCampaign != null)
                    Program.MF.CurrentCampaign.DeleteAllMaps();
                Program.MF.CurrentCampaign = null;
                Program.NET.Visible = false;
                Program.MF.UpdateMenuEnablesAndChecks();
            });
            foreach (KeyValuePair<string, string> kv in m_cSavedSettings)
                Program.CF.UpdateConfigurationItem(kv.Key, kv.Value);
        }

        /// <summary>
        /// Tries random ports from 27000 to 27999 (Next excludes 28000) by briefly listening on
        /// loopback; a port that throws SocketException, for example one already in use, is skipped
        /// and another is drawn.
        /// </summary>
        static int FreePort()
        {
            Random r = new Random();
            while (true)
            {
                int port = r.Next(27000, 28000);
                try
                {
                    TcpListener l = new TcpListener(IPAddress.Loopback, port);
                    l.Start();
                    l.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// Polls the condition every 20 ms and fails with the given text once 5 seconds have passed
        /// without it holding.
        /// </summary>
        static void Wait(Func<bool> done, string what)
        {
            DateTime limit = DateTime.Now.AddSeconds(5);
            while (!done())
            {
                Assert.True(DateTime.Now < limit, what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// A null password keeps the open server set up by the constructor; any other value turns
        /// the password on first. Either way the menu click must leave the program acting as
        /// server.
        /// </summary>
        static void StartServer(string password = null)
        {
            if (password != null)
            {
                Program.CF.UpdateConfigurationItem("ServerUsePassword", "true");
                Program.CF.UpdateConfigurationItem("ServerPassword", password);
            }
            ProgramStart.Click("startServerToolStripMenuItem");
            Assert.True(Program.IsServer);
        }

        /// <summary>
        /// Registering the line is what lets Dispose disconnect it.
        /// </summary>
        PlayerLine Connect(string name, string password = "")
        {
            PlayerLine l = new PlayerLine(name, password);
            m_lLines.Add(l);
            return l;
        }

        /// <summary>
        /// A bare TCP connect to the configured port; an accepted connection means the server is
        /// listening, and it is closed again at once.
        /// </summary>
        static bool Listening()
        {
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    c.Connect("127.0.0.1", int.Parse(Program.CF.GetConfigurationItem("ServerPort")));
                    return true;
                }
            }
            catch (SocketException) { return false; }
        }

        /// <summary>A campaign with the map "Dungeon" (fog of war, a background with a red square)
        /// and the PC "Hero" owned by Alice, his token at (100, 60); nothing is active yet.</summary>
        static CampaignMap NewCampaign(Bitmap background)
        {
            // Runs on the program's thread. The campaign becomes the current one before the map is
            // added. The map's 250 x 150 size matches the bitmap built by Background.
            return ProgramStart.Run(() =>
            {
                Campaign c = new Campaign();
                c.CampaignName = "Saga";
                Program.MF.CurrentCampaign = c;
                CampaignMap map = new CampaignMap();
                map.CanvasName = "Dungeon";
                map.SetSize(new Size(250, 150));
                map.VisionType = CampaignMap.VISION_TYPE.FOW;
                map.SetBackground(background);
                c.AddMap(map);
                Character hero = new Character();
                hero.Name = "Hero";
                hero.AddPlayer("Alice");
                c.AddCharacter(hero);
                CharacterInMap token = new CharacterInMap(hero);
                token.SetXY1(100, 60);
                map.InsertCharacterInMap(token);
                return map;
            });
        }

        /// <summary>
        /// Green with a red square covering 10 to 39 on both axes, so pixel (20, 20) is red and
        /// (240, 140) is green.
        /// </summary>
        static Bitmap Background()
        {
            Bitmap b = new Bitmap(250, 150);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Green);
                g.FillRectangle(Brushes.Red, 10, 10, 30, 30);
            }
            return b;
        }

        /// <summary>Hands what a player received to a player's L2 client on a campaign of its own,
        /// as the program does after "Connect to Session"; the game master's side is stopped first.
        /// A later call goes on with the same player.</summary>
        CampaignMap PlayerProcesses(IEnumerable<string> messages)
        {
            // Setup runs only on the first call; later calls go straight on with the same client
            // and campaign.
            ProgramStart.Run(() =>
            {
                if (m_oPlayer != null)
                    return;
                // Stops the server so that the program, like a player's copy of it, holds only the
                // client's campaign.
                if (Program.FMP_Server != null)
                    ProgramStart.Click("stopServerToolStripMenuItem");
                if (Program.MF.CurrentCampaign != null)
                    Program.MF.CurrentCampaign.DeleteAllMaps();
                Program.MF.CurrentCampaign = new Campaign();
                m_oPlayer = new FantasyMapProtocol_L2_Client();
                // Sets the private player name on the base class so that ownership and control
                // checks on the player's side match the name the server was given.
                typeof(FantasyMapProtocol_L1).GetField("m_sPlayerName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_oPlayer, "Alice");
                Program.FMP_Client = m_oPlayer;
            });
            // Looks up the single-string overload of the non-public message handler, the method a
            // live connection calls for each message.
            MethodInfo process = typeof(FantasyMapProtocol_L2_Client).GetMethod("ProcessCommand", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
            // On the program's thread, so the map is not painted while a message changes it.
            ProgramStart.Run(() =>
            {
                // Messages are applied in the order they arrived, as a connection would apply
                // them.
                foreach (string m in messages)
                    process.Invoke(m_oPlayer, new object[] { m });
            });
            // Gives null when no map has arrived, for example after the game master deactivates
            // every map.
            return ProgramStart.Run(() => Program.MF.CurrentCampaign.GetNumMaps() > 0 ? Program.MF.CurrentCampaign.GetMap(0) : null);
        }

        [Fact]
        public void ServerConfigurationOkStoresPortAndPassword()
        {
            ProgramStart.Run(() =>
            {
                using (frmNetworkConfig f = new frmNetworkConfig())
                {
                    // The load handler fills the fields from the settings; the port field must
                    // show the stored port before it is edited.
                    typeof(frmNetworkConfig).GetMethod("frmNetworkConfig_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { f, EventArgs.Empty });
                    Assert.Equal(Program.CF.GetConfigurationItem("ServerPort"), ProgramStart.Field<TextBox>(f, "txtPort").Text);
                    ProgramStart.Field<TextBox>(f, "txtPort").Text = "27999";
                    ProgramStart.Field<CheckBox>(f, "chkUsePassword").Checked = true;
                    ProgramStart.Field<TextBox>(f, "txtPassword").Text = "secret";
                    // Invoking the OK handler directly stores the fields without showing the
                    // dialog; Dispose puts the three settings back afterwards.
                    typeof(frmNetworkConfig).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { f, EventArgs.Empty });
                }
            });
            Assert.Equal("27999", Program.CF.GetConfigurationItem("ServerPort"));
            Assert.Equal("true", Program.CF.GetConfigurationItem("ServerUsePassword"));
            Assert.Equal("secret", Program.CF.GetConfigurationItem("ServerPassword"));
        }

        [Fact]
        public void StartAndStopServerFromTheMenu()
        {
            StartServer();
            // A real TCP connection must be accepted, and the stop item must be enabled, while the
            // server runs.
            Assert.True(Listening());
            ProgramStart.Run(() => Assert.True(ProgramStart.Field<ToolStripMenuItem>(Program.MF, "stopServerToolStripMenuItem").Enabled));

            ProgramStart.Click("stopServerToolStripMenuItem");
            Assert.False(Program.IsServer);
            // After stopping, the program is no longer server and the port refuses connections.
            Assert.False(Listening());
        }

        [Fact]
        public void PlayerIsLetInOnlyWithTheServerPassword()
        {
            NewCampaign(Background());
            StartServer("secret");

            // Logs in with a wrong password against a server that requires one.
            PlayerLine intruder = Connect("Mallory", "wrong");
            // The server must drop this line, and no campaign data may ever have reached it.
            Wait(() => intruder.GetClientState() == FantasyMapProtocol_L1.CLIENT_STATE.DISCONNECTED, "a wrong password is not refused");
            Assert.Empty(intruder.Messages("CampaignData"));

            // A connection that never logs in cannot chat.
            using (TcpClient silent = new TcpClient("127.0.0.1", int.Parse(Program.CF.GetConfigurationItem("ServerPort"))))
            {
                // Raw protocol bytes sent without any login step.
                byte[] chat = System.Text.Encoding.ASCII.GetBytes("<FantasyMapProtocol><ChatMessage Text=\"Spam\" /></FantasyMapProtocol>");
                silent.GetStream().Write(chat, 0, chat.Length);

                PlayerLine alice = Connect("Alice", "secret");
                Assert.Equal("Saga", alice.WaitFor("CampaignData").GetAttribute("Name"));
                // Only the player who logged in is listed; neither the refused line nor the raw
                // connection appears.
                Assert.Equal(new[] { "Alice" }, Program.FMP_Server.ConnectedPlayersList);
                alice.Send("<FantasyMapProtocol><ChatMessage Text=\"A six\" /></FantasyMapProtocol>");
                // The chat history that carries the player's own message must not carry the text
                // sent by the connection that never logged in.
                Assert.DoesNotContain("Spam", alice.WaitFor("ChatHistory", e => e.InnerXml.Contains("A six")).InnerXml);
            }
        }

        [Fact]
        public void ServerWithoutPasswordLetsAPlayerIn()
        {
            NewCampaign(Background());
            StartServer();
            // With the password switch off, any password is accepted.
            PlayerLine alice = Connect("Alice", "anything");
            Assert.Equal("Saga", alice.WaitFor("CampaignData").GetAttribute("Name"));
        }

        [Fact]
        public void ConnectToSessionLogsInAndRunsOnClientConnect()
        {
            StartServer();
            // Uses the program's own level-two client, set as the program's client before it
            // connects, instead of a recording line.
            FantasyMapProtocol_L2_Client client = new FantasyMapProtocol_L2_Client();
            Program.FMP_Client = client;
            client.StartClient("127.0.0.1", int.Parse(Program.CF.GetConfigurationItem("ServerPort")), "Alice", "");
            try
            {
                Wait(() => Program.FMP_Server.ConnectedPlayersList.Contains("Alice"), "the player is not logged in");
                // The log is read only after the network window is shown.
                ProgramStart.Run(() => Program.NET.Visible = true);
                Assert.Contains(ProgramStart.Run(() => ProgramStart.Field<ListBox>(Program.NET, "lstLog").Items.Cast<string>().ToList()),
                                s => s.EndsWith("Connected to Server"));
            }
            finally
            {
                // This client is not in m_lLines, so it is disconnected here rather than in
                // Dispose.
                client.Disconnect();
            }
        }

        [Fact]
        public void DisconnectFromTheMenuLeavesTheSession()
        {
            StartServer();
            FantasyMapProtocol_L2_Client client = new FantasyMapProtocol_L2_Client();
            // As "Connect to Session" does: the client is the program's before it connects, and the
            // menus are updated after.
            ProgramStart.Run(() =>
            {
                // Setup and connection happen in one call on the program's thread, with the menus
                // refreshed after StartClient, so the disconnect item is enabled before it is
                // clicked.
                Program.MF.CurrentCampaign = new Campaign();
                Program.FMP_Client = client;
                client.StartClient("127.0.0.1", int.Parse(Program.CF.GetConfigurationItem("ServerPort")), "Alice", "");
                Program.MF.UpdateMenuEnablesAndChecks();
            });
            Wait(() => Program.FMP_Server.ConnectedPlayers == 1, "the player is not logged in");

            ProgramStart.Click("disconnectToolStripMenuItem");

            // The disconnect must clear the program's client and campaign and end the server's
            // session for that player.
            Assert.Null(Program.FMP_Client);
            Assert.Null(ProgramStart.Run(() => Program.MF.CurrentCampaign));
            Wait(() => Program.FMP_Server.ConnectedPlayers == 0, "the server still lists the player");
        }

        [Fact]
        public void ShowNetworkLogShowsTheServerStart()
        {
            StartServer();
            // The menu item must show the network window, and its log must already hold the server
            // start line.
            ProgramStart.Click("showNetworkLogToolStripMenuItem");
            Assert.True(ProgramStart.Run(() => Program.NET.Visible));
            Assert.Contains(ProgramStart.Run(() => ProgramStart.Field<ListBox>(Program.NET, "lstLog").Items.Cast<string>().ToList()),
                            s => s.EndsWith("Server Started!"));
        }

        [Fact]
        public void PlayerReceivesCampaignActiveMapBackgroundFogAndTokens()
        {
            CampaignMap gmMap = NewCampaign(Background());
            Guid token = ProgramStart.Run(() => gmMap.GetCharacterInMap(0).ObjectGuid);
            // The chat row is added before the server starts, so it reaches the player only
            // through the history sent at login.
            ProgramStart.Run(() => Program.MF.CurrentCampaign.AddChatRow(new Utility.ChatRow("Welcome", "")));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("ChatHistory");
            // No map is active yet, so no background has been sent.
            Assert.Empty(alice.Messages("BackgroundBitmap"));

            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            // The background travels in numbered blocks; the test waits for the message whose
            // BlockCount equals NumBlocks.
            alice.WaitFor("BackgroundBitmap", e => e.GetAttribute("BlockCount") == e.GetAttribute("NumBlocks"));
            // The character already belongs to this player, so it arrives marked as owned.
            Assert.Equal("True", alice.WaitFor("Character").GetAttribute("Owned"));

            CampaignMap map = PlayerProcesses(alice.Snapshot());

            ProgramStart.Run(() =>
            {
                Assert.Equal("Saga", Program.MF.CurrentCampaign.CampaignName);
                Assert.Equal("Dungeon", map.CanvasName);
                Assert.Equal(new Size(250, 150), map.GetSize());
                Assert.Equal(CampaignMap.VISION_TYPE.FOW, map.VisionType);
                Bitmap bg = map.GetBackbitmap();
                Assert.Equal(Color.Red.ToArgb(), bg.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.Green.ToArgb(), bg.GetPixel(240, 140).ToArgb());
                Bitmap fog = map.GetFOWPlayerBitmap();
                // No fog has been erased, so the player's fog is black both over the red square
                // and in the far corner.
                Assert.Equal(Color.Black.ToArgb(), fog.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), fog.GetPixel(240, 140).ToArgb());
                CharacterInMap cim = map.GetCharacterInMap(token);
                Assert.NotNull(cim);
                Assert.Equal(new Point(100, 60), cim.GetXY1());
                // The token keeps its guid, its position (100, 60) and the player's control after
                // the replay.
                Assert.True(cim.ControlledByPlayer("Alice"));
                Assert.Contains("Welcome", alice.Messages("ChatHistory").Last().OuterXml);
            });
        }

        [Fact]
        public void ActivatingAMapWithoutBackgroundAndDeactivatingReachThePlayer()
        {
            CampaignMap gmMap = NewCampaign(null);
            StartServer();
            PlayerLine alice = Connect("Alice");
            // At login no map is active, so the stage data has no stage name.
            XmlElement none = alice.WaitFor("StageData");
            Assert.False(none.HasAttribute("StageName"));

            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            alice.WaitFor("StageData", e => e.GetAttribute("StageName") == "Dungeon");
            alice.WaitFor("StageCharList");
            Assert.True(Program.IsServer);

            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(null));
            // Three stage messages in all: one at login, one on activation and one on
            // deactivation.
            Wait(() => alice.Messages("StageData").Count == 3, "no stage sent on deactivation");

            // After the deactivating message the player's campaign holds no map, so the result is
            // null.
            Assert.Null(PlayerProcesses(alice.Snapshot()));
        }

        [Fact]
        public void PlayerMovesHisTokenUnderEachMovementRule()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");

            // The game master sets the rules; each reaches the player.
            foreach (CampaignMap.MOVEMENT_TYPE rule in new[] { CampaignMap.MOVEMENT_TYPE.BLOCKED, CampaignMap.MOVEMENT_TYPE.TURN })
            {
                ProgramStart.Run(() => gmMap.MovementType = rule);
                alice.WaitFor("MovementTypeChange", e => e.GetAttribute("MovementType") == ((int)rule).ToString());
            }
            // The token update must come with the movement token set.
            ProgramStart.Run(() => gmMap.EnableSingleMovement(null));
            alice.WaitFor("CharInMapUpdate", e => e.InnerXml.Contains("MovementToken=\"True\""));
            // Taken before the player's own move, so the replay leaves the token at its first
            // place with movement active.
            string[] toPlayer = alice.Snapshot();

            // The player moves the token: the server applies it to the active map, even with no tab
            // open, and sends it back to its players.
            XmlDocument d = new XmlDocument();
            XmlElement move = d.CreateElement("CharInMapUpdate");
            ProgramStart.Run(() =>
            {
                CharacterInMap moved = new CharacterInMap();
                // Copies the active map's token through its XML form, so the guid matches, then
                // moves the copy to (130, 70).
                moved.From_XML_Element(gmMap.GetCharacterInMap(0).Get_XML_Element(d));
                moved.SetXY1(130, 70);
                move.AppendChild(moved.Get_XML_Element(d));
            });
            alice.Send("<FantasyMapProtocol>" + move.OuterXml + "</FantasyMapProtocol>");
            // Only the game master's active map is checked, and the move must also come back to
            // the player with X="130".
            Wait(() => ProgramStart.Run(() => gmMap.GetCharacterInMap(0).GetXY1()) == new Point(130, 70), "the move is not applied to the active map");
            alice.WaitFor("CharInMapUpdate", e => e.InnerXml.Contains("X=\"130\""));

            // On the player's side the rule decides where the token may go (its centre is at 125, 85;
            // scale 0.3 px per unit; Hero moves 15).
            CampaignMap map = PlayerProcesses(toPlayer);
            ProgramStart.Run(() =>
            {
                CharacterInMap cim = map.GetCharacterInMap(0);
                Assert.Equal(CampaignMap.MOVEMENT_TYPE.TURN, map.MovementType);
                // Under TURN a point 2 px from the token's centre is allowed and one 75 px away is
                // refused.
                Assert.True(cim.CanMoveTo(new Point(127, 85)));
                Assert.False(cim.CanMoveTo(new Point(200, 85)));
                // Once movement is deactivated even the near point is refused, and BLOCKED refuses
                // it too; FREE allows the far point.
                cim.DeactivateMovement();
                Assert.False(cim.CanMoveTo(new Point(127, 85)));
                map.MovementType = CampaignMap.MOVEMENT_TYPE.BLOCKED;
                Assert.False(cim.CanMoveTo(new Point(127, 85)));
                map.MovementType = CampaignMap.MOVEMENT_TYPE.FREE;
                Assert.True(cim.CanMoveTo(new Point(200, 85)));
            });
        }

        [Fact]
        public void TokenStatesReachThePlayer()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");

            ProgramStart.Run(() =>
            {
                CharacterInMap cim = gmMap.GetCharacterInMap(0);
                cim.ChrSleeping = true;
                cim.ChrDead = true;
                cim.ChrInvisible = true;
                cim.ChrBlocked = true;
                // The four flags are set directly and then sent with one explicit update.
                Program.FMP_Server.SendCharUpdate(cim);
            });
            // Each state change is sent on its own: wait for the update that carries all four.
            alice.WaitFor("CharInMapUpdate", e => new[] { "Sleeping", "Dead", "Visible", "Blocked" }.All(a => e.InnerXml.Contains(a + "=\"True\"")));

            CampaignMap map = PlayerProcesses(alice.Snapshot());
            ProgramStart.Run(() =>
            {
                CharacterInMap cim = map.GetCharacterInMap(0);
                // After replay, the player's token carries all four states.
                Assert.True(cim.ChrSleeping);
                Assert.True(cim.ChrDead);
                Assert.True(cim.ChrInvisible);
                Assert.True(cim.ChrBlocked);
            });
        }

        [Fact]
        public void FogUpdatesReachThePlayer()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            // The whole fog has arrived once the last block, whose BlockCount equals NumBlocks, is
            // in.
            alice.WaitFor("FogOfWar", e => e.GetAttribute("BlockCount") == e.GetAttribute("NumBlocks"));

            ProgramStart.Run(() =>
            {
                DrawingClasses.D_Brush brush = new DrawingClasses.D_Brush();
                brush.Size = 20;
                brush.Circular = true;
                // A stroke wholly off the map changes nothing and sends nothing.
                Assert.True(gmMap.StartStroke(400, 400, PanelToolBox.GuiMode.FOG_ERASE));
                gmMap.PerformStroke(400, 400, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                gmMap.EndStroke(PanelToolBox.GuiMode.FOG_ERASE);
                // The game master erases fog from (50, 50) to (200, 100).
                gmMap.StartStroke(50, 50, PanelToolBox.GuiMode.FOG_ERASE);
                // Eleven points in steps of (15, 5): i = 0 gives (50, 50), i = 5 gives (125, 75)
                // and i = 10 gives (200, 100).
                for (int i = 0; i <= 10; i++)
                    gmMap.PerformStroke(50 + i * 15, 50 + i * 5, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                gmMap.EndStroke(PanelToolBox.GuiMode.FOG_ERASE);
            });
            // Waits for the last block of the fog update that the finished stroke sends.
            alice.WaitFor("FOW_Update_block", e => e.GetAttribute("BlockCount") == e.GetAttribute("NumBlocks"));

            CampaignMap map = PlayerProcesses(alice.Snapshot());
            ProgramStart.Run(() =>
            {
                Bitmap fog = map.GetFOWPlayerBitmap();
                // Alpha 0 means the fog is cleared at the stroke's start, middle and end.
                Assert.Equal(0, fog.GetPixel(50, 50).A);
                Assert.Equal(0, fog.GetPixel(200, 100).A);
                Assert.Equal(0, fog.GetPixel(125, 75).A);
                // Points far from the stroke, near the lower left and upper right corners, keep
                // black fog.
                Assert.Equal(Color.Black.ToArgb(), fog.GetPixel(20, 130).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), fog.GetPixel(240, 20).ToArgb());
            });
        }

        [Fact]
        public void ChatTravelsBothWays()
        {
            NewCampaign(Background());
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("ChatHistory");

            ProgramStart.Run(() => Program.MF.CurrentCampaign.AddChatRow(new Utility.ChatRow("Roll for it", "")));
            // A row added by the game master is sent as a new chat history.
            alice.WaitFor("ChatHistory", e => e.InnerXml.Contains("Roll for it"));

            alice.Send("<FantasyMapProtocol><ChatMessage Text=\"A six\" /></FantasyMapProtocol>");
            // The player's message comes back in the history marked with the sending player's
            // name.
            alice.WaitFor("ChatHistory", e => e.InnerXml.Contains("Player=\"Alice\"") && e.InnerXml.Contains("A six"));
        }

        [Fact]
        public void PlayersPingShowsOnTheActiveMap()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");

            XmlDocument d = new XmlDocument();
            // A circle animation at (80, 40), wrapped in the protocol's start animation element.
            string ping = new Animations.A_Circle(new Point(80, 40)).Get_XML_Element(d).OuterXml;
            alice.Send("<FantasyMapProtocol><StartAniamation>" + ping + "</StartAniamation></FantasyMapProtocol>");
            // The animation must appear on the active map and disappear after the stop message.
            Wait(() => ProgramStart.Run(() => gmMap.AnimationCount) == 1, "the ping is not on the active map");
            alice.Send("<FantasyMapProtocol><StopAniamation /></FantasyMapProtocol>");
            Wait(() => ProgramStart.Run(() => gmMap.AnimationCount) == 0, "the ping does not stop");
        }

        [Fact]
        public void FreeFormStrokesTravel()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");

            // The game master draws with "Free Form": the stroke is announced to the player.
            Guid gmStroke = ProgramStart.Run(() =>
            {
                DrawingClasses.D_Brush brush = new DrawingClasses.D_Brush();
                brush.Size = 10;
                brush.ForeColor = Color.Red;
                // Six points from (30, 30) to (80, 30) painted red with a 10 px brush; the
                // finished stroke's guid is what the player must be told about.
                Assert.True(gmMap.StartStroke(30, 30, PanelToolBox.GuiMode.PAINT));
                for (int i = 0; i <= 5; i++)
                    gmMap.PerformStroke(30 + i * 10, 30, PanelToolBox.GuiMode.PAINT, brush);
                gmMap.EndStroke(PanelToolBox.GuiMode.PAINT);
                return gmMap.GetStroke(0).ObjectGuid;
            });
            alice.WaitFor("AddStrokeMessage", e => e.GetAttribute("StrokeGuid") == gmStroke.ToString());

            // The player's stroke: announced, its bitmap asked for and sent, then shown on the active map.
            Guid stroke = Guid.NewGuid();
            // Announces a 40 x 20 stroke at (60, 70) without its picture.
            alice.Send("<FantasyMapProtocol><AddStrokeMessage StrokeGuid=\"" + stroke + "\" X=\"60\" Y=\"70\" Width=\"40\" Height=\"20\" /></FantasyMapProtocol>");
            // The server asks for the stroke's bitmap by its guid before using it.
            alice.WaitFor("RequestObjectBitmap", e => e.GetAttribute("ObjectGuid") == stroke.ToString());
            Bitmap drawn = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(drawn))
                g.FillRectangle(Brushes.Blue, 0, 0, 40, 20);
            alice.SendBitmap("ObjectBitmap", drawn, stroke);
            // Once the bitmap has arrived, the stroke is announced back to the player.
            alice.WaitFor("AddStrokeMessage", e => e.GetAttribute("StrokeGuid") == stroke.ToString());
            ProgramStart.Run(() =>
            {
                Assert.Equal(2, gmMap.GetNumStrokes());
                // The active map holds both strokes, and the centre (20, 10) of the player's
                // bitmap is blue.
                Assert.Equal(Color.Blue.ToArgb(), gmMap.GetStroke(stroke).GetStrokeBitmap().GetPixel(20, 10).ToArgb());
            });
        }

        [Fact]
        public void PlayersOwnStrokeComesBackOnce()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");

            // The player's stroke reaches the game master, who sends it to every player.
            Guid stroke = Guid.NewGuid();
            alice.Send("<FantasyMapProtocol><AddStrokeMessage StrokeGuid=\"" + stroke + "\" X=\"60\" Y=\"70\" Width=\"40\" Height=\"20\" /></FantasyMapProtocol>");
            alice.WaitFor("RequestObjectBitmap");
            // An empty 40 x 20 bitmap is enough here; only the number of strokes is checked.
            alice.SendBitmap("ObjectBitmap", new Bitmap(40, 20), stroke);
            alice.WaitFor("AddStrokeMessage");
            string[] got = alice.Snapshot();

            // The player holds it already, as his Free Form left it, when it comes back.
            CampaignMap map = PlayerProcesses(got.Where(m => !m.Contains("<AddStrokeMessage")));
            ProgramStart.Run(() =>
            {
                // The stroke as the player's own drawing left it, with the same guid and geometry
                // as announced.
                DrawingClasses.D_Graffite own = new DrawingClasses.D_Graffite(60, 70, 40, 20);
                own.ObjectGuid = stroke;
                map.InsertStroke(own);
            });
            // Then the announcements alone; one stroke must remain, so a stroke with a guid the
            // map already holds is not added again.
            PlayerProcesses(got.Where(m => m.Contains("<AddStrokeMessage")));
            Assert.Equal(1, ProgramStart.Run(() => map.GetNumStrokes()));
        }

        [Fact]
        public void PlayerAppliesTheGameMastersChangesOnTheWindowThread()
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() => Program.MF.CurrentCampaign.SetActiveMap(gmMap));
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");
            ProgramStart.Run(() => gmMap.VisionType = CampaignMap.VISION_TYPE.FOW_DISTANCE);
            alice.WaitFor("VisionTypeChange");
            string[] got = alice.Snapshot();
            // Replays everything except the vision change, so the map is still FOW.
            CampaignMap map = PlayerProcesses(got.Where(m => !m.Contains("<VisionTypeChange")));

            // The change arrives on the player's socket thread while the window thread is busy
            // (painting the sight pictures the change rebuilds): it waits for the window thread.
            ClientConnection line = new ClientConnection();
            // The vision change message goes into a connection object as raw bytes, and that
            // object becomes the client's private connection.
            line.AddData(System.Text.Encoding.ASCII.GetBytes(got.Last(m => m.Contains("<VisionTypeChange"))));
            typeof(FantasyMapProtocol_L1).GetField("MyClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_oPlayer, line);
            ProgramStart.Run(() =>
            {
                // While this code holds the window thread, a second thread handles the received
                // data as the socket thread would.
                Thread socket = new Thread(m_oPlayer.OnClientDataReceive);
                socket.Start();
                // The join is bounded to 2000 ms, because the socket thread's change waits for the
                // window thread that is blocked here.
                socket.Join(2000);
                // While the window thread is held, the change has not reached the map.
                Assert.Equal(CampaignMap.VISION_TYPE.FOW, map.VisionType);
            });
            // Once the window thread is free, the change is applied and the map shows
            // FOW_DISTANCE.
            Assert.Equal(CampaignMap.VISION_TYPE.FOW_DISTANCE, ProgramStart.Run(() => map.VisionType));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AssociatingAPcGivesThePlayerHisToken(bool fromThePcNode)
        {
            CampaignMap gmMap = NewCampaign(Background());
            ProgramStart.Run(() =>
            {
                // The character loses its player before the server starts, so the player first
                // receives it as not owned.
                Program.MF.CurrentCampaign.GetCharacter(0).RemovePlayer("Alice");
                Program.MF.CurrentCampaign.SetActiveMap(gmMap);
            });
            StartServer();
            PlayerLine alice = Connect("Alice");
            alice.WaitFor("StageCharList");
            Assert.Equal("False", alice.WaitFor("Character").GetAttribute("Owned"));

            // Player node > "Associate PC" (or PC node > "Associated Players"): Hero and Alice are
            // associated and the dialog closed.
            ProgramStart.Run(() =>
            {
                // Sets up both context menus for the first player and the first character.
                Program.PlayerContextMenu.SetEnables(Program.FMP_Server.GetPlayer(0));
                Program.CampaignCharacterContextMenu.SetEnables(Program.MF.CurrentCampaign.GetCharacter(0));
                // The timer ticks on the window thread, so it can find the association dialog
                // opened by the menu handler invoked below and finish it.
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                t.Interval = 100;
                t.Tick += (o, e) =>
                {
                    frmPlayerPCAssociation f = Application.OpenForms.OfType<frmPlayerPCAssociation>().FirstOrDefault();
                    frmCharacterPlayersAssociation pc = Application.OpenForms.OfType<frmCharacterPlayersAssociation>().FirstOrDefault();
                    // Keeps polling until one of the two dialogs is open.
                    if (f == null && pc == null) return;
                    t.Stop();
                    if (pc != null)
                    {
                        // The character's dialog takes the player by name; the player's dialog
                        // takes the first listed character through its associate button.
                        pc.AssociatePlayer("Alice");
                        pc.Close();
                        return;
                    }
                    ProgramStart.Field<ListView>(f, "listAvailablePC").Items[0].Selected = true;
                    typeof(frmPlayerPCAssociation).GetMethod("btnAssociatePC_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { f, EventArgs.Empty });
                    f.Close();
                };
                t.Start();
                // The theory value selects which menu handler opens a dialog.
                if (fromThePcNode)
                    typeof(ContextMenus.CM_CampaignCharacter).GetMethod("AssociatePlayerCommand_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Program.CampaignCharacterContextMenu, new object[] { null, EventArgs.Empty });
                else
                    typeof(ContextMenus.CM_Player).GetMethod("AssociateCommand_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Program.PlayerContextMenu, new object[] { null, EventArgs.Empty });
            });
            alice.WaitFor("Character", e => e.GetAttribute("Owned") == "True");
            // The association sends the stage's character list again, so the player has received
            // two lists.
            Wait(() => alice.Messages("StageCharList").Count == 2, "the stage list is not sent again");

            CampaignMap map = PlayerProcesses(alice.Snapshot());
            ProgramStart.Run(() =>
            {
                // After replay the single token is controlled by the player.
                Assert.Equal(1, map.GetNumCharactersInMap());
                Assert.True(map.GetCharacterInMap(0).ControlledByPlayer("Alice"));
            });
        }

        [Fact]
        public void GameMasterSeesTheMapAsAPlayer()
        {
            CampaignMap gmMap = NewCampaign(Background());
            StartServer();
            ProgramStart.Run(() =>
            {
                // Without an impersonated player, the map gives no player bitmap.
                Assert.Null(gmMap.GetPlayerBitmap());
                gmMap.ImpersonatedPlayer = "Alice";
                Bitmap seen = gmMap.GetPlayerBitmap();
                Assert.NotNull(seen);
                // With a player name set, the map gives a bitmap whose pixel over the red square
                // is red; clearing the name gives null again.
                Assert.Equal(Color.Red.ToArgb(), seen.GetPixel(20, 20).ToArgb());
                gmMap.ImpersonatedPlayer = "";
                Assert.Null(gmMap.GetPlayerBitmap());
            });
        }
    }
}
