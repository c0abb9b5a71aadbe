/*
 * Shows the names of the players connected to Program.FMP_Server and rebuilds them only on the
 * first paint after a refresh is asked for. A right-click on a name opens the shared player
 * context menu for that player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.Network;

namespace FantasyMaps.Utility
{ 
    class ConnectedUserList : ListView
    {
        /// <summary>
        /// Starts true, so the first paint fills the list.
        /// </summary>
        private bool m_bToBeRefresh = true;

        public ConnectedUserList() : base()
        {
            this.MouseUp += new MouseEventHandler(ConnectedUserList_MouseUp);
            FullRowSelect = true;
            MultiSelect = false;
            View = View.List;
        }

        /// <summary>
        /// Intercepts WM_PAINT so that a pending rebuild is done just before the control paints;
        /// every other message goes to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_PAINT = 0x000F;
           
            switch (m.Msg)
            {
                case WM_PAINT:
                    HandlePaint(ref m);
                    break;
                default:
                    {
                        base.WndProc(ref m);
                      
                        return;
                    }
            }
        }

        protected virtual void HandlePaint(ref Message m)
        {
            if(m_bToBeRefresh)
            {
                UpdatePlayerList();
                m_bToBeRefresh = false;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Only marks the list stale and invalidates the control; the rebuild itself runs in
        /// HandlePaint.
        /// </summary>
        private void UpdateCallback()
        {
            m_bToBeRefresh = true;
            this.Invalidate();
        }

        /// <summary>
        /// Returns the position in Items, not the player index, or -1 when nothing is selected.
        /// </summary>
        public int GetSelectedUser()
        {
            int curr_selection = -1;
            if (SelectedIndices.Count > 0)
                curr_selection = SelectedIndices[0];
            return curr_selection;
        }

        public string GetSelectedUserName()
        {
            int curr_selection = GetSelectedUser();
            if (curr_selection != -1)
                return this.Items[curr_selection].Text;

            return "";
        }

        /// <summary>
        /// The selected position is saved before Items.Clear and set again afterwards, so the
        /// selection follows the position and not the player.
        /// </summary>
        public void UpdatePlayerList()
        {
            //we are before all update; is there a connection to server?
            int curr_selection = GetSelectedUser();
            
            //real update, clear itmes
            Items.Clear();
            if (Program.FMP_Server == null)
                return;
            for (int i = 0; i < Program.FMP_Server.ConnectedPlayers; i++)
            {
                NetworkPlayer np = Program.FMP_Server.GetPlayer(i);
                // Null players are skipped, so an item's position can differ from the player
                // index; the Tag holds the real index.
                if (np != null)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Text = np.Name;
                    lvi.Font = Program.NormalNodeFont;
                    lvi.ForeColor = Color.Black;
                    lvi.Tag = i;
                    Items.Add(lvi);
                }
            }

            //a removed player may leave the previous selection out of range
            if (curr_selection != -1 && curr_selection < Items.Count)
                Items[curr_selection].Selected = true;
        }  
    
        
        private void ConnectedUserList_MouseUp(object sender, MouseEventArgs e)
        {
            if(Program.FMP_Server==null)
                return;

            if (e.Button == MouseButtons.Right)
            {
                ListViewHitTestInfo hi = HitTest(e.Location);
                if (hi.Item != null)
                {
                    // Uses the Tag rather than the item position, which stays correct when null
                    // players were skipped.
                    int index = (int)hi.Item.Tag;
                    Program.PlayerContextMenu.SetEnables(Program.FMP_Server.GetPlayer(index));    
                    Program.PlayerContextMenu.Show(Cursor.Position);
                    Program.PlayerContextMenu.Visible = true;
                }
                else
                    Program.PlayerContextMenu.Visible = false;
            }
        }
    }
}
