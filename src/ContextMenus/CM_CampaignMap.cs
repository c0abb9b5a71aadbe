/*
 * Context menu for one campaign map. Its commands edit the map's properties, show or hide it, and
 * set or reset it as the players' active map. SetEnables records the map and enables each pair of
 * opposite commands from the map's Visible and Active flags. The callback given to the second
 * constructor runs after activate, deactivate, show and hide. On a server, editing the active map
 * also sends changed stage data or background to the players.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CampaignMap : CM_Generic
    {
        private ToolStripMenuItem EditCommand;
        private ToolStripMenuItem ShowCommand;
        private ToolStripMenuItem HideCommand;
        private ToolStripMenuItem ActivateCommand;
        private ToolStripMenuItem DeactivateCommand;

        private CampaignMap SelectedMap;

        /// <summary>
        /// Stays null with the parameterless constructor; each handler checks it before calling.
        /// </summary>
        Action m_aCallBackAction;

        public CM_CampaignMap()
        {
            // Basic Init
            this.Text = "Map Menu";
            this.Name = "PopupMenu";

            // Create a new ToolStripMenuItem.
            EditCommand = new ToolStripMenuItem("Edit Map");
            EditCommand.Text = "Edit Map";
            EditCommand.Font = new Font(EditCommand.Font, FontStyle.Bold);
            EditCommand.TextAlign = ContentAlignment.BottomRight;
            EditCommand.ToolTipText = "Edit Map Properties";
            
            EditCommand.Click += new EventHandler(this.EditMapCommand_Click);

            // Create a new ToolStripMenuItem.
            ShowCommand = new ToolStripMenuItem("Show Map");
            ShowCommand.Text = "Show Map";
            ShowCommand.TextAlign = ContentAlignment.BottomRight;
            ShowCommand.ToolTipText = "Show Map in Program";
            ShowCommand.Click += new EventHandler(this.ShowMapCommand_Click);

            // Create a new ToolStripMenuItem.
            HideCommand = new ToolStripMenuItem("Hide Map");
            HideCommand.Text = "Hide Map";
            HideCommand.TextAlign = ContentAlignment.BottomRight;
            HideCommand.ToolTipText = "Hide Map From Program";
            HideCommand.Click += new EventHandler(this.HideMapCommand_Click);

            // Create a new ToolStripMenuItem.
            ActivateCommand = new ToolStripMenuItem("Activate");
            ActivateCommand.Text = "Activate";
            ActivateCommand.TextAlign = ContentAlignment.BottomRight;
            ActivateCommand.ToolTipText = "Set Players Active Map";
            
            // Add an event handler.
            ActivateCommand.Click += new EventHandler(this.ActiveMapCommand_Click);

            DeactivateCommand = new ToolStripMenuItem("Deactivate");
            DeactivateCommand.Text = "Deactivate";
            DeactivateCommand.TextAlign = ContentAlignment.BottomRight;
            DeactivateCommand.ToolTipText = "Reset Players Active Map";
            DeactivateCommand.Click += new EventHandler(this.DeactiveMapCommand_Click);

            // Add the previous ToolStripMenuItems to the context menu.
            Items.Add(EditCommand);
            Items.Add(ShowCommand);
            Items.Add(HideCommand);
            Items.Add(ActivateCommand);
            Items.Add(DeactivateCommand);
        }

        /// <summary>
        /// Does nothing until SetEnables has set a map.
        /// </summary>
        public override void PerformStandardAction()
        {
            // Returns before opening the form when there is no campaign, or when SetEnables has
            // not set a map.
            Campaign Camp = Program.MF.CurrentCampaign;
            if (Camp == null || SelectedMap == null)
                return;

            frmCampaignMap frmCamM = new frmCampaignMap(SelectedMap);
            
            if (frmCamM.ShowDialog() == DialogResult.OK)
            {
                // After OK the map itself is marked changed, not the campaign.
                SelectedMap.Changed = true;
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();

                // Updates are sent only from a server and only for the active map. Each part goes
                // out only if the form flagged that part, so changing both data and background
                // sends two messages.
                if (Program.IsServer && SelectedMap.Active)
                {
                    if (frmCamM.DataChanged)
                        Program.FMP_Server.SendStageDataUpdate(SelectedMap);

                    if (frmCamM.BackgroundChanged)
                        Program.FMP_Server.SendBackgroundUpdate(SelectedMap);
                }
            }
        }

        private void EditMapCommand_Click(object sender, EventArgs e)
        {
            PerformStandardAction();
        }
        
        /// <summary>
        /// Chains to the parameterless constructor, so all items exist before the callback is
        /// stored.
        /// </summary>
        public CM_CampaignMap(Action callBackAction)
            :
            this()
        {
            m_aCallBackAction = callBackAction;
        }

        /// <summary>
        /// EditCommand is not touched here, so it stays enabled even with no map;
        /// PerformStandardAction then returns without opening the form.
        /// </summary>
        public void SetEnables( CampaignMap m )
        {
            SelectedMap = m;

            if (m == null)
            {
                ShowCommand.Enabled = false;
                HideCommand.Enabled = false;
                ActivateCommand.Enabled = false;
                DeactivateCommand.Enabled = false;
                return;
            }

            // Example: a visible, inactive map enables Hide and Activate and disables Show and
            // Deactivate.
            ShowCommand.Enabled = !m.Visible;
            HideCommand.Enabled = m.Visible;
            ActivateCommand.Enabled = !SelectedMap.Active;
            DeactivateCommand.Enabled = SelectedMap.Active;
        }

        private void ActiveMapCommand_Click(object sender, EventArgs e)
        {
            Campaign Camp = Program.MF.CurrentCampaign;
            if (Camp == null)
                return;

            Camp.SetActiveMap( SelectedMap );
            Program.MF.RedrawMap();

            if (m_aCallBackAction != null)
                m_aCallBackAction();
        }

        private void DeactiveMapCommand_Click(object sender, EventArgs e)
        {
            Campaign Camp = Program.MF.CurrentCampaign;
            if (Camp == null)
                return;

            // Null is passed here, while Activate passes the selected map.
            Camp.SetActiveMap(null);
            Program.MF.RedrawMap();
            if (m_aCallBackAction != null)
                m_aCallBackAction();
        }

        private void ShowMapCommand_Click(object sender, EventArgs e)
        {
            if (SelectedMap == null)
                return;

            SelectedMap.Visible = true;
            Program.MF.RedrawMap();
            if (m_aCallBackAction != null)
                m_aCallBackAction();
        }

        private void HideMapCommand_Click(object sender, EventArgs e)
        {
            if (SelectedMap == null)
                return;

            // Hiding also refreshes the tree panel, which Show does not.
            SelectedMap.Visible = false;

            Program.MF.RedrawMap();
            Program.MF.UpdateTreeLayerPanel();

            if (m_aCallBackAction != null)
                m_aCallBackAction();
        }
    }
}
