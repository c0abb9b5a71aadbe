/*
 * Provides the right-click menu for one campaign character: edit it, place it on the current map,
 * or delete it. SetEnables stores the character that the handlers act on, enabling all three items
 * for a non-null character and disabling them for null. Every handler needs a current campaign and
 * a stored character. Placing and deleting also need the current canvas to be a CampaignMap and do
 * nothing otherwise.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;

namespace FantasyMaps.ContextMenus
{
    class CM_MapCharacter : CM_Generic
    {
        private ToolStripMenuItem EditCommand;
        private ToolStripMenuItem ShowinCurrentMapCommand;
        private ToolStripMenuItem DeleteCommand;

        /// <summary>
        /// Set only by SetEnables and may be null; every handler checks it before use.
        /// </summary>
        private Character SelectedChar;

        public CM_MapCharacter()
        {
            Text = "Character Menu";
            Name = "PopupMenu";
            //---Edit Command
            EditCommand = new ToolStripMenuItem("Edit");
            EditCommand.Text = "Edit Character";
            EditCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            EditCommand.ToolTipText = "Edit Character";
            EditCommand.Click += new EventHandler(EditCommand_Click);
            //---ShowinCurrentMap Command
            ShowinCurrentMapCommand = new ToolStripMenuItem("Show in Current Map");
            ShowinCurrentMapCommand.Text = "Show in Current Map";
            ShowinCurrentMapCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            ShowinCurrentMapCommand.ToolTipText = "Show this Character in Current Map";
            ShowinCurrentMapCommand.Click += new EventHandler(ShowinCurrentMapCommand_Click);
            //---Delete Character Command
            DeleteCommand = new ToolStripMenuItem("Delete Character");
            DeleteCommand.Text = "Delete Character";
            DeleteCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            DeleteCommand.ToolTipText = "Delete Character in Campaign";
            DeleteCommand.Click += new EventHandler(DeleteCharCommand_Click);


            this.Items.Add(EditCommand);
            this.Items.Add(ShowinCurrentMapCommand);
            this.Items.Add(DeleteCommand);

        }

        /// <summary>
        /// A null character is still stored, so any handler reached afterwards returns at its
        /// SelectedChar check.
        /// </summary>
        public void SetEnables(Character c)
        {
            SelectedChar = c;

            if (c == null)
            {
                EditCommand.Enabled = false;
                ShowinCurrentMapCommand.Enabled = false;
                DeleteCommand.Enabled = false;
                return;
            }

            EditCommand.Enabled = true;
            ShowinCurrentMapCommand.Enabled = true;
            DeleteCommand.Enabled = true;
        }

        /// <summary>
        /// Opens the character dialog on SelectedChar itself, passing true. The tree and the map
        /// are redrawn only when the dialog returns OK.
        /// </summary>
        private void EditCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null) return;
            if (SelectedChar == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();

            frmCampaignCharacter frmCC = new frmCampaignCharacter(SelectedChar, true);
            if (frmCC.ShowDialog() == DialogResult.OK)
            {
                Program.MF.UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
            }
        }

        /// <summary>
        /// Wraps the character in a new CharacterInMap, resets its insertion and adds it as a
        /// temporary object to the campaign map. Each click creates a fresh wrapper, and no redraw
        /// is requested here.
        /// </summary>
        private void ShowinCurrentMapCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null) return;
            if (SelectedChar == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;
            if (!(currentCanvas is CampaignMap)) return;

            CampaignMap cMap = (CampaignMap)currentCanvas;

            //--- Aggiungo il personaggio sulla mappa
            CharacterInMap CIM = new CharacterInMap(SelectedChar,true);

            CIM.ResetInsertion();

            cMap.AddTempObject(CIM);
        }

        private void DeleteCharCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null) return;
            if (SelectedChar == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;
            if (!(currentCanvas is CampaignMap)) return;

            CampaignMap cMap = (CampaignMap)currentCanvas;

            // The character is deleted and the tree updated only on OK; Cancel leaves the map
            // unchanged.
            if (MessageBox.Show("Do you really want to delete this Character from the Map?", "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                cMap.DeleteChar(SelectedChar);
                Program.MF.UpdateTreeLayerPanel();
            }
        }
    }
}
