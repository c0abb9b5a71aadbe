/*
 * Context menu for one campaign character, with commands to edit it, place a token of it on the
 * current map, delete it from the campaign, and choose the players who control it. SetEnables
 * records the character that every handler acts on. Each handler returns early when no campaign is
 * open or no character is set. Changes refresh the tree panel and the map through Program.MF.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps.ContextMenus
{
    class CM_CampaignCharacter : CM_Generic
    {
        private ToolStripMenuItem EditCommand;
        private ToolStripMenuItem ShowinCurrentMapCommand;
        private ToolStripMenuItem DeleteCommand;

        private ToolStripMenuItem AssociatedPlayers;

        /// <summary>
        /// Set only by SetEnables; it stays null until that call.
        /// </summary>
        private Character SelectedChar;

        public CM_CampaignCharacter()
        {
            // Basic Init
            this.Text = "Character Menu";
            this.Name = "PopupMenu";

            EditCommand = new ToolStripMenuItem("Edit");
            EditCommand.Text = "Edit Character";
            EditCommand.Font = new Font(EditCommand.Font, FontStyle.Bold);
            EditCommand.TextAlign = ContentAlignment.BottomRight;
            EditCommand.ToolTipText = "Edit Character";
            EditCommand.Click += new EventHandler(this.EditCommand_Click);

            ShowinCurrentMapCommand = new ToolStripMenuItem("Show in Current Map");
            ShowinCurrentMapCommand.Text = "Show in Current Map";
            ShowinCurrentMapCommand.TextAlign = ContentAlignment.BottomRight;
            ShowinCurrentMapCommand.ToolTipText = "Show this Character in Current Map";
            ShowinCurrentMapCommand.Click += new EventHandler(this.ShowinCurrentMapCommand_Click);

            DeleteCommand = new ToolStripMenuItem("Delete Character");
            DeleteCommand.Text = "Delete Character";
            DeleteCommand.TextAlign = ContentAlignment.BottomRight;
            DeleteCommand.ToolTipText = "Delete Character in Campaign";
            DeleteCommand.Click += new EventHandler(this.DeleteCharCommand_Click);

            AssociatedPlayers = new ToolStripMenuItem("Associated Players");
            AssociatedPlayers.Text = "Associated Players";
            AssociatedPlayers.TextAlign = ContentAlignment.BottomRight;
            AssociatedPlayers.ToolTipText = "Associate Controlling Players to this character";
            AssociatedPlayers.Click += new EventHandler(this.AssociatePlayerCommand_Click);

            Items.Add(EditCommand);
            Items.Add(ShowinCurrentMapCommand);
            Items.Add(DeleteCommand);
            Items.Add(AssociatedPlayers);

        }

        /// <summary>
        /// Enables edit, show and delete only when a character is given. AssociatedPlayers stays
        /// enabled in both cases, but its handler returns at once on a null character.
        /// </summary>
        public void SetEnables(Character c)
        {
            SelectedChar = c;

            if (c == null)
            {
                EditCommand.Enabled = false;
                ShowinCurrentMapCommand.Enabled = false;
                DeleteCommand.Enabled = false;
            }
            else
            {
                EditCommand.Enabled = true;
                ShowinCurrentMapCommand.Enabled = true;
                DeleteCommand.Enabled = true;
            }

        }

        public override void PerformStandardAction()
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;

            // This menu builds the form from the campaign character with the flag true, while
            // CM_CharacterInMap builds it from a placed token without the flag.
            frmCampaignCharacter frmCC = new frmCampaignCharacter(SelectedChar, true);

            // Only an OK result marks the campaign changed and refreshes the tree panel and the
            // map.
            if (frmCC.ShowDialog() == DialogResult.OK)
            {
                Program.MF.CurrentCampaign.Changed = true;
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }

        private void EditCommand_Click(object sender, EventArgs e)
        {
            PerformStandardAction();
        }

        private void ShowinCurrentMapCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;

            Canvas c = Program.MF.GetCurrentCanvas();
            if (c == null)
                return;

            // Only a CampaignMap can take a character token; any other canvas makes the command do
            // nothing.
            if (!(c is CampaignMap))
                return;

            CampaignMap M = (CampaignMap)c;

            // Each click builds a new token from the character, calls ResetInsertion on it, and
            // hands it to the map through AddTempObject.
            CharacterInMap CIM = new CharacterInMap(SelectedChar, false);
            CIM.ResetInsertion();

            M.AddTempObject(CIM);
        }

        private void DeleteCharCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;

            // Only OK in the confirmation box reaches DeleteChar; Cancel leaves the character in
            // place.
            if (MessageBox.Show("Do you really want to delete this Character in Campaign?", "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Program.MF.CurrentCampaign.DeleteChar(SelectedChar);
                Program.MF.RedrawMap();
                Program.MF.UpdateTreeLayerPanel();
            }

        }

        private void AssociatePlayerCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;
            if (SelectedChar == null)
                return;

            frmCharacterPlayersAssociation frmCPA = new frmCharacterPlayersAssociation(SelectedChar);
            frmCPA.ShowDialog();

            // The campaign is marked changed, and players are updated, only when the dialog
            // reports that the associations changed.
            if (frmCPA.AssociationChanged)
            {
                Program.MF.CurrentCampaign.Changed = true;

                // Players get the updated campaign only when this instance runs as server. Its
                // Character messages drop the players' copies of the tokens; the stage list that
                // follows puts them back.
                if (Program.IsServer)
                {
                    Program.FMP_Server.UpdateCurrentCampaignToPlayers();
                    Program.FMP_Server.SendStageCharactersList();
                }
            }


        }
    }
}
