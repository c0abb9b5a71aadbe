/*
 * Holds one character's name, two value and maximum status pairs, aura, sight radius, movement
 * rate, an optional icon bitmap and the names of players allowed to control it. There are two
 * serializations. Save_XML and Read_XML stream child elements in a fixed order to a campaign file
 * and keep the icon as a numbered PNG in the folder beside that file. Get_XML_Element and
 * From_XML_Element carry only the scalar fields as attributes of one element, and Clone uses them.
 * SetIcon stores its own copy of the icon and disposes the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FantasyMaps.Utility;
using System.IO;
using System.Xml;
using System.Drawing;
using FantasyMaps.Filters;

namespace FantasyMaps.GameSession
{
    public class Character
    {
        protected String m_sName;
        protected Guid m_gGuid;
        protected int m_nStatus1;
        protected int m_nStatus1Max;
        protected int m_nStatus2;
        protected int m_nStatus2Max;
        protected int m_nAuraRadius;
        /// <summary>
        /// Owned bitmap; SetIcon replaces it and disposes the old one.
        /// </summary>
        protected Bitmap m_bIcon;
        /// <summary>
        /// The default aura has alpha 200 of 255, so it is partly transparent.
        /// </summary>
        protected Color m_cAuraColor = Color.FromArgb(200, Color.PapayaWhip);
        protected int m_nSightRadius = 100;
        private float m_nMovemnentRate = 15;
        List<String> m_lPlayersList = new List<string>();// list of players who control this character
        public Character()
        {
            m_sName = "New Character";
            m_gGuid = Guid.NewGuid();
        }

        public String Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public int Status1Value
        {
            get { return m_nStatus1; }
            set { m_nStatus1 = value; }
        }

        public int Status1Max
        {
            get { return m_nStatus1Max; }
            set { m_nStatus1Max = value; }
        }

        public int Status2Value
        {
            get { return m_nStatus2; }
            set { m_nStatus2 = value; }
        }

        public int Status2Max
        {
            get { return m_nStatus2Max; }
            set { m_nStatus2Max = value; }
        }

        public int AuraRadius
        {
            get { return m_nAuraRadius; }
            set { m_nAuraRadius = value; }
        }
        public Color AuraColor
        {
            get { return m_cAuraColor; }
            set { m_cAuraColor = value; }
        }

        public int SightRadius
        {
            get { return m_nSightRadius; }
            set { m_nSightRadius = value; }
        }

        /// <summary>
        /// sets or clears(bitmap==null) the character icon.
        /// </summary>
        public void SetIcon(Bitmap icon)
        {
            // The old icon is disposed before it is replaced, so a bitmap obtained earlier from
            // GetIcon must not be used afterwards.
            if (m_bIcon != null)
            {
                m_bIcon.Dispose();
            }
            m_bIcon = null;
            if (icon != null)
            {
                // A copy is stored, so the caller keeps ownership of the bitmap it passed in.
                m_bIcon = new Bitmap(icon);
            }
        }

        public Bitmap GetIcon()
        {
            // Returns the owned bitmap itself, not a copy; callers must not dispose it.
            return m_bIcon;
        }

        public Bitmap GetIconTS()
        {
            // Returns a separate bitmap, which Campaign.GetObjectBitmap hands out.
            return F_GenericFilter.ThreadSafeCopyBitmap(m_bIcon);
        }
        public Guid CharGuid
        {
            get { return m_gGuid; }
        }

        public float MovementRate
        {
            get { return m_nMovemnentRate; }
            set { m_nMovemnentRate = value; }
        }

        /// <summary>
        /// Because characters store a bitmap resource, when copying a character for a map (that would be usually removed after map deletion) one must
        /// explicitly call clone to allocate a new GDI+ resource that will have to be deleted.
        /// </summary>
        public Character Clone()
        {
            Character ch = new Character();
            XmlDocument doc = new XmlDocument();
            // The XmlDocument only serves to create the element. The round trip copies every
            // scalar field, including the Guid, so the clone shares CharGuid with the original.
            // The icon is copied separately by SetIcon below.
            ch.From_XML_Element(Get_XML_Element(doc));
            ch.SetIcon(GetIcon());
            return ch;
        }

        public void AddPlayer(String playerName)
        {
            // Names are kept unique, so adding an existing player is a no-op.
            if (!m_lPlayersList.Contains(playerName))
            {
                m_lPlayersList.Add(playerName);
            }
        }

        public void RemovePlayer(String playerName)
        {
            // Removing a name that is not listed is a no-op.
            m_lPlayersList.Remove(playerName);
        }

        public Boolean ControlledByPlayer(String playerName)
        {
            return m_lPlayersList.Contains(playerName);
        }

        public List<String> GetPlayersControllingList()
        {
            // Returns the live list, so any change the caller makes affects this character.
            return m_lPlayersList;
        }

        public void Read_XML(Sequencer seq, String Filename, XmlReader reader)
        {
            // Elements must come in the exact order Save_XML writes them, because
            // ReadElementContentAs* throws when the next element has another name.
            reader.ReadStartElement("Character");
            m_sName = reader.ReadElementContentAsString("Name", "");
            // An unparseable Guid gets a fresh one instead of failing the load.
            if (!Guid.TryParse(reader.ReadElementContentAsString("Guid", ""), out m_gGuid))
            {
                m_gGuid = Guid.NewGuid();
            }
            m_nStatus1 = reader.ReadElementContentAsInt("Status1Value", "");
            m_nStatus1Max = reader.ReadElementContentAsInt("Status1Max", "");
            m_nStatus2 = reader.ReadElementContentAsInt("Status2Value", "");
            m_nStatus2Max = reader.ReadElementContentAsInt("Status2Max", "");
            m_nAuraRadius = reader.ReadElementContentAsInt("AuraRadius", "");
            // The colour is stored as a packed ARGB integer, as written by ToArgb.
            m_cAuraColor = Color.FromArgb(reader.ReadElementContentAsInt("AuraColor", ""));
            m_nSightRadius = reader.ReadElementContentAsInt("SightRadius", "");
            m_nMovemnentRate = reader.ReadElementContentAsFloat("MovementRate", "");

            int IconRef = reader.ReadElementContentAsInt("Icon", "");
            // A value of -1 marks no icon. Any other value names a PNG in the folder beside the
            // campaign file: maps/quest.xml with reference 3 loads maps/quest/3.png.
            if (IconRef != -1)
            {
                String Path = System.IO.Path.GetDirectoryName(Filename);
                String fName = System.IO.Path.GetFileNameWithoutExtension(Filename);
                String sName = Path + System.IO.Path.DirectorySeparatorChar + fName + System.IO.Path.DirectorySeparatorChar + IconRef + ".png";
                Bitmap b = new Bitmap(sName);
                // A Bitmap loaded from a file keeps that file locked until it is disposed, so a
                // copy is taken and the loaded bitmap is disposed.
                Bitmap b2 = new Bitmap(b);
                SetIcon(b2);
                b.Dispose();
                b = null;
            }
            else
            {
                SetIcon(null);
            }
            m_lPlayersList.Clear();
            // Zero or more AssociatedPlayer elements follow the icon; the loop stops at the
            // closing Character tag.
            while (reader.Name == "AssociatedPlayer")
            {
                m_lPlayersList.Add(reader.ReadElementContentAsString("AssociatedPlayer", ""));
            }

            reader.ReadEndElement();
        }

        public XmlElement Get_XML_Element(XmlDocument doc)
        {
            // Used by Clone. The icon and the player list are not included.
            XmlElement CharElement = doc.CreateElement("Character");
            CharElement.SetAttribute("Name", m_sName);
            CharElement.SetAttribute("Guid", m_gGuid.ToString());
            CharElement.SetAttribute("Status1Value", m_nStatus1.ToString());
            CharElement.SetAttribute("Status1Max", m_nStatus1Max.ToString());
            CharElement.SetAttribute("Status2Value", m_nStatus2.ToString());
            CharElement.SetAttribute("Status2Max", m_nStatus2Max.ToString());
            CharElement.SetAttribute("Status2Max", m_nStatus2Max.ToString());
            CharElement.SetAttribute("AuraRadius", m_nAuraRadius.ToString());
            CharElement.SetAttribute("AuraColor", m_cAuraColor.ToArgb().ToString());
            CharElement.SetAttribute("SightRadius", m_nSightRadius.ToString());
            // Formatted with the current culture, which From_XML_Element also uses to parse it.
            CharElement.SetAttribute("MovementRate", m_nMovemnentRate.ToString());
            return CharElement;
        }

        public void From_XML_Element(XmlElement el)
        {
            m_sName = el.GetAttribute("Name");
            // Unlike Read_XML, a bad Guid or a missing numeric attribute throws here.
            m_gGuid = Guid.Parse(el.GetAttribute("Guid"));
            m_nStatus1 = int.Parse(el.GetAttribute("Status1Value"));
            m_nStatus1Max = int.Parse(el.GetAttribute("Status1Max"));
            m_nStatus2 = int.Parse(el.GetAttribute("Status2Value"));
            m_nStatus2Max = int.Parse(el.GetAttribute("Status2Max"));
            m_nAuraRadius = int.Parse(el.GetAttribute("AuraRadius"));
            m_cAuraColor = Color.FromArgb(int.Parse(el.GetAttribute("AuraColor")));
            m_nSightRadius = int.Parse(el.GetAttribute("SightRadius"));
            m_nMovemnentRate = float.Parse(el.GetAttribute("MovementRate"));
        }

        public void Save_XML(Sequencer seq, String Filename, XmlWriter writer)
        {
            writer.WriteStartElement("Character");
            writer.WriteElementString("Name", m_sName);
            writer.WriteElementString("Guid", m_gGuid.ToString());
            writer.WriteElementString("Status1Value", m_nStatus1.ToString());
            writer.WriteElementString("Status1Max", m_nStatus1Max.ToString());
            writer.WriteElementString("Status2Value", m_nStatus2.ToString());
            writer.WriteElementString("Status2Max", m_nStatus2Max.ToString());
            writer.WriteElementString("AuraRadius", m_nAuraRadius.ToString());
            writer.WriteElementString("AuraColor", m_cAuraColor.ToArgb().ToString());
            writer.WriteElementString("SightRadius", m_nSightRadius.ToString());
            // XmlConvert writes culture-invariant text, which ReadElementContentAsFloat in
            // Read_XML reads back.
            writer.WriteElementString("MovementRate", XmlConvert.ToString(m_nMovemnentRate));
            if (m_bIcon == null)
            {
                writer.WriteElementString("Icon", "-1"); // no icon case
            }
            else
            {
                // Each icon takes the next reference from the shared Sequencer, so icons in one
                // save get distinct file names. The folder must already exist, and
                // Campaign.SaveXML creates it before writing.
                int FileReference = seq.GetNextFileReference();
                string dirname = System.IO.Path.GetDirectoryName(Filename);
                string fname = System.IO.Path.GetFileNameWithoutExtension(Filename);
                String Path = dirname + System.IO.Path.DirectorySeparatorChar + fname + System.IO.Path.DirectorySeparatorChar + FileReference + ".png";
                m_bIcon.Save(Path, System.Drawing.Imaging.ImageFormat.Png);
                writer.WriteElementString("Icon", FileReference.ToString());
            }
            foreach (String playerName in m_lPlayersList)
            {
                writer.WriteElementString("AssociatedPlayer", playerName);
            }
            writer.WriteEndElement();
            writer.Flush();
        }
    }
}
