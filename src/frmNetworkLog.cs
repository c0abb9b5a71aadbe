using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Lists what the network protocol logs. Log may be called from network threads: lines wait
    /// in a locked list until UpdateFromNetwork (or showing the window) moves them into the list
    /// box on the UI thread.
    /// </summary>
    public partial class frmNetworkLog : Form
    {
        protected List<string> m_cPendingLines = new List<string>();
        protected object m_oLock = new object();

        public frmNetworkLog()
        {
            InitializeComponent();
        }

        public void Log(string s)
        {
            lock (m_oLock)
            {
                m_cPendingLines.Add(DateTime.Now.ToString("HH:mm:ss") + "  " + s);
            }
        }

        public void UpdateFromNetwork()
        {
            // Without a window handle nothing is shown yet; the lines wait for the first showing.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(ShowPendingLines));
        }

        protected void ShowPendingLines()
        {
            string[] lines;
            lock (m_oLock)
            {
                lines = m_cPendingLines.ToArray();
                m_cPendingLines.Clear();
            }
            if (lines.Length == 0)
                return;

            lstLog.BeginUpdate();
            lstLog.Items.AddRange(lines);
            lstLog.EndUpdate();
            lstLog.TopIndex = lstLog.Items.Count - 1;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
                ShowPendingLines();
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// The menu shows this same instance again (Program.NET.Visible = true), so the close box
        /// only hides it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
