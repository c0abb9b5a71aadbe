/*
 * Provides the right-click menu for a network player: associate playing characters with the
 * player, or reset the player's sight. SetEnables stores the player that both handlers act on.
 * Both handlers need a current campaign and a stored player. Associating may push the campaign and
 * the stage character list to the player, and only when running as the server.
 */
using System;
using System.Windows.Forms;
using FantasyMaps.GameSession;
using FantasyMaps.Network;
using FantasyMaps.MapClasses;

namespace FantasyMaps.ContextMenus
{
    class CM_Player : CM_Generic
    {
        private ToolStripMenuItem AssociateCharactersCommand;
        private ToolStripMenuItem ResetPlayerSight;

        /// <summary>
        /// Set only by SetEnables and may be null; both handlers check it first.
        /// </summary>
        private NetworkPlayer SelectedPlayer;

        public CM_Player()
        {
            Text = "Player Menu";
            Name = "PopupMenu";
            //---Edit Command
            AssociateCharactersCommand = new ToolStripMenuItem("Associate PC");
            AssociateCharactersCommand.Text = "Associate PC";
            AssociateCharactersCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            AssociateCharactersCommand.ToolTipText = "Associate Playing Character";
            AssociateCharactersCommand.Click += new EventHandler(AssociateCommand_Click);
            //---Reset Player Sight
            ResetPlayerSight = new ToolStripMenuItem("Reset Sight");
            ResetPlayerSight.Text = "Reset Sight";
            ResetPlayerSight.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            ResetPlayerSight.ToolTipText = "Reset Player Sight in current Map";
            ResetPlayerSight.Click += new EventHandler(ResetPlayerSight_Click);
            

            this.Items.Add(AssociateCharactersCommand);
            this.Items.Add(ResetPlayerSight);
            
        }

        /// <summary>
        /// Only the Associate item follows the null check. Reset Sight keeps its enabled state
        /// whatever player is stored.
        /// </summary>
        public void SetEnables(NetworkPlayer np)
        {
            SelectedPlayer = np;

            if (np == null)
            {
                AssociateCharactersCommand.Enabled = false;
                return;
            }

            AssociateCharactersCommand.Enabled = true;
        }

        private void AssociateCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null) return;
            if (SelectedPlayer == null) return;
            
            // The dialog is identified by the player's name and shown modally. Its
            // AssociationChanged flag is read after it closes.
            frmPlayerPCAssociation frm = new frmPlayerPCAssociation(SelectedPlayer.Name);
            frm.ShowDialog();

            // The characters are sent only when the association dialog reports a change, and
            // only when this instance is the server. A player learns what he owns from the
            // campaign's Character messages, which drop his copies of those tokens; the stage
            // list that follows puts them back.
            if (frm.AssociationChanged)
            { 
                //--- Send to player his own Characters',
                if (Program.IsServer)
                {
                    Program.FMP_Server.UpdateCurrentCampaignToPlayers();
                    Program.FMP_Server.SendStageCharactersList(SelectedPlayer.Name);
                }
            }
        }

        /// <summary>
        /// SelectedPlayer serves only as a guard here. The effect is a map redraw, and only when
        /// the current canvas is a CampaignMap.
        /// </summary>
        private void ResetPlayerSight_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null) return;
            if (SelectedPlayer == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas != null)
            {
                if (currentCanvas is CampaignMap)
                    Program.MF.RedrawMap();
            }
        }

    } //------- Class
}
