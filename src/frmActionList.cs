using System;
using System.Windows.Forms;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    /// <summary>
    /// Tool window listing the undo actions of the current map, newest first. It is created once
    /// by the main form and only hidden when the user closes it.
    /// </summary>
    public partial class frmActionList : Form
    {
        private Canvas m_oCanvas;

        public frmActionList()
        {
            InitializeComponent();
        }

        public void SetMapReference(Canvas c)
        {
            m_oCanvas = c;
            UpdateUndoList();
        }

        /// <summary>
        /// Only a Map keeps an undo list; for any other canvas, or none, the list stays empty.
        /// </summary>
        public void UpdateUndoList()
        {
            lstActions.Items.Clear();

            Map oMap = m_oCanvas as Map;
            if (oMap == null)
                return;

            foreach (MapAction ma in oMap.GetUndoList())
                lstActions.Items.Add(ma.GetDescription());
        }

        private void frmActionList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close box only hides the window, so Edit > Show/Hide can bring it back.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
