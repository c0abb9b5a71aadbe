/*
 * Text box that remembers the last ten entries confirmed with Enter and cycles through them with
 * Up and Down, newest first. Typing resets the cursor to -1, so the next Up shows the newest
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FantasyMaps
{
    class HistoryTextBox : GenericTextBox
    {
        private int pos = -1;
        List<String> m_HistoryList = new List<string>();
        private static int MAX_HISTORY = 10;

        protected override bool OnTextValidating(string NewText)
        {
            pos = -1;
            return false;
        }

        protected override void OnEnter()
        {
            // Each Enter stores the current text at the front, even if it is empty or a repeat.
            m_HistoryList.Insert(0, this.Text);
            while (m_HistoryList.Count > MAX_HISTORY)
            {
                m_HistoryList.RemoveAt(m_HistoryList.Count - 1);
            }
            base.OnEnter();
        }

        protected override void OnArrowUp()
        {
            base.OnArrowUp();
            if (m_HistoryList.Count == 0) return;
            pos++;

            // Up wraps from the oldest entry back to the newest; Down from -1 or 0 wraps to the
            // oldest.
            if (pos >= m_HistoryList.Count) pos = 0;
            this.DontProcessMessage(() =>
            {
                this.Text = m_HistoryList[pos];
            });
        }

        protected override void OnArrowDown()
        {
            base.OnArrowDown();
            if (m_HistoryList.Count == 0) return;
            pos--;

            if (pos < 0) pos = m_HistoryList.Count - 1;
            this.DontProcessMessage(() =>
            {
                this.Text = m_HistoryList[pos];
            });
        }

    }
}
