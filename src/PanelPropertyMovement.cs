/*
 * Lets the user choose how movement works on the current campaign map. Three radio buttons set the
 * map's MovementType and redraw, and a button calls the map's EnableSingleMovement.
 * ReadMovementType reloads the radio buttons from the map whenever the panel is updated or the
 * canvas changes, and bReading tells the click handler to ignore changes made while loading. When
 * the current canvas is not a campaign map, the handlers do nothing and the radio buttons are
 * disabled.
 */
using FantasyMaps.GameSession;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    internal class PanelPropertyMovement : GUIPanel
    {
        private GroupBox grpMovementTypeTitle;
        private RadioButton rdbMovementBlocked;
        private RadioButton rdbMovementTurn;
        private RadioButton rdbMovementFree;
        private Button btnSMtoAll;

        /// <summary>
        /// True only while ReadMovementType sets the radio buttons, so OnChangeMovementType does
        /// not write those changes back to the map.
        /// </summary>
        private bool bReading = false;

        public PanelPropertyMovement()
        {
            ///Movement Configuration Panel
            grpMovementTypeTitle = new GroupBox();
            grpMovementTypeTitle.Text = "Movement Type";
            grpMovementTypeTitle.BackColor = Color.Transparent;

            rdbMovementBlocked = new RadioButton();
            rdbMovementBlocked.Text = "Blocked";
            rdbMovementBlocked.FlatStyle = FlatStyle.Flat;
            rdbMovementBlocked.Click += OnChangeMovementType;

            rdbMovementTurn = new RadioButton();
            rdbMovementTurn.Text = "Turn Based";
            rdbMovementTurn.FlatStyle = FlatStyle.Flat;
            rdbMovementTurn.Click += OnChangeMovementType;

            rdbMovementFree = new RadioButton();
            rdbMovementFree.Text = "Free";
            rdbMovementFree.FlatStyle = FlatStyle.Flat;
            rdbMovementFree.Click += OnChangeMovementType;

            btnSMtoAll = new Button();
            btnSMtoAll.Text = "Enable 1 Mov.\nto All";
            btnSMtoAll.FlatStyle = FlatStyle.Standard;
            btnSMtoAll.Click += btnSMtoAll_Click;

            // Because they are children of the same group box, the three radio buttons are
            // mutually exclusive.
            grpMovementTypeTitle.Controls.Add(rdbMovementBlocked);
            grpMovementTypeTitle.Controls.Add(rdbMovementTurn);
            grpMovementTypeTitle.Controls.Add(rdbMovementFree);
            grpMovementTypeTitle.Controls.Add(btnSMtoAll);

            Controls.Add(grpMovementTypeTitle);

            ///EVENTS
            Paint += OnPaintPanelMovement;
                        
            Resize += PanelPropertyMovement_Resize;
        }

        /// <summary>
        /// Places the group box below the 15 px title tab drawn in OnPaintPanelMovement. Blocked,
        /// Free and Turn Based are then stacked 20 px apart at y 15, 35 and 55, and the button sits
        /// two steps below the last one, at y 95.
        /// </summary>
        private void PanelPropertyMovement_Resize(object sender,EventArgs e)
        {

            grpMovementTypeTitle.Location = new Point(5, 20);
            grpMovementTypeTitle.Size = new Size(Width - 10, Height - 10);

            int x0 = 10;
            int y0 = 15;
            int deltaX = 20;

            rdbMovementBlocked.Location = new Point(x0, y0);
            y0 += deltaX;
            rdbMovementFree.Location = new Point(x0, y0);
            y0 += deltaX;
            rdbMovementTurn.Location =  new Point(x0, y0);
            y0 += (2*deltaX);
            btnSMtoAll.Location = new Point(x0, y0);
            btnSMtoAll.Size = new Size(80,30);
        }

        private void btnSMtoAll_Click(object sender, EventArgs e)
        {
            CampaignMap pMap = GetCampaignMap();
            if (pMap == null)
                return;
            // Passes null to EnableSingleMovement; what that selects is left to CampaignMap.
            pMap.EnableSingleMovement(null);
        }

        void OnChangeMovementType(object sender, EventArgs e)
        {
            CampaignMap pMap = GetCampaignMap();
            if (pMap == null)
                return;

            // Each button is checked separately, but since only one can be checked, at most one
            // MovementType assignment happens.
            if (bReading == false)
            {
                if (rdbMovementBlocked.Checked)
                    pMap.MovementType = CampaignMap.MOVEMENT_TYPE.BLOCKED;
                if (rdbMovementFree.Checked)
                    pMap.MovementType = CampaignMap.MOVEMENT_TYPE.FREE;
                if (rdbMovementTurn.Checked)
                    pMap.MovementType = CampaignMap.MOVEMENT_TYPE.TURN;

                this.RedrawMap();
            }

        }

        void ReadMovementType()
        {
            CampaignMap pMap = GetCampaignMap();
            // Without a campaign map the buttons are only disabled; their checked state is left as
            // it was.
            if (pMap == null)
            {
                rdbMovementBlocked.Enabled = false;
                rdbMovementFree.Enabled = false;
                rdbMovementTurn.Enabled = false;
                return;
            }

            bReading = true;
            rdbMovementBlocked.Enabled = true;
            rdbMovementFree.Enabled = true;
            rdbMovementTurn.Enabled = true;
            // Only the button matching the map's value is set; checking it clears the others in
            // the same group box.
            if (pMap.MovementType == CampaignMap.MOVEMENT_TYPE.BLOCKED)
                rdbMovementBlocked.Checked = true;
            if (pMap.MovementType == CampaignMap.MOVEMENT_TYPE.FREE)
                rdbMovementFree.Checked = true;
            if (pMap.MovementType == CampaignMap.MOVEMENT_TYPE.TURN)
                rdbMovementTurn.Checked = true;
            bReading = false;
        }

        protected override void OnUpdatePanel()
        {
            ReadMovementType();
        }

        protected override void OnChangeCanvas()
        {
            ReadMovementType();
        }

        protected void OnPaintPanelMovement(object sender, PaintEventArgs e)
        {
            // Skips drawing while the panel is collapsed to zero width.
            if (Width == 0)
                return;
            // Draws the "Map Movement" tab at the top, then a border from y 15 down around the
            // content.
            MainForm.PaintTabBox(e.Graphics, 0, 0, -1, "Map Movement", true, false);
            e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 15, Width, Height - 15);
        }

    }
}
