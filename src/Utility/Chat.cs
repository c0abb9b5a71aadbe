using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace FantasyMaps.Utility
{
    /// <summary>
    /// The campaign chat history, oldest line first. Rows arrive from network threads while the
    /// panel renders on the UI thread, so every access takes the list lock.
    /// </summary>
    public class Chat
    {
        // Shown in place of the empty player name of lines written by the host.
        private const string HOST_NAME = "Master";

        private List<ChatRow> m_lRows = new List<ChatRow>();

        public void AddRow(ChatRow r)
        {
            lock (m_lRows)
            {
                m_lRows.Add(r);
            }
        }

        public void RemoveAllRows()
        {
            lock (m_lRows)
            {
                m_lRows.Clear();
            }
        }

        /// <summary>
        /// Network form: one ChatRow child of el per line, with Text and Player attributes.
        /// </summary>
        public void Insert_XML_Elements(XmlDocument doc, XmlElement el)
        {
            lock (m_lRows)
            {
                foreach (ChatRow r in m_lRows)
                {
                    XmlElement xr = doc.CreateElement("ChatRow");
                    xr.SetAttribute("Text", r.Text);
                    xr.SetAttribute("Player", r.PlayerName);
                    el.AppendChild(xr);
                }
            }
        }

        /// <summary>
        /// Appends the rows of an element written by Insert_XML_Elements.
        /// </summary>
        public void Read_XML_Elements(XmlElement el)
        {
            lock (m_lRows)
            {
                foreach (XmlElement xr in el.GetElementsByTagName("ChatRow"))
                {
                    m_lRows.Add(new ChatRow(xr.GetAttribute("Text"), xr.GetAttribute("Player")));
                }
            }
        }

        /// <summary>
        /// Campaign file form: a Chat element holding one ChatRow element (Text, Player) per line.
        /// Full end elements keep an empty history as a start/end pair, as Read_XML expects.
        /// </summary>
        public void Save_XML(Sequencer seq, string FileName, XmlWriter writer)
        {
            writer.WriteStartElement("Chat");
            lock (m_lRows)
            {
                foreach (ChatRow r in m_lRows)
                {
                    writer.WriteStartElement("ChatRow");
                    writer.WriteElementString("Text", r.Text);
                    writer.WriteElementString("Player", r.PlayerName);
                    writer.WriteFullEndElement();
                }
            }
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Reads the Chat element written by Save_XML, appending its rows, and leaves the reader
        /// on the element after it.
        /// </summary>
        public void Read_XML(Sequencer seq, string FileName, XmlReader reader)
        {
            reader.ReadStartElement("Chat");
            lock (m_lRows)
            {
                while (reader.Name == "ChatRow")
                {
                    reader.ReadStartElement("ChatRow");
                    string text = reader.ReadElementContentAsString("Text", "");
                    string player = reader.ReadElementContentAsString("Player", "");
                    reader.ReadEndElement();
                    m_lRows.Add(new ChatRow(text, player));
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Replaces the box content with the whole history, one "name: text" line per row, and
        /// scrolls to the last line.
        /// </summary>
        public void RenderChat(RichTextBox rtx)
        {
            StringBuilder sb = new StringBuilder();
            lock (m_lRows)
            {
                foreach (ChatRow r in m_lRows)
                {
                    string name = r.PlayerName;
                    if (name == "")
                    {
                        name = HOST_NAME;
                    }
                    sb.Append(name).Append(": ").Append(r.Text).Append("\n");
                }
            }
            rtx.Text = sb.ToString();
            rtx.SelectionStart = rtx.TextLength;
            rtx.ScrollToCaret();
        }
    }
}
