/*
 * Runs the server side of the map-sharing protocol. It keeps the list of logged-in players, parses
 * incoming XML commands from clients and hands each one to a handler, and builds XML messages that
 * push campaign, stage, fog-of-war, character, chat and stroke state to one player or to all of
 * them. Each connection is known by a Guid and each player by a name. Most senders take a name,
 * turn it into a Guid with FromPlayerNameToGuid, and return quietly when the player is not in the
 * list. A client must send ConnectionData first, which registers it and pushes the full campaign
 * and stage; until then ProcessCommand drops everything except ConnectionData and Disconnect.
 * Every message is a FantasyMapProtocol root element wrapping one command element, sent as its
 * OuterXml string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Drawing;
using FantasyMaps.GameSession;
using System.Drawing.Imaging;

namespace FantasyMaps.Network
{
    class FantasyMapProtocol_L2_Server : FantasyMapProtocol_L1
    {
        /// <summary>
        /// Players in login order, one entry per connection. AddPlayer keeps names unique by
        /// evicting an older entry with the same name, which lets the name-to-Guid lookups treat a
        /// name as a key. Every broadcast and every per-player push walks this list.
        /// </summary>
        private List<NetworkPlayer> m_lPlayersList = new List<NetworkPlayer>();

        public FantasyMapProtocol_L2_Server()
        {
        }

        /// <summary>
        /// Starting the server, stopping it and each player-list change (through
        /// NotifyPlayerChange) all raise the same ProtocolDelegator status notification.
        /// </summary>
        protected override void OnStartServer()
        {
            ProtocolDelegator.OnNetworkConnectionStatusChanged();
        }

        protected override void OnStopServer()
        {
            ProtocolDelegator.OnNetworkConnectionStatusChanged();
        }

        private void NotifyPlayerChange()
        {
            ProtocolDelegator.OnNetworkConnectionStatusChanged();
        }

        public int ConnectedPlayers
        {
            get
            {
                return m_lPlayersList.Count;
            }
        }
        
        /// <summary>
        /// Builds a fresh list of names on each read, so callers can keep or alter it without
        /// touching m_lPlayersList.
        /// </summary>
        public List<string> ConnectedPlayersList
        {
            get
            {
                List<string> list = new List<string>();
                foreach (NetworkPlayer np in m_lPlayersList)
                {
                    list.Add(np.Name);
                }
                return list;
            }
        }

        /// <summary>
        /// Out-of-range positions, negative ones included, give null rather than throwing.
        /// </summary>
        public NetworkPlayer GetPlayer(int pos)
        {
            if(pos >= 0 && pos < m_lPlayersList.Count)
                return m_lPlayersList[pos];
            return null;
        }

        /// <summary>
        /// A second login under a name already in the list replaces the first: the older connection
        /// is closed and its entry removed before the new entry is added. For example, if player P
        /// is on connection A and logs in again from B, A is disconnected and the list ends with P
        /// mapped to B.
        /// </summary>
        protected override void AddPlayer(string Name, Guid ClientGuid)
        {
            Guid existing_guid = FromPlayerNameToGuid(Name);
            if(existing_guid != Guid.Empty)
            {
                DisconnectClient(existing_guid);
                RemovePlayer(existing_guid);
            }
            Log(2, "Player " + Name + " Logged In");
            m_lPlayersList.Add(new NetworkPlayer(Name, ClientGuid));
            NotifyPlayerChange();
        }

        /// <summary>
        /// Unknown Guids are ignored with no log line and no notification; only an actual removal
        /// logs and raises the change notification. If several entries shared the Guid, the loop
        /// keeps the last match and only that one is removed.
        /// </summary>
        protected override void RemovePlayer(Guid ClientGuid)
        {
            NetworkPlayer nwp = null;
            foreach (NetworkPlayer np in m_lPlayersList)
                if (np.ClientGuid == ClientGuid)
                    nwp = np;
            if (nwp != null)
            {
                Log(2, "Player " + nwp.Name + " Logged Out");
                m_lPlayersList.Remove(nwp);
                NotifyPlayerChange();
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. Guid.Empty means the player is not logged
        /// in, and every per-player sender below checks for it before building anything.
        /// </summary>
        protected Guid FromPlayerNameToGuid(string playerName)
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                if (np.Name == playerName)
                    return np.ClientGuid;
            return Guid.Empty;
        }

        /// <summary>
        /// Returns an empty string for an unknown Guid; the Guid-keyed SendCharacterInfoToPlayer
        /// treats that as not logged in.
        /// </summary>
        protected string FromGuidToPlayerName(Guid clientGuid)
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                if (np.ClientGuid == clientGuid)
                    return np.Name;
            return "";
        }

        /// <summary>
        /// Empty input is dropped before parsing. One command string may hold several
        /// FantasyMapProtocol elements, each with several command children, and every child is
        /// dispatched in document order.
        /// </summary>
        protected override void ProcessCommand(Guid clientGuid, string command)
        {
            if (command == "")
                return;

            Log(1, " Command => " + command);
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities named in client XML are not fetched.
            // LoadXml throws XmlException on malformed text, and that exception leaves this
            // method.
            doc.XmlResolver = null;
            doc.LoadXml(command);
            XmlNodeList nl = doc.GetElementsByTagName("FantasyMapProtocol");

            foreach (XmlElement xe in nl)
            {
                foreach (XmlElement feature in xe)
                {
                    // Only ConnectionData (the login) and Disconnect are accepted from a
                    // connection whose Guid is not in m_lPlayersList; anything else is logged and
                    // skipped. Because of this gate, the handlers below that turn clientGuid into
                    // a name get a real player name when they are reached from here.
                    if (feature.Name != "ConnectionData" && feature.Name != "Disconnect" && !m_lPlayersList.Exists(np => np.ClientGuid == clientGuid))
                    {
                        Log(2, "Command " + feature.Name + " from client not logged in ignored");
                        continue;
                    }
                    // Element names are matched exactly as string literals, so each case string is
                    // part of the wire format that clients must send.
                    switch (feature.Name)
                    {
                        case "ConnectionData":
                            ProcessConnectionDataCommand(clientGuid, feature.GetAttribute("PlayerName"), feature.GetAttribute("Password"));
                            break;
                        case "RequestObjectBitmap":
                            ProcessRequestObjectBitmap(clientGuid, feature);
                            break;
                        case "ObjectBitmap":
                            ProcessObjectBitmapBlock(feature);
                            break;
                        case "RequestCharUpdate":
                            ProcessRequestCharUpdate(clientGuid, feature);
                            break;
                        case "CharInMapUpdate":
                            ProcessCharacterInMapStatusUpdate(feature);
                            break;
                        case "ChatMessage":
                            ProcessChatMessage(clientGuid, feature);
                            break;
                        case "Disconnect":
                            ProcessDisconnectMessage(clientGuid);
                            break;
                        case "StartAniamation":
                            ProcessStartAnimationMessage(clientGuid, feature);
                            break;
                        case "StopAniamation":
                            ProcessStopAnimationMessage(clientGuid);
                            break;
                        case "AddStrokeMessage":
                            ProcessAddStrokeMessage(clientGuid, feature);
                            break;
                        default:
                            Log(2, "Unknown Command " + feature.Name);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same string to every logged-in player and logs one line per recipient. An
        /// empty msg sends nothing, which is how the Prepare methods below signal that there is no
        /// campaign or active map. Each player's Guid is looked up again by name, and a name with
        /// no Guid is skipped.
        /// </summary>
        protected void BroadcastMsg(string msg, string log)
        {
            if (msg == "")
                return;
            foreach (NetworkPlayer np in m_lPlayersList)
            {
                Guid playerGuid = FromPlayerNameToGuid(np.Name);
                if (playerGuid != Guid.Empty)
                {
                    Log(2, log + " => (" + np.Name + ")");
                    SendString(msg, playerGuid);
                }
            }
        }

        /// <summary>
        /// Builds and sends the chat history separately for each player through
        /// SendChatHistoryToPlayer rather than through BroadcastMsg.
        /// </summary>
        public void SendChatHistory()
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                SendChatHistoryToPlayer(np.Name);
        }

        public void SendCloseCampaignCommand()
        {
            string msg = PrepareCloseCampaignMsg();
            BroadcastMsg(msg, "Sending Close Campaign Command");
        }

        /// <summary>
        /// The message is built once and broadcast, so every player gets the same update, including
        /// one whose status change triggered it.
        /// </summary>
        public void SendCharUpdate(CharacterInMap chr)
        {
            string msg = PrepareCharInMapUpdateMsg(chr);
            BroadcastMsg(msg, "Sending Char Update Command");
        }

        /// <summary>
        /// Per-player push, because the campaign characters carry an Owned flag computed for each
        /// recipient, so one broadcast string cannot serve everyone.
        /// </summary>
        public void UpdateCurrentCampaignToPlayers()
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                UpdateCurrentCampaignToPlayer(np.Name);
        }

        /// <summary>
        /// Per-player push of the whole stage, for the same per-recipient Owned reason as the
        /// campaign update.
        /// </summary>
        public void UpdateCurrentStageToPlayers()
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                UpdateCurrentStageToPlayer(np.Name);
        }

        /// <summary>
        /// Calls the name-keyed overload once per player, since each character list is tagged with
        /// that player's Owned flags.
        /// </summary>
        public void SendStageCharactersList()
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                SendStageCharactersList(np.Name);
        }

        public void SendResetFOW()
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                SendResetFOWToPlayer(np.Name);
        }

        public void SendVisionTypeUpdate()
        {
            string msg = PrepareUpdateVisionTypeMessage();
            BroadcastMsg(msg, "Sending Vision Type Update");
        }

        /// <summary>
        /// Broadcast counterpart of SendStageDataToPlayer. A null map still sends an empty
        /// StageData element rather than nothing.
        /// </summary>
        public void SendStageDataUpdate(CampaignMap ActiveMap)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlElement newProtocol = xDoc.CreateElement("FantasyMapProtocol");
            if (ActiveMap != null)
                newProtocol.AppendChild(ActiveMap.GetXMLElement(xDoc));
            else
                newProtocol.AppendChild(xDoc.CreateElement("StageData"));
            xDoc.AppendChild(newProtocol);
            BroadcastMsg(xDoc.OuterXml, "Updatating Stage Data To Clients");
        }

        /// <summary>
        /// Sends the background bitmap to each player through SendBackgroundToPlayer; when the map
        /// has no background bitmap, nothing is sent.
        /// </summary>
        public void SendBackgroundUpdate(CampaignMap ActiveMap)
        {
            foreach (NetworkPlayer np in m_lPlayersList)
                SendBackgroundToPlayer(np.Name, ActiveMap);
        }
        public void SendMovementTypeUpdate()
        {
            string msg = PrepareUpdateMovementTypeMessage();
            BroadcastMsg(msg, "Sending Movement Type Update");
        }

        /// <summary>
        /// Sends a fog-of-war change as a series of independent block messages, one broadcast per
        /// block, with a log counter running from 1 to the block count. A null result (no campaign,
        /// no active map or an empty rectangle) sends nothing.
        /// </summary>
        public void SendFOWUpdate(Rectangle changeRect)
        {
            string[] xmlFOW = PrepareFOWUpdateMessage(changeRect);
            if (xmlFOW == null)
                return;
            int count = 1;
            foreach (string msg in xmlFOW)
            {
                BroadcastMsg(msg, "Sending FOW Update (" + count.ToString() + "/" + xmlFOW.Length.ToString() + ")");
                count++;
            }
        }

        /// <summary>
        /// Broadcasts one stroke to all players; OnCompleteBitmap calls this once the stroke's
        /// bitmap has arrived.
        /// </summary>
        public void SendStrokeObject(DrawingObject newStroke)
        {
            string message = PrepareNewStrokeMessage(newStroke);
            BroadcastMsg(message, "Sending Stroke");
        }

        /// <summary>
        /// Builds a CloseCampaign command with no attributes. It needs no campaign, so unlike the
        /// other Prepare methods it never returns an empty string.
        /// </summary>
        protected string PrepareCloseCampaignMsg()
        {
            XmlDocument xDoc = new XmlDocument();
            XmlElement newCommand = xDoc.CreateElement("CloseCampaign");
            XmlElement newProtocol = xDoc.CreateElement("FantasyMapProtocol");
            newProtocol.AppendChild(newCommand);
            xDoc.AppendChild(newProtocol);

            return xDoc.OuterXml;
        }

        /// <summary>
        /// Returns an empty string when there is no campaign or active map, which BroadcastMsg
        /// turns into a no-op. The movement type goes over the wire as its integer enum value,
        /// together with the map's CanvasName.
        /// </summary>
        protected string PrepareUpdateMovementTypeMessage()
        {
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return "";
            CampaignMap currentMap = campaign.GetActiveMap();
            if (currentMap == null)
                return "";
            XmlDocument xDoc = new XmlDocument();
            XmlElement xNewMovement = xDoc.CreateElement("MovementTypeChange");
            xNewMovement.SetAttribute("MapName", currentMap.CanvasName);
            xNewMovement.SetAttribute("MovementType", ((int)currentMap.MovementType).ToString());
            XmlElement newProtocol = xDoc.CreateElement("FantasyMapProtocol");
            newProtocol.AppendChild(xNewMovement);
            xDoc.AppendChild(newProtocol);

            return xDoc.OuterXml;
        }

        /// <summary>
        /// Same shape as the movement message: an empty string without a campaign or active map,
        /// otherwise the map name and the vision type as an integer.
        /// </summary>
        protected string PrepareUpdateVisionTypeMessage()
        {
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return "";
            CampaignMap currentMap = campaign.GetActiveMap();
            if (currentMap == null)
                return "";
            XmlDocument xDoc = new XmlDocument();
            XmlElement xNewVisionType = xDoc.CreateElement("VisionTypeChange");
            xNewVisionType.SetAttribute("MapName", currentMap.CanvasName);
            xNewVisionType.SetAttribute("VisionType", ((int)currentMap.VisionType).ToString());
            XmlElement newProtocol = xDoc.CreateElement("FantasyMapProtocol");
            newProtocol.AppendChild(xNewVisionType);
            xDoc.AppendChild(newProtocol);

            return xDoc.OuterXml;
        }

        /// <summary>
        /// Splits the changed rectangle of the players' fog bitmap into STAMP_SIZE blocks, each
        /// encoded as a base64 PNG in its own complete message. Block corners from the encoder are
        /// relative to rect, so they are shifted by rect's origin into map coordinates.
        /// </summary>
        private string[] PrepareFOWUpdateMessage(Rectangle rect)
        {
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return null;
            CampaignMap currentMap = campaign.GetActiveMap();
            if (currentMap == null)
                return null;
            // A stroke wholly off the map changed nothing.
            if (rect.IsEmpty)
                return null;
            BitmapEncoder encoder = new BitmapEncoder(currentMap.GetFOWPlayerBitmap(), rect);
            int numBlocks = encoder.GetNumOfBlocks(STAMP_SIZE);
            string[] result = new string[numBlocks];
            for (int currBlock = 0; currBlock < numBlocks; currBlock++)
            {
                Point pt = encoder.GetBlockCorner(currBlock, STAMP_SIZE);
                Size sz = encoder.GetBlockSize(currBlock, STAMP_SIZE);
                XmlDocument xDoc = new XmlDocument();
                XmlElement xNewStamp = xDoc.CreateElement("FOW_Update_block");
                // For example, a block whose corner is (64, 0) inside a rectangle starting at
                // (100, 50) is sent with X_start 164 and Y_start 50.
                xNewStamp.SetAttribute("X_start", (rect.X + pt.X).ToString());
                xNewStamp.SetAttribute("Y_start", (rect.Y + pt.Y).ToString());
                // BlockCount is 1-based: the block at index 0 is sent as block 1 of NumBlocks.
                xNewStamp.SetAttribute("BlockCount", (currBlock + 1).ToString());
                xNewStamp.SetAttribute("NumBlocks", numBlocks.ToString());
                xNewStamp.SetAttribute("PctWidth", sz.Width.ToString());
                xNewStamp.SetAttribute("PctHeight", sz.Height.ToString());
                xNewStamp.SetAttribute("Guid", "");
                xNewStamp.InnerText = encoder.GetBlockBase64PngString(currBlock, STAMP_SIZE);
                XmlElement newProtocol = xDoc.CreateElement("FantasyMapProtocol");
                newProtocol.AppendChild(xNewStamp);
                xDoc.AppendChild(newProtocol);
                result[currBlock] = xDoc.OuterXml;
            }
            return result;
        }

        /// <summary>
        /// Sends a bare ResetFOW command to one player; it carries no map data.
        /// </summary>
        protected void SendResetFOWToPlayer(string playerName)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Log(2, "Sending Reset FOW Info to " + playerName);
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xReset = xDoc.CreateElement("ResetFOW");
            xProtocol.AppendChild(xReset);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// Pushes the campaign in a fixed order: its name first, then each campaign character with
        /// the recipient's Owned flag, then the chat history. Stage contents are sent separately by
        /// UpdateCurrentStageToPlayer.
        /// </summary>
        protected void UpdateCurrentCampaignToPlayer(string playerName)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            Log(2, "Sending Campaign Data to " + playerName);
            SendCampaignDataToPlayer(playerName);
            for (int i = 0; i < campaign.GetNumCharacters(); i++)
            {
                Character chr = campaign.GetCharacter(i);
                SendCampaignCharacterInfoToPlayer(playerName, chr);
            }
            SendChatHistoryToPlayer(playerName);
        }

        /// <summary>
        /// Replays every stroke of the active map to one player, one message per stroke, in the
        /// map's stroke index order.
        /// </summary>
        protected void SendStrokesToPlayer(string playerName)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            CampaignMap currentMap = campaign.GetActiveMap();
            if (currentMap == null)
                return;
            Log(2, "Sending Strokes" + playerName);
            for (int eachStroke = 0; eachStroke < currentMap.GetNumStrokes(); eachStroke++)
            {
                DrawingObject obj = currentMap.GetStroke(eachStroke);
                string strStroke = PrepareNewStrokeMessage(obj);
                SendString(strStroke, playerGuid);
            }
        }

        /// <summary>
        /// The campaign fills xChatHistory itself through GetChatHistoryForNetowrk; this method
        /// only wraps the result and sends it.
        /// </summary>
        protected void SendChatHistoryToPlayer(string playerName)
        {
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xChatHistory = xDoc.CreateElement("ChatHistory");
            campaign.GetChatHistoryForNetowrk(xDoc, xChatHistory);
            xProtocol.AppendChild(xChatHistory);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        protected void SendCampaignDataToPlayer(string playerName)
        {
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xCampaignData = xDoc.CreateElement("CampaignData");
            xCampaignData.SetAttribute("Name", campaign.CampaignName);
            xProtocol.AppendChild(xCampaignData);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// Owned is set per recipient from ControlledByPlayer, which is why this message goes to
        /// one player at a time. A null character or an unknown name sends nothing.
        /// </summary>
        protected void SendCampaignCharacterInfoToPlayer(string playerName, Character chr)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            if (chr == null)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xCharacter = chr.Get_XML_Element(xDoc);
            xCharacter.SetAttribute("Owned", chr.ControlledByPlayer(playerName).ToString());
            xProtocol.AppendChild(xCharacter);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// Guid-keyed variant: it resolves the name only to compute Owned, and an unknown Guid
        /// (empty name) sends nothing.
        /// </summary>
        protected void SendCharacterInfoToPlayer(Guid playerGuid, CharacterInMap chr)
        {
            String playerName = FromGuidToPlayerName(playerGuid);
            if (playerName == "")
                return;
            if (chr == null)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xCharacter = chr.Get_XML_Element(xDoc);
            xCharacter.SetAttribute("Owned", chr.ControlledByPlayer(playerName).ToString());
            xProtocol.AppendChild(xCharacter);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// Name-keyed variant that builds the same message as the Guid-keyed one; an unknown name
        /// or a null character sends nothing.
        /// </summary>
        protected void SendCharacterInfoToPlayer(string playerName, CharacterInMap chr)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            if (chr == null)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xCharacter = chr.Get_XML_Element(xDoc);
            xCharacter.SetAttribute("Owned", chr.ControlledByPlayer(playerName).ToString());
            xProtocol.AppendChild(xCharacter);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// With no active map, an empty StageData element is still sent.
        /// </summary>
        protected void SendStageDataToPlayer(string playerName, CampaignMap ActiveMap)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            if (ActiveMap != null)
                xProtocol.AppendChild(ActiveMap.GetXMLElement(xDoc));
            else
                xProtocol.AppendChild(xDoc.CreateElement("StageData"));
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        /// <summary>
        /// ActiveMap is dereferenced without a check, so the caller must pass a map;
        /// UpdateCurrentStageToPlayer calls this only inside its own null check.
        /// </summary>
        protected void SendBackgroundToPlayer(string playerName, CampaignMap ActiveMap)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Bitmap stageBmp = ActiveMap.GetBackbitmap();
            // A map without a background has nothing to send.
            if (stageBmp == null)
                return;
            SendImage(playerGuid, "BackgroundBitmap", stageBmp, Guid.Empty);
        }

        /// <summary>
        /// Sends in a fixed order: stage data first (an empty StageData when there is no active
        /// map), then the fog bitmap only when FogOfWar is on, then the character list, the
        /// background and the strokes. Without an active map, only the empty StageData is sent.
        /// </summary>
        protected void UpdateCurrentStageToPlayer(string playerName)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            CampaignMap ActiveMap = campaign.GetActiveMap();
            SendStageDataToPlayer(playerName, ActiveMap);
            if (ActiveMap != null)
            {
                if (ActiveMap.FogOfWar)
                {
                    Bitmap fogBmp = ActiveMap.GetFOWPlayerBitmap();
                    SendImage(playerGuid, "FogOfWar", fogBmp, Guid.Empty);
                }
                SendStageCharactersList(playerName);
                SendBackgroundToPlayer(playerName, ActiveMap);
                SendStrokesToPlayer(playerName);
            }
        }

        /// <summary>
        /// Builds one StageCharList holding every non-null character on the active map, each tagged
        /// with this player's Owned flag. The parameterless SendStageCharactersList calls this once
        /// per player.
        /// </summary>
        public void SendStageCharactersList(string playerName)
        {
            Guid playerGuid = FromPlayerNameToGuid(playerName);
            if (playerGuid == Guid.Empty)
                return;
            Log(2, "Sending Stage Char List " + playerName);
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            CampaignMap ActiveMap = campaign.GetActiveMap();
            if (ActiveMap == null)
                return;
            XmlDocument xDoc = new XmlDocument();
            XmlElement xProtocol = xDoc.CreateElement("FantasyMapProtocol");
            XmlElement xCharacters = xDoc.CreateElement("StageCharList");
            for (int cov = 0; cov < ActiveMap.GetNumCharactersInMap(); cov++)
            {
                CharacterInMap chr = ActiveMap.GetCharacterInMap(cov);
                if (chr != null)
                {
                    XmlElement xCharacter = chr.Get_XML_Element(xDoc);
                    xCharacter.SetAttribute("Owned", chr.ControlledByPlayer(playerName).ToString());
                    xCharacters.AppendChild(xCharacter);
                }
            }
            xProtocol.AppendChild(xCharacters);
            xDoc.AppendChild(xProtocol);
            SendString(xDoc.OuterXml, playerGuid);
        }

        protected void ProcessDisconnectMessage(Guid clientGuid)
        {
            DisconnectClient(clientGuid);
        }

        /// <summary>
        /// First half of a client-drawn stroke. The geometry arrives here, and a D_Graffite
        /// carrying the client's StrokeGuid is inserted into the active map. The same client is
        /// then asked for the stroke's bitmap, and OnCompleteBitmap later finds the stroke by that
        /// Guid and broadcasts it. A missing or malformed StrokeGuid, X, Y, Width or Height
        /// attribute makes Guid.Parse or int.Parse throw.
        /// </summary>
        protected void ProcessAddStrokeMessage(Guid clientGuid, XmlElement xe)
        {
            Log(2, "Receive Stroke...");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            MapClasses.Canvas currentCanvas = campaign.GetActiveMap();
            if (currentCanvas == null)
                return;
            // The as-cast leaves currentMap null for a canvas that is not a CampaignMap, and the
            // handler then stops without inserting anything.
            var currentMap = currentCanvas as CampaignMap;
            if (currentMap == null)
                return;

            Guid strokeGuid = Guid.Parse(xe.GetAttribute("StrokeGuid"));
            int x = int.Parse(xe.GetAttribute("X"));
            int y = int.Parse(xe.GetAttribute("Y"));
            int w = int.Parse(xe.GetAttribute("Width"));
            int h = int.Parse(xe.GetAttribute("Height"));

            DrawingClasses.D_Graffite stroke = new DrawingClasses.D_Graffite(x, y, w, h);
            stroke.ObjectGuid = strokeGuid;
            currentMap.InsertStroke(stroke);
            SendRequestObjectBitmap(strokeGuid, clientGuid);
        }

        /// <summary>
        /// Stores a fully received bitmap as the campaign asset keyed by the builder's AssetGuid
        /// and redraws the map before the base class runs. When that Guid also names a stroke on
        /// the active map, the stroke is broadcast to all players, including the one who drew it;
        /// other assets stop after being stored.
        /// </summary>
        protected override void OnCompleteBitmap(BitmapBuilder builder)
        {
            Log(2, "Received Bitmap From Client");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            campaign.SetObjectBitmap(builder.AssetGuid, builder.GetFinalBitmap());
            Program.MF.RedrawMap();
            base.OnCompleteBitmap(builder);
            CampaignMap currentMap = campaign.GetActiveMap();
            if (currentMap == null)
                return;
            DrawingObject stroke = currentMap.GetStroke(builder.AssetGuid);
            if (stroke != null)
                SendStrokeObject(stroke);
        }

        /// <summary>
        /// Clears only the animations registered under the sender's name, the same name that
        /// ProcessStartAnimationMessage gives each A_Circle it creates. Canvases that are not a
        /// CampaignMap are left alone.
        /// </summary>
        protected void ProcessStopAnimationMessage(Guid clientGuid)
        {
            Log(2, "Receive Stop  Animation...");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            MapClasses.Canvas currentCanvas = campaign.GetActiveMap();
            if (currentCanvas == null)
                return;
            if (!(currentCanvas is CampaignMap))
                return;
            CampaignMap currentMap = (CampaignMap)currentCanvas;
            string playerName = FromGuidToPlayerName(clientGuid);
            currentMap.ClearAnimations(playerName);
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, so Animation elements at any depth under
        /// the command each become an A_Circle tagged with the sender's name. Unlike the stop
        /// handler, this one accepts any canvas type.
        /// </summary>
        protected void ProcessStartAnimationMessage(Guid clientGuid, XmlElement xe)
        {
            Log(2, "Receive Start Animation...");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            MapClasses.Canvas currentCanvas = campaign.GetActiveMap();
            if (currentCanvas == null)
                return;
            string playerName = FromGuidToPlayerName(clientGuid);
            XmlNodeList animations = xe.GetElementsByTagName("Animation");
            foreach (XmlElement eachAnimation in animations)
            {
                Animations.A_Circle newAnimation = new Animations.A_Circle(playerName);
                newAnimation.From_XML_Element(eachAnimation);
                currentCanvas.AddAnimation(newAnimation);
            }
        }

        /// <summary>
        /// The chat row's author is taken from the connection Guid, and the message supplies only
        /// Text; a missing Text attribute gives an empty string from GetAttribute.
        /// </summary>
        protected void ProcessChatMessage(Guid clientGuid, XmlElement xe)
        {
            Log(2, "Receive Chat Message...");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            string playerName = FromGuidToPlayerName(clientGuid);
            Utility.ChatRow chatRow = new Utility.ChatRow(xe.GetAttribute("Text"), playerName);
            campaign.AddChatRow(chatRow);
            Program.MF.RedrawMap();
            ProtocolDelegator.UpdatePropertyPanel();
        }

        /// <summary>
        /// With passwords on, a wrong or missing Password (GetAttribute gives an empty string)
        /// closes the connection; with them off, any value is accepted. AddPlayer must run first,
        /// because both update calls look the player's Guid up by name and would send nothing
        /// before the player is in the list.
        /// </summary>
        protected void ProcessConnectionDataCommand(Guid clientGuid, string PlayerName, string Password)
        {
            if (m_bUsePassword == true && Password != m_sPassword)
            {
                DisconnectClient(clientGuid);
                return;
            }
            AddPlayer(PlayerName, clientGuid);
            UpdateCurrentCampaignToPlayer(PlayerName);
            UpdateCurrentStageToPlayer(PlayerName);
        }

        /// <summary>
        /// Each CharacterInMap element is parsed into a throwaway object only to read its
        /// ObjectGuid. The matching character on the active map is then overwritten from the same
        /// element, positions are recomputed and the result is broadcast. Elements whose Guid
        /// matches no character on the map are ignored. The redraw and the property-panel refresh
        /// run once after the loop, even when nothing matched.
        /// </summary>
        protected void ProcessCharacterInMapStatusUpdate(XmlElement xe)
        {
            Log(2, "Receive Character Status Update...");
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            MapClasses.Canvas currentCanvas = campaign.GetActiveMap();
            if (currentCanvas == null)
                return;
            var currentMap = currentCanvas as CampaignMap;
            if (currentMap == null)
                return;
            XmlNodeList characterList = xe.GetElementsByTagName("CharacterInMap");
            foreach (XmlElement node in characterList)
            {
                CharacterInMap chr = new CharacterInMap();
                chr.From_XML_Element(node);
                CharacterInMap realChr = currentMap.GetCharacterInMap(chr.ObjectGuid);
                if (realChr != null)
                {
                    realChr.From_XML_Element(node);
                    currentMap.UpdateCharPos();
                    SendCharUpdate(realChr);
                }
            }
            Program.MF.RedrawMap();
            ProtocolDelegator.UpdatePropertyPanel();
        }

        /// <summary>
        /// Looks the character up among the map's characters first, then among its general objects,
        /// accepting the object only if it is a CharacterInMap. The reply goes only to the
        /// requester. A malformed CharGuid makes Guid.Parse throw, and an unmatched Guid sends
        /// nothing.
        /// </summary>
        protected void ProcessRequestCharUpdate(Guid playerGuid, XmlElement xe)
        {
            Log(2, "Process Char Update Request from " + playerGuid);
            Campaign campaign = Program.MF.CurrentCampaign;
            if (campaign == null)
                return;
            CampaignMap ActiveMap = campaign.GetActiveMap();
            if (ActiveMap == null)
                return;
            Guid chrGuid = Guid.Parse(xe.GetAttribute("CharGuid"));
            CharacterInMap chr = ActiveMap.GetCharacterInMap(chrGuid);
            if (chr == null)
            {
                DrawingObject obj = ActiveMap.GetObject(chrGuid);
                if (obj is CharacterInMap)
                    chr = (CharacterInMap)obj;
            }
            if (chr == null)
                return;
            string strChar = PrepareCharInMapUpdateMsg(chr);
            SendString(strChar, playerGuid);
        }
    }
}
