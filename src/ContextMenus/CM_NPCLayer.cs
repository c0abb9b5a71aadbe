/*
 * Provides the right-click menu for the NPC layer. Add creates a blank character, lets the user
 * fill it in through a modal dialog and, on OK, passes it to the current campaign map as a
 * temporary object ready for insertion.
 */
using System;
using System.Windows.Forms;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;

namespace FantasyMaps.ContextMenus
{
    class CM_NPCLayer : CM_Generic
    {
        private ToolStripMenuItem AddCommand;
        private ToolStripMenuItem RemoveAllCommand;

        public CM_NPCLayer()
        {
            Text = "NPC Layer Menu";
            Name = "PopupMenu";
            //---PlaceNPC Command
            AddCommand = new ToolStripMenuItem("Add NPC");
            AddCommand.Text = "Add NP Character";
            AddCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            AddCommand.ToolTipText = "Add NP  Character";
            AddCommand.Click += new EventHandler(AddCommand_Click);
            //---RemoveAll Command
            RemoveAllCommand = new ToolStripMenuItem("Remove All NPC From Current Map");
            RemoveAllCommand.Text = "Remove All";
            RemoveAllCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            RemoveAllCommand.ToolTipText = "Remove All NPC From Current Map";
            RemoveAllCommand.Click += new EventHandler(RemoveAllFromCurrentMapCommand_Click);

            this.Items.Add(AddCommand);
            this.Items.Add(RemoveAllCommand);

        }

        /// <summary>
        /// Requires a current campaign and a current canvas that is a CampaignMap; otherwise
        /// nothing happens.
        /// </summary>
        private void AddCommand_Click(object sender, EventArgs e)
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;
            if (!(currentCanvas is CampaignMap)) return;

            CampaignMap cMap = (CampaignMap)currentCanvas;

            // The character exists only locally until the dialog returns OK; on Cancel it is
            // dropped.
            Character C = new Character();

            //---- Modale Form Character
            frmCampaignCharacter frmCC = new frmCampaignCharacter(C, true);

            if (frmCC.ShowDialog() == DialogResult.OK)
            {
                // Unlike creating a character from the characters menu, this does not call
                // AddCharacter. The character is only wrapped in a CharacterInMap and placed as a
                // temporary object.
                CharacterInMap CIM = new CharacterInMap(C,true);                 
                CIM.ResetInsertion();               

                cMap.AddTempObject(CIM);               
            }
        }

        private void RemoveAllFromCurrentMapCommand_Click(object sender, EventArgs e)
        {
        }

    }
}
