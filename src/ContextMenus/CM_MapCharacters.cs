/*
 * Provides the right-click menu for a campaign map's whole character list: create a new character
 * or delete all of them. Both handlers find the target through GetCurrentCampaignMap and do
 * nothing when the current canvas is not a CampaignMap.
 */
using System;
using System.Windows.Forms;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;

namespace FantasyMaps.ContextMenus
{
    class CM_MapCharacters : CM_Generic
    {
        private ToolStripMenuItem CreateNewCommand;
        private ToolStripMenuItem DeleteAllCommand;

        public CM_MapCharacters()
        {
            Text = "Characters Menu";
            Name = "PopupMenu";
            //---CreateNew Command
            CreateNewCommand = new ToolStripMenuItem("Create New");
            CreateNewCommand.Text = "Create New";
            CreateNewCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            CreateNewCommand.ToolTipText = "Create new Character in Campaign";
            CreateNewCommand.Click += new EventHandler(CreateNewCommand_Click);
            //---DeleteAll Command
            DeleteAllCommand = new ToolStripMenuItem("Delete All");
            DeleteAllCommand.Text = "Delete All";
            DeleteAllCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            DeleteAllCommand.ToolTipText = "Delete all Characters in Campaign";
            DeleteAllCommand.Click += new EventHandler(DeleteAllCommand_Click);

            this.Items.Add(CreateNewCommand);
            this.Items.Add(DeleteAllCommand);           
        }

        /// <summary>
        /// Returns null when the main form or the current canvas is missing, or when the canvas is
        /// any other Canvas type. Callers treat null as "no action".
        /// </summary>
        private CampaignMap GetCurrentCampaignMap()
        {
            if (Program.MF == null) return null;
            Canvas c = Program.MF.GetCurrentCanvas();
            if (c == null) return null;
            if (!(c is CampaignMap)) return null;

            return (CampaignMap)c;
        }

        private void CreateNewCommand_Click(object sender, EventArgs e)
        {
            CampaignMap cMap = GetCurrentCampaignMap();
            if (cMap == null) return;
            // The new Character is filled in by the modal dialog, opened with false. It is added
            // to the map only on OK, so Cancel simply discards it.
            Character C = new Character();
            frmCampaignCharacter frmCC = new frmCampaignCharacter(C, false);
            if (frmCC.ShowDialog() == DialogResult.OK)
            {
                cMap.AddCharacter(C);
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }

        private void DeleteAllCommand_Click(object sender, EventArgs e)
        {
            CampaignMap cMap = GetCurrentCampaignMap();
            if (cMap == null) return;

            // All characters are removed only after OK. The tree is refreshed afterwards, but the
            // map is not redrawn here.
            if (MessageBox.Show("Do you really want to delete All Characters in this Map?", "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                cMap.DeleteAllCharacters();
                Program.MF.UpdateTreeLayerPanel();
            }
        }    
   }
}
