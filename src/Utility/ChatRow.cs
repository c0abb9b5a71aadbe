using System;

namespace FantasyMaps.Utility
{
    /// <summary>
    /// One line of the campaign chat: the text and the name of the player who wrote it. An empty
    /// name marks a line written by the host.
    /// </summary>
    public class ChatRow
    {
        private string m_sText;
        private string m_sPlayerName;

        public string Text
        {
            get { return m_sText; }
        }

        public string PlayerName
        {
            get { return m_sPlayerName; }
        }

        public ChatRow(string text, string playerName)
        {
            m_sText = text;
            m_sPlayerName = playerName;
        }
    }
}
