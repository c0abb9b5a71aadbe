/*
 * Client side of the map protocol. Each complete XML command from the server is first moved onto
 * the main window's thread. It is then parsed, and every child of each FantasyMapProtocol element
 * is routed by name to a handler. The handlers update the current campaign or the single
 * CampaignMap being shown, then redraw or refresh panels. Most handlers quietly return when there
 * is no campaign, no canvas, or a map with a different name. Background and fog bitmaps arrive in
 * blocks, assembled in builders kept in fields between calls: a block flagged init restarts them
 * and a block flagged done applies the result. Outgoing messages are small XML documents wrapped
 * in a FantasyMapProtocol root and handed to SendString.
 */
using System;
using System.Drawing;
using System.Xml;

using System.Windows.Forms;
using System.Collections.Generic;


using FantasyMaps.Animations;
using FantasyMaps.DragManagementEngine;
using FantasyMaps.DrawingClasses;
using FantasyMaps.GameSession;

using FantasyMaps.MapClasses;
using FantasyMaps.Utility;

namespace FantasyMaps.Network
{
    class FantasyMapProtocol_L2_Client : FantasyMapProtocol_L1
    {
        /// <summary>
        /// Background builder carried across successive BackgroundBitmap blocks; an init block sets
        /// it to null before ProcessBitmapBlock is handed it.
        /// </summary>
        BitmapBuilder m_bmpBackground;
        /// <summary>
        /// Fog builder shared by the FogOfWar and FOW_Update_block streams. On init the first seeds
        /// it with null, the second with the map's current player fog bitmap.
        /// </summary>
        BitmapBuilder m_bmpFOW;

        public FantasyMapProtocol_L2_Client()
        {

        }

        public override void OnClientConnect()
        {
            // The program is told of the new status only after the base handling has run.
            base.OnClientConnect();

            Program.OnNetworkConnectionStatusChanged();
        }
        public override void OnClientDisconnect()
        {
            base.OnClientDisconnect();

            Program.OnNetworkConnectionStatusChanged();
        }

        protected override void ProcessCommand(string command)
        {
            // LoadXml throws on an empty string, so an empty command is dropped before parsing.
            if( command == "" ) return;

            // Received on the socket thread: applied on the window thread, which paints what it changes.
            if (Program.MF.InvokeRequired)
            {
                // BeginInvoke queues the same call and returns at once, leaving the receiving
                // thread free. On the window thread InvokeRequired is false and the body below
                // runs, so commands are applied one at a time in the order they were queued.
                Program.MF.BeginInvoke((MethodInvoker)delegate { ProcessCommand(command); });
                return;
            }

            Log(1," Command => " + command);

            XmlDocument l_xmldoc = new XmlDocument();
            // With no resolver, DTDs or external entities named in the received text are not
            // fetched while loading.
            l_xmldoc.XmlResolver = null;
            l_xmldoc.LoadXml(command);
            // GetElementsByTagName also matches the document root, so a command document whose
            // root is FantasyMapProtocol is walked as one element.
            XmlNodeList xnl = l_xmldoc.GetElementsByTagName("FantasyMapProtocol");

            foreach (XmlElement xe in xnl)
            {
                // Each child node is cast to XmlElement, so every child of the envelope must be an
                // element; each one is a separate command.
                foreach (XmlElement xl in xe)
                {
                    switch (xl.Name)
                    {
                        case "CampaignData": ProcessCampaignDataCommand(xl); break;
                        case "CloseCampaign": ProcessCloseCampaignCommand(xl); break;
                        case "StageData": ProcessStageDataCommand(xl); break;
                        case "VisionTypeChange": ProcessVisionTypeCommand(xl); break;
                        case "Character": ProcessCampaignCharacterCommand(xl); break;
                        case "StageCharList": ProcessStageCharList(xl); break;

                        case "ObjectBitmap": ProcessObjectBitmapBlock(xl); break;
                        case "BackgroundBitmap": ProcessBackgroundBlock(xl); break;
                        case "FogOfWar": ProcessFOWBlock(xl); break;
                        case "ResetFOW": ProcessResetFOW(); break;
                        case "FOW_Update_block": ProcessUpdateFOWBlock(xl); break;
                        case "CharInMapUpdate": ProcessCharacterInMapStatusUpdate(xl); break;
                        case "MovementTypeChange": ProcessMovementTypeUpdate(xl); break;
                        case "ChatHistory": ProcessChatHistoryUpdate(xl); break;
                        case "AddStrokeMessage": ProcessAddStroke(xl); break;

                        case "RequestObjectBitmap": ProcessRequestObjectBitmap(Guid.Empty, xl); break; 
                        
                        default:
                            // An unknown name is only logged; the remaining commands in the same
                            // envelope still run.
                            Log(2, "Unknown Command " + xl.Name);
                            break;
                    }                
                }
            }
        }

