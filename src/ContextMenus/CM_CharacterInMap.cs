/*
 * Context menu for a character token placed on a map, with commands to edit the token through the
 * character form and to remove it from the current map. SetEnables records the token and enables
 * both commands only when one is given. Removal works only when the current canvas is a
 * CampaignMap. Each change refreshes the tree panel and the map.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CharacterInMap : CM_Generic
    {
        private ToolStripMenuItem EditCommand;
        private ToolStripMenuItem RemoveFromCurrentMapCommand;

        private CharacterInMap SelectedChar;

        public CM_CharacterInMap()
        {
            // Basic Init
            this.Text = "Character In Map Menu";
            this.Name = "PopupMenu";

            EditCommand = new ToolStripMenuItem("Edit");
            EditCommand.Text = "Edit Main Character";
            EditCommand.TextAlign = ContentAlignment.BottomRight;
            EditCommand.ToolTipText = "Edit Main Character";
            EditCommand.Click += new EventHandler(this.EditCommand_Click);

            RemoveFromCurrentMapCommand = new ToolStripMenuItem("Remove Character From Current Map");
            RemoveFromCurrentMapCommand.Text = "Remove Character From Current Map";
            RemoveFromCurrentMapCommand.TextAlign = ContentAlignment.BottomRight;
            RemoveFromCurrentMapCommand.ToolTipText = "Show this Character in Current Map";
            RemoveFromCurrentMapCommand.Click += new EventHandler(this.RemoveFromCurrentMapCommand_Click);

            Items.Add(EditCommand);
            Items.Add(RemoveFromCurrentMapCommand);

        }

        public void SetEnables(CharacterInMap c)
        {
            SelectedChar = c;

            if (c == null)
            {
                RemoveFromCurrentMapCommand.Enabled = false;
                EditCommand.Enabled = false;
            }
            else
            {
                RemoveFromCurrentMapCommand.Enabled = true;
                EditCommand.Enabled = true;
            }

        }

        private void EditCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;

            Canvas c = Program.MF.GetCurrentCanvas();

            // The form is built from the token itself. A successful edit refreshes the views but
            // does not mark the campaign changed.
            frmCampaignCharacter frmCC = new frmCampaignCharacter(SelectedChar);

            if (frmCC.ShowDialog() == DialogResult.OK)
            {
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }

        private void RemoveFromCurrentMapCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;
            Canvas c = Program.MF.GetCurrentCanvas();
            if (c == null)
                return;

            // Only a CampaignMap holds character tokens; any other canvas makes the command do
            // nothing.
            if (!(c is CampaignMap))
                return;

            CampaignMap M = (CampaignMap)c;
            // Removes the token that SetEnables stored, from whichever CampaignMap is current.
            M.DeleteCharacterInMap(SelectedChar);

            Program.MF.UpdateTreeLayerPanel();
            Program.MF.RedrawMap();

        }
    }
}
