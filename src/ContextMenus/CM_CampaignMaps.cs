/*
 * Context menu for the campaign's map list, with commands to create a map through the map form and
 * to delete every map after confirmation. Both commands return at once when no campaign is open.
 * Both refresh only the tree panel, not the map view.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CampaignMaps : CM_Generic
    {
        private ToolStripMenuItem CreateNewCommand;
        private ToolStripMenuItem DeleteAllCommand;

        public CM_CampaignMaps()
        {
            // Basic Init
            this.Text = "Maps Menu";
            this.Name = "PopupMenu";

            CreateNewCommand = new ToolStripMenuItem("Create New");
            CreateNewCommand.Text = "Create New";
            CreateNewCommand.TextAlign = ContentAlignment.BottomRight;
            CreateNewCommand.ToolTipText = "Create new Map in Campaign";
            CreateNewCommand.Click += new EventHandler(this.CreateNewCommand_Click);

            DeleteAllCommand = new ToolStripMenuItem("Delete All");
            DeleteAllCommand.Text = "Delete All";
            DeleteAllCommand.TextAlign = ContentAlignment.BottomRight;
            DeleteAllCommand.ToolTipText = "Delete all Maps in Campaign";
            DeleteAllCommand.Click += new EventHandler(this.DeleteAllCommand_Click);

            Items.Add(CreateNewCommand);
            Items.Add(DeleteAllCommand);

        }

        private void CreateNewCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            CampaignMap NewMap = new CampaignMap();
            frmCampaignMap frmCamM = new frmCampaignMap(NewMap);
            if (frmCamM.ShowDialog() == DialogResult.OK)
            {
                // Each new map is added hidden and inactive whatever the form set, so it has to be
                // shown or activated afterwards from the single-map menu.
                NewMap.Visible = false;
                NewMap.Active = false;
                Program.MF.CurrentCampaign.AddMap(NewMap);
                Program.MF.UpdateTreeLayerPanel();
            }
        }

        private void DeleteAllCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            // Only OK in the confirmation box reaches DeleteAllMaps.
            if (MessageBox.Show("Do you really want to delete All Maps in Campaign?", "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Program.MF.CurrentCampaign.DeleteAllMaps();
                Program.MF.UpdateTreeLayerPanel();
            }
        }



    }
}
