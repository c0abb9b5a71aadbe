using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace FantasyMaps
{
    /// <summary>
    /// Key/value settings of the program, kept in configuration.xml beside the exe. The dialog
    /// lists every key with its value; OK stores the edited values.
    /// </summary>
    public partial class frmConfiguration : Form
    {
        protected const string CONFIGURATION_FILE = "configuration.xml";

        protected Dictionary<string, string> m_cItems = new Dictionary<string, string>();

        public frmConfiguration()
        {
            InitializeComponent();
            SetDefaults();
            ReadConfiguration();
        }

        protected string GetConfigurationFileName()
        {
            return Path.Combine(Program.GetExePath(), CONFIGURATION_FILE);
        }

        /// <summary>
        /// The values used while the file does not hold a key: the image database shipped
        /// beside the exe, a local server on port 6777, metres.
        /// </summary>
        protected void SetDefaults()
        {
            string sDataBase = Path.Combine(Program.GetExePath(), "ImageDatabase");
            string sObjects = Path.Combine(sDataBase, "Objects");

            m_cItems["DataBaseImagePath"] = sDataBase;
            m_cItems["ServerAddress"] = "127.0.0.1";
            m_cItems["ServerPort"] = "6777";
            m_cItems["PlayerName"] = "Player";
            m_cItems["ServerUsePassword"] = "false";
            m_cItems["ServerPassword"] = "";
            m_cItems["Imperial"] = "0";
            m_cItems["DonjonWallTexture"] = Path.Combine(sObjects, "WallTexture.png");
            m_cItems["DonjonDoorImage"] = Path.Combine(sObjects, "Door.png");
            m_cItems["DonjonPortcullisImage"] = Path.Combine(sObjects, "Portcullis.png");
            m_cItems["DonjonStairsImage"] = Path.Combine(sObjects, "Stairs.png");
        }

        protected void ReadConfiguration()
        {
            string sFileName = GetConfigurationFileName();
            if (!File.Exists(sFileName))
                return;

            XmlDocument doc = new XmlDocument();
            doc.Load(sFileName);
            foreach (XmlElement el in doc.DocumentElement.GetElementsByTagName("Item"))
            {
                m_cItems[el.GetAttribute("Key")] = el.GetAttribute("Value");
            }
        }

        protected void SaveConfiguration()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(GetConfigurationFileName(), settings))
            {
                writer.WriteStartElement("Configuration");
                foreach (KeyValuePair<string, string> item in m_cItems)
                {
                    writer.WriteStartElement("Item");
                    writer.WriteAttributeString("Key", item.Key);
                    writer.WriteAttributeString("Value", item.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns null for a key that neither the file nor the defaults hold.
        /// </summary>
        public string GetConfigurationItem(string key)
        {
            string sValue;
            if (m_cItems.TryGetValue(key, out sValue))
                return sValue;
            return null;
        }

        /// <summary>
        /// Stores the value and writes the file at once.
        /// </summary>
        public void UpdateConfigurationItem(string key, string value)
        {
            m_cItems[key] = value;
            SaveConfiguration();
        }

        /// <summary>
        /// Program.CF is shown again and again, so the grid is refilled at each showing.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                grdItems.Rows.Clear();
                foreach (KeyValuePair<string, string> item in m_cItems)
                {
                    grdItems.Rows.Add(item.Key, item.Value);
                }
            }
            base.OnVisibleChanged(e);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            grdItems.EndEdit();
            foreach (DataGridViewRow row in grdItems.Rows)
            {
                // An emptied cell holds null.
                m_cItems[(string)row.Cells[0].Value] = Convert.ToString(row.Cells[1].Value);
            }
            SaveConfiguration();
        }
    }
}
