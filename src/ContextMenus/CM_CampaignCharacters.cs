/*
 * Context menu for the campaign's character list, with commands to create a character through the
 * character form and to delete every character after confirmation. Both commands return at once
 * when no campaign is open. After a change, both refresh the tree panel and the map.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CampaignCharacters : CM_Generic
    {
        private ToolStripMenuItem CreateNewCommand;
        private ToolStripMenuItem DeleteAllCommand;

        public CM_CampaignCharacters()
        {
            // Basic Init
            this.Text = "Characters Menu";
            this.Name = "PopupMenu";

            CreateNewCommand = new ToolStripMenuItem("Create New");
            CreateNewCommand.Text = "Create New";
            CreateNewCommand.TextAlign = ContentAlignment.BottomRight;
            CreateNewCommand.ToolTipText = "Create new Character in Campaign";
            CreateNewCommand.Click += new EventHandler(this.CreateNewCommand_Click);

            DeleteAllCommand = new ToolStripMenuItem("Delete All");
            DeleteAllCommand.Text = "Delete All";
            DeleteAllCommand.TextAlign = ContentAlignment.BottomRight;
            DeleteAllCommand.ToolTipText = "Delete all Characters in Campaign";
            DeleteAllCommand.Click += new EventHandler(this.DeleteAllCommand_Click);

            Items.Add(CreateNewCommand);
            Items.Add(DeleteAllCommand);

        }

        private void CreateNewCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            // The new character is added to the campaign only when the form closes with OK;
            // otherwise it is simply dropped.
            Character NewChar = new Character();
            frmCampaignCharacter frmCamC = new frmCampaignCharacter(NewChar, true);
            if (frmCamC.ShowDialog() == DialogResult.OK)
            {
                Program.MF.CurrentCampaign.AddCharacter(NewChar);
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }

        private void DeleteAllCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            // Only OK in the confirmation box reaches DeleteAllCharacters.
            if (MessageBox.Show("Do you really want to delete All Characters in Campaign?", "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Program.MF.CurrentCampaign.DeleteAllCharacters();
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }



    }
}
