/*
 * Tests two interface pieces. MyToolButton's clicks first check the button, then step through its
 * added states, raising StateChanged with each state's key. Chat rows are copied through XML in
 * two ways: as elements inside a node, as sent over the network, and through an XmlWriter and
 * XmlReader, as in a campaign file. RowsOf flattens a chat into Player|Text; pairs so two chats
 * compare as strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using FantasyMaps.Utility;
using Xunit;

namespace FantasyMaps.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// OnClick is protected, so this subclass exposes it to raise a click without a mouse.
        /// </summary>
        private class PressableToolButton : MyToolButton
        {
            public void Press()
            {
                OnClick(EventArgs.Empty);
            }
        }

        [Fact]
        public void ToolButtonChecksOnFirstClickThenCyclesItsStates()
        {
            // Controls are made on the program's thread, the one thread that runs the window system.
            ProgramStart.Run(() =>
            {
                PressableToolButton b = new PressableToolButton();
                b.AddState(new Bitmap(8, 8), 11);
                b.AddState(new Bitmap(8, 8), 12);
                b.AddState(new Bitmap(8, 8), 13);
                List<int> keys = new List<int>();
                b.StateChanged += (sender, key) => keys.Add(key);

                b.Press();
                Assert.True(b.Checked);
                b.Press();
                b.Press();
                b.Press();
                // The first press only checks the button and reports the current state, 11; the
                // next three presses step to 12, then 13, then wrap back to 11.
                Assert.Equal(new[] { 11, 12, 13, 11 }, keys);

                // Once unchecked (another tool chosen), the next click re-selects the current state.
                b.Checked = false;
                b.Press();
                Assert.Equal(11, keys[keys.Count - 1]);
                Assert.Equal(11, b.GetSelectedState());
            });
        }

        private static Chat MakeChat()
        {
            Chat c = new Chat();
            // The angle brackets and the row with an empty player check that escaped text and
            // empty attributes come back unchanged.
            c.AddRow(new ChatRow("hello <all>", "Anna"));
            c.AddRow(new ChatRow("from the host", ""));
            return c;
        }

        private static string RowsOf(Chat c)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement el = doc.CreateElement("ChatHistory");
            c.Insert_XML_Elements(doc, el);
            string s = "";
            foreach (XmlElement r in el.ChildNodes)
            {
                s += r.GetAttribute("Player") + "|" + r.GetAttribute("Text") + ";";
            }
            return s;
        }

        [Fact]
        public void ChatHistorySurvivesTheNetworkElements()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement el = doc.CreateElement("ChatHistory");
            MakeChat().Insert_XML_Elements(doc, el);
            XmlDocument received = new XmlDocument();
            // Parsing OuterXml into a new document leaves nothing linked to the writing document,
            // as with text received over a connection.
            received.LoadXml(el.OuterXml);

            Chat copy = new Chat();
            copy.Read_XML_Elements(received.DocumentElement);

            Assert.Equal("Anna|hello <all>;|from the host;", RowsOf(copy));
        }

        [Fact]
        public void ChatHistorySurvivesTheCampaignFileAndLeavesTheReaderOnTheNextSection()
        {
            StringWriter sw = new StringWriter();
            using (XmlWriter w = XmlWriter.Create(sw))
            {
                w.WriteStartElement("Campaign");
                // An empty chat is written first, so the reader must get past an empty section and
                // still land on the next one.
                new Chat().Save_XML(null, "c.cmp", w);
                MakeChat().Save_XML(null, "c.cmp", w);
                w.WriteStartElement("Maps");
                w.WriteFullEndElement();
                w.WriteEndElement();
            }

            Chat empty = new Chat();
            Chat full = new Chat();
            using (XmlReader r = XmlReader.Create(new StringReader(sw.ToString())))
            {
                r.ReadStartElement("Campaign");
                empty.Read_XML(null, "c.cmp", r);
                full.Read_XML(null, "c.cmp", r);
                // ReadStartElement("Maps") throws unless Read_XML left the reader exactly on the
                // following sibling element.
                r.ReadStartElement("Maps");
                r.ReadEndElement();
                r.ReadEndElement();
            }

            Assert.Equal("", RowsOf(empty));
            Assert.Equal("Anna|hello <all>;|from the host;", RowsOf(full));
        }
    }
}