        public override void Disconnect()
        {
            Log(2, "Disconnecting...");
            // The goodbye goes out before base.Disconnect, while the connection is still there to
            // carry it.
            SendDisconnectMessage();
            base.Disconnect();
        }

        #region process commands

        protected void ProcessCloseCampaignCommand(XmlElement xe)
        {
            // DeleteAllMaps runs on the old campaign, then RemoveAllCanvas acts on the new, empty
            // one that has just been made current.
            Log(2, "Closing current Campaign...");

            Program.MF.CurrentCampaign.DeleteAllMaps();
            Program.MF.CurrentCampaign = new Campaign();
            Program.MF.CurrentCampaign.CampaignName = "";
            ProtocolDelegator.RemoveAllCanvas();
            Program.MF.RedrawMap();
        }

        protected void ProcessCampaignDataCommand(XmlElement xe)
        {
            Log(2, "Receive Campaign Data Update...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            // GetAttribute returns an empty string when Name is absent, so a bare element clears
            // the name rather than failing.
            cm.CampaignName = xe.GetAttribute("Name");

            Program.MF.RedrawMap();
        }

        protected void ProcessChatHistoryUpdate(XmlElement xe)
        {
            Log(2, "Receive Chat History...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            // The campaign parses the history element itself; afterwards the property panel is
            // refreshed from the main window.
            cm.SetChatHistoryFromNetwork(xe);
            ProtocolDelegator.UpdatePropertyPanel();
        }

        protected void ProcessMovementTypeUpdate(XmlElement xe)
        {
            Log(2, "Receive Movement Type Update...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

            CampaignMap cmap = currentCanvas as CampaignMap;
            if (cmap == null) return;

            // A change is applied only when the shown map's CanvasName equals MapName, so updates
            // for any other map are dropped.
            string stagename = xe.GetAttribute("MapName");
            if (cmap.CanvasName != stagename) return;

            // int.Parse throws on a missing or non-numeric attribute, and the cast to the enum
            // accepts any integer without checking it.
            int MovementType = int.Parse(xe.GetAttribute("MovementType"));
            cmap.MovementType = (CampaignMap.MOVEMENT_TYPE)MovementType;

            ProtocolDelegator.UpdatePropertyPanel();
        }

        protected void ProcessCharacterInMapStatusUpdate(XmlElement xe)
        {
            Log(2, "Receive Character Status Update...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

            CampaignMap cmap = currentCanvas as CampaignMap;
            if (cmap == null) return;

            // Each CharacterInMap entry either refreshes the character already on the shown map
            // with the same ObjectGuid, or is inserted as a new one.
            XmlNodeList xnl = xe.GetElementsByTagName("CharacterInMap");
            foreach (XmlElement xel in xnl)
            {
                CharacterInMap cim_From_Msg = new CharacterInMap();
                cim_From_Msg.From_XML_Element(xel);

                CharacterInMap cim_From_Stage = cmap.GetCharacterInMap(cim_From_Msg.ObjectGuid);

                if (cim_From_Stage != null)
                {
                    cim_From_Stage.From_XML_Element(xel);
                }
                else
                {
                    cmap.InsertCharacterInMap(cim_From_Msg, false);

                    cim_From_Stage = cim_From_Msg;
                }

                // The icon test is made on the object parsed from the message. For a character
                // already on the map, that is not the object the map keeps.
                if (cim_From_Msg.GetIcon() == null)
                {
                    SendRequestObjectBitmap(cim_From_Msg.ObjectGuid, Guid.Empty);
                }

                // Positions are recomputed once per entry, after that entry has been merged.
                cmap.UpdateCharPos();
            }

            Program.MF.RedrawMap();
            ProtocolDelegator.UpdatePropertyPanel();
        }

        protected void ProcessVisionTypeCommand(XmlElement xe)
        {
            Log(2, "Receive VisionTypeChange...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if( currentCanvas == null ) return;

            CampaignMap cmap = currentCanvas as CampaignMap;
            if (cmap == null) return;

            // Same rule as the movement update: a vision change for a map other than the one shown
            // is ignored.
            string stagename = xe.GetAttribute("MapName");
            if (cmap.CanvasName != stagename) return;

            int VisionType = int.Parse(xe.GetAttribute("VisionType"));
            cmap.VisionType = (CampaignMap.VISION_TYPE)VisionType;

            Program.MF.RedrawMap();
        }

        protected void ProcessAddStroke(XmlElement xe)
        {
            Log(2, "Receive Stroke...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

            CampaignMap cmap = currentCanvas as CampaignMap;
            if (cmap == null) return;

            // Guid.Parse throws FormatException if StrokeGuid is missing or malformed, which ends
            // the whole command.
            Guid strokeGuid = Guid.Parse(xe.GetAttribute("StrokeGuid"));
            // The server sends a player's stroke back to him too: he holds it already.
            if (cmap.GetStroke(strokeGuid) != null) return;
            // Only the stroke's bounds travel in this message; its pixels are requested by the
            // stroke's guid once it has been inserted.
            int x = int.Parse(xe.GetAttribute("X"));
            int y = int.Parse(xe.GetAttribute("Y"));
            int width = int.Parse(xe.GetAttribute("Width"));
            int height = int.Parse(xe.GetAttribute("Height"));

            D_Graffite stroke = new D_Graffite(x, y, width, height);
            stroke.ObjectGuid = strokeGuid;
            cmap.InsertStroke(stroke);

            SendRequestObjectBitmap(strokeGuid, Guid.Empty);
        }

        #endregion

        #region net send

        /// <summary>
        /// Called by master-map Form. Send a string to the server.
        /// </summary>
        /// <param name="newStroke"></param>
        public void SendStrokeObject(DrawingObject newStroke)
        {
            Log(2, "Send New Stroke Message...");
            // PrepareNewStrokeMessage builds the full message text; this method only logs and
            // sends it.
            string sMsg = PrepareNewStrokeMessage(newStroke);
            SendString(sMsg);
        }

        protected void SendDisconnectMessage()
        {
            // Same envelope that ProcessCommand walks on receipt: a FantasyMapProtocol root
            // holding a single command element.
            XmlDocument l_xmldoc = new XmlDocument();
            XmlElement xmle = l_xmldoc.CreateElement("Disconnect");
            XmlElement xmlfprotocol = l_xmldoc.CreateElement("FantasyMapProtocol");
            xmlfprotocol.AppendChild(xmle);
            l_xmldoc.AppendChild(xmlfprotocol);

            SendString(l_xmldoc.OuterXml);
        }

        /// <summary>
        /// Called by chat tab
        /// </summary>
        /// <param name="msg"></param>
        public void SendChatMessage(string msg)
        {
            XmlDocument l_xmldoc = new XmlDocument();
            XmlElement xmle = l_xmldoc.CreateElement("ChatMessage");
            // SetAttribute stores the raw text, and OuterXml writes markup characters in it as
            // entities, so chat text cannot close the envelope early.
            xmle.SetAttribute("Text", msg);

            XmlElement xmlfprotocol = l_xmldoc.CreateElement("FantasyMapProtocol");
            xmlfprotocol.AppendChild(xmle);
            l_xmldoc.AppendChild(xmlfprotocol);

            SendString(l_xmldoc.OuterXml);
        }

        public void SendAnimation(A_Generic newAnim)
        {
            XmlDocument l_xmldoc = new XmlDocument();
            XmlElement xmle = l_xmldoc.CreateElement("StartAniamation");

            // Get_XML_Element is given l_xmldoc so the animation's nodes belong to this document;
            // AppendChild rejects nodes created by another XmlDocument.
            XmlElement xmlanimation = newAnim.Get_XML_Element(l_xmldoc);
            xmle.AppendChild(xmlanimation);
            XmlElement xmlfprotocol = l_xmldoc.CreateElement("FantasyMapProtocol");
            xmlfprotocol.AppendChild(xmle);
            l_xmldoc.AppendChild(xmlfprotocol);

            SendString(l_xmldoc.OuterXml);
        }
        public void SendAnimationStop()
        {
            XmlDocument l_xmldoc = new XmlDocument();
            XmlElement xmle = l_xmldoc.CreateElement("StopAniamation");
            XmlElement xmlfprotocol = l_xmldoc.CreateElement("FantasyMapProtocol");
            xmlfprotocol.AppendChild(xmle);
            l_xmldoc.AppendChild(xmlfprotocol);

            SendString(l_xmldoc.OuterXml);
        }

        /// <summary>
        /// called by MasterMapForm
        /// </summary>
        /// <param name="cim"></param>
        public void SendCharUpdate(CharacterInMap cim)
        {
            Log(2, "Send Char Update Message...");
            string sMsg = PrepareCharInMapUpdateMsg(cim);
            SendString(sMsg);
        }

        protected void SendRequestCharUpdate(Guid CharGuid)
        {
            XmlDocument l_xmldoc = new XmlDocument();
            XmlElement xmle = l_xmldoc.CreateElement("RequestCharUpdate");
            // Carries only the character's guid inside the usual envelope.
            xmle.SetAttribute("CharGuid", CharGuid.ToString());

            XmlElement xmlfprotocol = l_xmldoc.CreateElement("FantasyMapProtocol");
            xmlfprotocol.AppendChild(xmle);
            l_xmldoc.AppendChild(xmlfprotocol);

            SendString(l_xmldoc.OuterXml);
        }

        #endregion

        #region Bitmaps
        //object bitmaps..
        protected override void OnCompleteBitmap(BitmapBuilder builder)
        {
            /////client side..
            Log(2, "Received Bitmap From Server");

            // The finished bitmap is stored on the campaign under the builder's AssetGuid, and the
            // map is redrawn before the base handling runs. With no campaign, the early return
            // skips the base call as well.
            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            cm.SetObjectBitmap(builder.AssetGuid, builder.GetFinalBitmap());

            Program.MF.RedrawMap();

            base.OnCompleteBitmap(builder);
        }

        #endregion

        #region StageProcess

        /// <summary>
        /// Client -> Tree, Behavior Update; CharLayer -> Icon Update;
        /// </summary>
        /// <param name="xe"></param>
        protected void ProcessStageCharList(XmlElement xe)
        {
            // Mark-and-sweep sync of the shown map with the server's list. Every object is marked,
            // each listed character unmarks its counterpart or is inserted, and
            // DeleteMarkedObjects removes whatever is still marked. For example, a map holding A
            // and B given a list of B and C keeps B, inserts C and deletes A. MarkAllObjects must
            // run before the loop.
            Log(2, "Receive Stage Char List...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Canvas currCanvas = Program.MF.GetCurrentCanvas();
            if (currCanvas == null) return;

            CampaignMap camp = currCanvas as CampaignMap;
            if (camp == null) return;

            camp.MarkAllObjects();

            XmlNodeList xnl = xe.GetElementsByTagName("CharacterInMap");
            foreach (XmlElement xel in xnl)
            {
                CharacterInMap cim_From_Msg = new CharacterInMap();
                cim_From_Msg.From_XML_Element(xel);
                // The drag handler is attached to the parsed copy before the lookup, so it is in
                // place if this copy is the one inserted.
                cim_From_Msg.SetDME(new GRB_Character(cim_From_Msg));
                CharacterInMap cim_From_Stage = camp.GetCharacterInMap(cim_From_Msg.ObjectGuid);

                if (cim_From_Stage != null)
                {
                    cim_From_Stage.Mark = false;
                }
                else
                {
                    camp.InsertCharacterInMap(cim_From_Msg, false);

                    // request char bitmap
                    if (!cim_From_Msg.IsUnique)
                    {
                        SendRequestObjectBitmap(cim_From_Msg.ObjectGuid, Guid.Empty);
                    }
                }
            }

            camp.DeleteMarkedObjects();
            // Sight is recomputed once, after the character set has changed.
            camp.ResetSightFilter();
                        
            ProtocolDelegator.UpdateTreeViewPanel();
            Program.MF.RedrawMap();
        }

        protected void ProcessCampaignCharacterCommand(XmlElement xe)
        {
            Log(2, "Receive Campaign Character Info...");

            Campaign cm = Program.MF.CurrentCampaign;
            if (cm == null) return;

            Character ch = new Character();
            ch.From_XML_Element(xe);

            // bool.Parse accepts only true or false, in any case, and throws on anything else,
            // including the empty string from a missing attribute.
            bool owned = bool.Parse(xe.GetAttribute("Owned"));

            if (owned)
            {
                ch.AddPlayer(m_sPlayerName);
            }

            // Any character with the same CharGuid is deleted first, so repeating the message
            // replaces it instead of adding a duplicate.
            cm.DeleteChar(ch.CharGuid);
            cm.AddCharacter(ch);

            ProtocolDelegator.UpdateTreeViewPanel(); 

            // The bitmap is requested before the canvas checks below, so it is asked for even when
            // no campaign map is shown.
            SendRequestObjectBitmap(ch.CharGuid,Guid.Empty);

            //update sight....

            Canvas currCanvas = Program.MF.GetCurrentCanvas();
            if (currCanvas == null) return;

            CampaignMap camp = currCanvas as CampaignMap;
            if (camp == null) return;

            camp.ResetSightFilter();

        }

        protected void ProcessUpdateFOWBlock(XmlElement xe)
        {
            //canvas exists..
            Canvas Cavs = Program.MF.GetCurrentCanvas();
            // Unlike ProcessFOWBlock, the canvas is checked before each block. Without a campaign
            // map, every block of the stream, init included, is dropped.
            if (Cavs == null) return;

            //type of stage
            if (Cavs as CampaignMap == null) return;

            bool done;
            bool init;
            int progress;
            Guid objGuid;
            // AnalyzeBitmapBlock reports whether the block starts a stream (init), ends it (done),
            // the percentage received, and the object's guid.
            AnalyzeBitmapBlock(xe, out init, out done, out progress, out objGuid);

            // An update stream seeds the builder with the map's current player fog bitmap instead
            // of null.
            if (init) m_bmpFOW = new BitmapBuilder((Cavs as CampaignMap).GetFOWPlayerBitmap());

            m_bmpFOW = ProcessBitmapBlock("FOW Block", xe, m_bmpFOW);

            if (done)
            {
                (Cavs as CampaignMap).SetFOWPlayerBitmap(m_bmpFOW.GetFinalBitmap());
                Program.MF.RedrawMap();
            }

        }

        /// <summary>
        /// BitmapBuilder, Cavs -> SetPlayerBitmap
        /// </summary>
        /// <param name="xe"></param>
        protected void ProcessFOWBlock(XmlElement xe)
        {
            bool done;
            bool init;
            int progress;
            Guid objGuid;
            AnalyzeBitmapBlock(xe, out init, out done, out progress, out objGuid);

            // Progress is shown in the status line for every block.
            Program.MF.SetMessage("Receiving FOW (" + progress.ToString() + "%)");

            // The canvas is checked only once the stream is done, so blocks are collected even
            // with no map shown.
            if (init) m_bmpFOW = null;

            m_bmpFOW = ProcessBitmapBlock("FOW Block", xe, m_bmpFOW);

            if (done)
            {
                //canvas exists..
                Canvas Cavs = Program.MF.GetCurrentCanvas();
                // Without a campaign map, the assembled bitmap is discarded and the method returns
                // before the status message is cleared.
                if (Cavs == null) return;

                //type of stage
                if (Cavs as CampaignMap == null) return;

                (Cavs as CampaignMap).SetFOWPlayerBitmap(m_bmpFOW.GetFinalBitmap());

                Program.MF.SetMessage("");
                Program.MF.RedrawMap();
            }

        }

        protected void ProcessResetFOW()
        {
            //canvas exists..
            Canvas Cavs = Program.MF.GetCurrentCanvas();
            // Works only on a CampaignMap; any other canvas, or none, leaves the fog as it is.
            if (Cavs == null) return;

            //type of stage
            if (Cavs as CampaignMap == null) return;

            (Cavs as CampaignMap).ResetFogOfWar();

            Program.MF.RedrawMap();
        }

        /// <summary>
        /// BitmapBuilder, Cavs -> SetBackBitmap; UI - Messages;
        /// </summary>
        /// <param name="xe"></param>
        protected void ProcessBackgroundBlock(XmlElement xe)
        {
            bool done;
            bool init;
            int progress;
            Guid objGuid;
            AnalyzeBitmapBlock(xe, out init, out done, out progress, out objGuid);

            Program.MF.SetMessage("Receiving Background (" + progress.ToString() + "%)");

            // A new stream drops any half-built background before the first block is added.
            if (init) m_bmpBackground = null;

            m_bmpBackground = ProcessBitmapBlock("Background Block", xe, m_bmpBackground);

            if (done)
            {
                //canvas exists..
                Canvas Cavs = Program.MF.GetCurrentCanvas();
                if (Cavs == null) return;

                // The background is applied to any canvas type and its style is set to Texture.
                // Sight is reset only on a CampaignMap; for other canvases the method returns
                // before clearing the message and redrawing.
                Cavs.SetBackbitmap(m_bmpBackground.GetFinalBitmap());
                Cavs.SetBackgroundStyle(Canvas.BackgroundStyle.Texture);

                //type of stage
                if (Cavs as CampaignMap == null) return;
                (Cavs as CampaignMap).ResetSightFilter();

                Program.MF.SetMessage("");
                Program.MF.RedrawMap();
            }

        }

        /// <summary>
        /// Campaign -> AddMap;
        /// </summary>
        /// <param name="xe"></param>
        protected void ProcessStageDataCommand(XmlElement xe)
        {
            Log(2, "Receiving Stage Data...");

            // With no main window there is nothing to attach a stage to.
            if (Program.MF == null) return;

            string CanvasName = xe.GetAttribute("StageName");

            // minha stage preciso criar
            Canvas Cavs = Program.MF.GetCurrentCanvas();
            CampaignMap cmap = Cavs as CampaignMap;
            // A new map is built only when the shown canvas is not a CampaignMap named StageName;
            // otherwise the existing map re-reads the data in place. For example, showing Cave and
            // receiving Cave re-reads Cave, while receiving Forest clears the canvases and adds a
            // fresh map.
            if (cmap == null || cmap.CanvasName != CanvasName)
            {
                // Canvases are cleared before the attribute test, so a StageData element with no
                // StageName still leaves no map shown.
                ProtocolDelegator.RemoveAllCanvas();

                // An empty <StageData/> (no active map) only clears the stage.
                if (!xe.HasAttribute("StageName")) return;

                CampaignMap newMap = new CampaignMap();
                newMap.SetBackgroundStyle(Canvas.BackgroundStyle.Texture);
                newMap.Visible = true;
                newMap.Active = true;
                newMap.ResetSightFilter();

                // Added through the delegator; since this runs on the window thread, its Invoke
                // executes directly.
                ProtocolDelegator.AddCampaignMap(newMap);

                cmap = newMap;
            }

            // Both the reused map and the freshly created one take their contents from the same
            // element.
            cmap.ReadXMLElement(xe);
        }

        #endregion
    }
}
