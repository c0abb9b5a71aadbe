/*
 * Context menu for the list of character tokens on a map. Its one command removes every token from
 * the current canvas after confirmation. It does nothing when no campaign is open or when the
 * current canvas is not a CampaignMap.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CharactersInMap : CM_Generic
    {
        private ToolStripMenuItem RemoveAllCommand;

        public CM_CharactersInMap()
        {
            // Basic Init
            this.Text = "Characters In Map Menu";
            this.Name = "PopupMenu";

            RemoveAllCommand = new ToolStripMenuItem("Remove All");
            RemoveAllCommand.Text = "Remove All";
            RemoveAllCommand.TextAlign = ContentAlignment.BottomRight;
            RemoveAllCommand.ToolTipText = "Remove All Characters from Map";
            RemoveAllCommand.Click += new EventHandler(this.RemoveAllCommand_Click);

            Items.Add(RemoveAllCommand);

        }

        private void RemoveAllCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            Canvas c = Program.MF.GetCurrentCanvas();
            if (c == null)
                return;

            if (!(c is CampaignMap))
                return;

            CampaignMap Map = (CampaignMap)c;

            // This menu asks Yes/No, not OK/Cancel, so only Yes proceeds.
            if (MessageBox.Show("Do you really want to delete All CHaracters in this map?", "Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Map.DeleteAllCharactersInMap();
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }

        }


    }
}
