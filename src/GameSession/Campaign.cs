/*
 * Holds one campaign's state (its name, chat log, maps and characters) and keeps the main form,
 * the network server and the change notifier in step with it. Most changes made through this class
 * raise ProtocolDelegator.OnCampaignChange, and some also push updates to clients when a server is
 * running. A character is listed once in the campaign but may also appear on maps, so deleting one
 * strips its copies from every map first. SaveXML and ReadXML write and read a fixed element order
 * (name, characters, chat, maps) and share a Sequencer that numbers the image files kept in a
 * folder beside the campaign file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using FantasyMaps.Network;
using FantasyMaps.Utility;

namespace FantasyMaps.GameSession
{
    public class Campaign
    {
        private String m_sName = "";
        protected Chat CampaignChat = new Chat();
        protected List<CampaignMap> m_lMapsList = new List<CampaignMap>();
        protected List<Character> m_lCharList = new List<Character>();
        private String m_sFileName = "";
        /// <summary>
        /// Dirty flag. SaveXML and ReadXML clear the field directly, so clearing it there raises no
        /// change notice.
        /// </summary>
        private bool m_bChanged;
        /// <summary>
        /// Hands out numbered file references for images written during a save; ReadXML resets it
        /// before loading.
        /// </summary>
        protected Sequencer mySequencer = new Sequencer();
        public bool Changed
        {
            get { return m_bChanged; }
            // Only setting true raises the change notice; setting false just clears the flag.
            set { m_bChanged = value; if (m_bChanged) { OnCampaignChange(); } }
        }

        protected void OnCampaignChange()
        {
            ProtocolDelegator.OnCampaignChange();
        }

        public String CampaignName
        {
            get { return m_sName; }
            // Renaming always marks the campaign dirty and notifies, even when the new name equals
            // the old one.
            set { m_sName = value; m_bChanged = true; OnCampaignChange(); }
        }

        public Campaign()
        {
            m_sName = "New Campaign";
        }

        // GetObject bitmap returns a memory independent bitmap for both maps and chars
        public void SetObjectBitmap(Guid ObjectGuid, Bitmap bmp)
        {
            // Campaign characters are checked first; any other Guid is taken as an object of the
            // active map, and the bitmap is silently dropped when no map is active.
            Character c = GetCharacter(ObjectGuid);
            if (c != null)
            {
                c.SetIcon(bmp);
                return;
            }
            CampaignMap cm = GetActiveMap();
            if (cm == null)
            {
                return;
            }
            cm.SetObjectBitmap(ObjectGuid, bmp);
        }

        // thread safe function. 
        public Bitmap GetObjectBitmap(Guid ObjectGuid)
        {
            Character c = GetCharacter(ObjectGuid);
            if (c != null)
            {
                // Returns a separate copy of the icon rather than the character's own bitmap.
                return c.GetIconTS();
            }
            CampaignMap cm = GetActiveMap();
            if (cm == null)
            {
                return null;
            }
            return cm.GetObjectBitmap(ObjectGuid);
        }

        public void AddChatRow(ChatRow newRow)
        {
            CampaignChat.AddRow(newRow);
            // Clients receive the whole chat history again, not just the new row. The dirty flag
            // is left as it was; only the notice is raised.
            if (Program.IsServer)
            {
                Program.FMP_Server.SendChatHistory();
            }
            OnCampaignChange();
        }

        public void GetChatHistoryForNetowrk(XmlDocument doc, XmlElement el)
        {
            CampaignChat.Insert_XML_Elements(doc, el);
        }

        public void SetChatHistoryFromNetwork(XmlElement xe)
        {
            // Clearing first makes the network copy replace the local history instead of being
            // appended to it.
            CampaignChat.RemoveAllRows();
            CampaignChat.Read_XML_Elements(xe);
        }

        public void RenderChat(RichTextBox rtx)
        {
            CampaignChat.RenderChat(rtx);
        }
        public void UpdateClients()
        {
            // Without a running server there is nobody to update, so this is a no-op.
            if (Program.FMP_Server == null)
            {
                return;
            }
            Program.FMP_Server.UpdateCurrentStageToPlayers();
        }

        public int GetNumMaps()
        {
            return m_lMapsList.Count;
        }

        public CampaignMap GetMap(int pos)
        {
            if (pos >= 0 && pos < m_lMapsList.Count)
            {
                return m_lMapsList[pos];
            }
            return null;
        }

        public CampaignMap GetMap(String mapName)
        {
            // Returns the first map with that canvas name, so a duplicate name hides any later
            // map.
            foreach (CampaignMap cm in m_lMapsList)
            {
                if (cm.CanvasName == mapName)
                {
                    return cm;
                }
            }
            return null;
        }

        public void AddMap(CampaignMap cm)
        {
            // The map gets its back reference before it is listed. Then every map's canvas, not
            // just this one, is added or removed according to its Visible flag. The dirty flag is
            // not set here.
            cm.SetCampaing(this);
            m_lMapsList.Add(cm);
            UpdateVisibleMapsToForm();
        }

        public void DeleteMap(int pos)
        {
            // Positions outside the list are ignored.
            if (pos < 0)
            {
                return;
            }
            if (pos >= m_lMapsList.Count)
            {
                return;
            }
            // As in DeleteAllMaps, the canvas shown for it is removed too.
            Program.MF.RemoveCanvas(m_lMapsList[pos]);
            m_lMapsList.RemoveAt(pos);
            Changed = true;
        }

        public void DeleteAllMaps()
        {
            // delete forms that currently display the maps.
            foreach (CampaignMap cm in m_lMapsList)
            {
                Program.MF.RemoveCanvas(cm);
            }
            // Unlike DeleteMap, this does not set the dirty flag.
            m_lMapsList.Clear();
        }

        public void SetActiveMap(CampaignMap cm)
        {
            foreach (CampaignMap m in m_lMapsList)
            {
                // Exactly one map ends up active if cm is in the list; passing null or a map not
                // in the list deactivates them all.
                m.Active = (m == cm);
            }
            UpdateClients();
        }

        public CampaignMap GetActiveMap()
        {
            // If several maps are flagged active, the first in list order wins.
            foreach (CampaignMap m in m_lMapsList)
            {
                if (m.Active)
                {
                    return m;
                }
            }
            return null;
        }

        // this function assures all changes the user made to the active state of maps is reflected on the mini maps form.
        public void UpdateVisibleMapsToForm()
        {
            foreach (CampaignMap cm in m_lMapsList)
            {
                if (cm.Visible)
                {
                    Program.MF.AddCanvas(cm);
                }
                else
                {
                    Program.MF.RemoveCanvas(cm);
                }
            }
        }

        public int GetNumCharacters()
        {
            return m_lCharList.Count;
        }

        public Character GetCharacter(int pos)
        {
            if (pos >= 0 && pos < m_lCharList.Count)
            {
                return m_lCharList[pos];
            }
            return null;
        }

        public Character GetCharacter(Guid charGuid)
        {

            foreach (Character c in m_lCharList)
            {
                if (c.CharGuid == charGuid)
                {
                    return c;
                }
            }
            return null;
        }

        public void AddCharacter(Character ch)
        {
            m_lCharList.Add(ch);
            Changed = true;
        }

        public void DeleteChar(Guid charGuid)
        {
            // An unknown Guid is a no-op.
            Character c = GetCharacter(charGuid);
            if (c != null)
            {
                DeleteChar(c);
                Changed = true;
            }
        }

        public void DeleteAllCharacters()
        {
            foreach (Character c in m_lCharList)
            {
                DeleteCharFromMaps(c);
            }
            m_lCharList.Clear();
            Changed = true;

        }

        /// <summary>
        /// deletes a character from the campaign (with all their character in maps)
        /// </summary>
        /// <param name="c">character</param>
        public void DeleteChar(Character c)
        {
            DeleteCharFromMaps(c);
            m_lCharList.Remove(c);
            Changed = true;
        }

        /// <summary>
        /// deletes all copies of a character in maps.
        /// </summary>
        /// <param name="c"></param>
        protected void DeleteCharFromMaps(Character c)
        {
            foreach (CampaignMap cm in m_lMapsList)
            {
                CharacterInMap cim = cm.GetCharacterInMap(c);
                // A map may hold several copies of the same character, so the lookup repeats until
                // none is left.
                while (cim != null)
                {
                    cm.DeleteCharacterInMap(cim);
                    cim = cm.GetCharacterInMap(c);
                }
            }
        }

        public void OnChangeCharacterInMapStatus(Guid CharGuid)
        {
            CampaignMap AM = GetActiveMap();
            if (AM == null) { return; }
            // Only the active map is searched, so a character that sits only on an inactive map
            // sends nothing.
            CharacterInMap CIM = AM.GetCharacterInMap(CharGuid);
            if (CIM == null)
            {
                return;
            }
            if (Program.FMP_Server != null)
            {
                Program.FMP_Server.SendCharUpdate(CIM);
            }
        }

        #region File_Processing_Mathods


        public String FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }
        /// <summary>
        /// Serializes the campaign to file. 
        /// </summary>
        public void SaveXML(String FileName)
        {
            this.FileName = FileName;
            string dirname = Path.GetDirectoryName(FileName);
            string fname = Path.GetFileNameWithoutExtension(FileName);
            // Assets go into a folder named after the file and placed beside it. Saving to
            // maps/quest.xml creates maps/quest/, where characters write their icons as numbered
            // PNG files.
            Directory.CreateDirectory(dirname + Path.DirectorySeparatorChar + fname);
            using (XmlWriter xr = XmlWriter.Create(FileName))
            {
                // The order written here (name, characters, chat, maps) is the order ReadXML
                // expects.
                xr.WriteStartElement("Campaign");

                xr.WriteElementString("CampaignName", m_sName);

                xr.WriteStartElement("Characters");
                foreach (Character c in m_lCharList)
                {
                    c.Save_XML(mySequencer, FileName, xr);
                }
                xr.WriteFullEndElement();

                CampaignChat.Save_XML(mySequencer, FileName, xr);

                xr.WriteStartElement("Maps");
                foreach (CampaignMap cm in m_lMapsList)
                {
                    // This method wraps each map's content in a Map element, and ReadXML unwraps
                    // it the same way.
                    xr.WriteStartElement("Map");
                    cm.Write_XML(mySequencer, FileName, xr);
                    xr.WriteFullEndElement();
                }
                xr.WriteFullEndElement();

                xr.WriteEndElement();
                xr.Flush();

            }
            m_bChanged = false;
        }

        public void ReadXML(String FileName)
        {
            // The shared Sequencer is reset before any element reads a file reference.
            mySequencer.ResetFileRef();
            using (XmlReader xr = XmlReader.Create(FileName))
            {
                xr.ReadStartElement("Campaign");
                m_sName = xr.ReadElementString("CampaignName");

                m_lCharList.Clear();
                xr.ReadStartElement("Characters");
                // The loop stops at the first element not named Character, which is expected to be
                // the end of the Characters element.
                while (xr.Name == "Character")
                {
                    Character c = new Character();
                    c.Read_XML(mySequencer, FileName, xr);
                    m_lCharList.Add(c);
                }
                xr.ReadEndElement();

                CampaignChat.Read_XML(mySequencer, FileName, xr);

                m_lMapsList.Clear();
                xr.ReadStartElement("Maps");
                while (xr.Name == "Map")
                {
                    xr.ReadStartElement("Map");
                    CampaignMap cm = new CampaignMap();
                    // As in AddMap, the back reference is set before the map reads its content.
                    // Maps loaded here are not passed to UpdateVisibleMapsToForm.
                    cm.SetCampaing(this);
                    cm.Read_XML(mySequencer, FileName, xr);
                    xr.ReadEndElement();
                    m_lMapsList.Add(cm);
                }
                xr.ReadEndElement();
                xr.Dispose();
            }
            // The file name and the clean state are set only after the whole file has been read
            // without an exception.
            this.FileName = FileName;
            m_bChanged = false;
        }
        #endregion
    }
}
