/*
 * Shows how characters may currently move on the campaign map, for the selected object. The label
 * is filled only when the selected object is a CharacterInMap and the main form's current canvas
 * is a CampaignMap. Otherwise the group and label are disabled and the text is cleared. The
 * label's text and colour follow the map's MovementType.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
//
using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    class PanelPropertyCharMovement: PanelPropertySet
    {
        #region controls
        GroupBox grpMovementTypeTitleCLient;
        Label lblCurrentMovementType;
        #endregion

        /// <summary>
        /// CreateControls has already run from the base constructor before this body. The width set
        /// here takes effect later, in the base InitLayout.
        /// </summary>
        public PanelPropertyCharMovement()
            : base()
        {
            this.m_iWidth = 200;
            this.PropertyPanelId = PropertyPanel_Id.CHAR_MOVEMENT;

            this.SizeChanged += new EventHandler(PanelPropertyCharMovement_SizeChanged);
        }

        /// <summary>
        /// Keeps the group box filling the whole panel whenever the panel is resized, since
        /// Positioning sized it only once.
        /// </summary>
        void PanelPropertyCharMovement_SizeChanged(object sender, EventArgs e)
        {
            this.grpMovementTypeTitleCLient.Size = this.Size;
        }


        #region controls
        protected override void CreateControls() {
            // 
            // grpLabelTitle
            // 
            grpMovementTypeTitleCLient = new GroupBox();
            this.grpMovementTypeTitleCLient.Text = "Map Movement";
            this.grpMovementTypeTitleCLient.BackColor = System.Drawing.Color.Transparent;

            // 
            // lblCurrentMovementType
            // 
            this.lblCurrentMovementType = new System.Windows.Forms.Label();
            this.lblCurrentMovementType.Text = "--";
            this.lblCurrentMovementType.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentMovementType.Font = PropertyLabelFont;
            grpMovementTypeTitleCLient.Controls.Add(lblCurrentMovementType);

            this.Controls.Add(grpMovementTypeTitleCLient);

            this.Positioning();
        }

        /// <summary>
        /// Called while the base constructor is still running, so this.Size is the panel's default
        /// size at that point; the SizeChanged handler corrects it later.
        /// </summary>
        private void Positioning() {
            this.grpMovementTypeTitleCLient.Size = this.Size;
            // 
            // lblCurrentMovementType
            // 
            this.lblCurrentMovementType.Location = new System.Drawing.Point(10, 20);
            // The label is 200 wide, the same as the width this panel requests in its constructor.
            this.lblCurrentMovementType.Size = new System.Drawing.Size(200, 20);
        }
        #endregion


        #region update data    
        private CharacterInMap GetCharcterInMap() {
            if (this.m_pObjReference == null) {
                return null;
            }
            if (this.m_pObjReference is CharacterInMap) {
                return (CharacterInMap)this.m_pObjReference;
            }
            return null;
        }
        private CampaignMap GetCampaignMap()
        {            
            Canvas c = this.GetCanvasReference();
            if (c == null) {
                return null;
            }
            if (c is CampaignMap) {
                return (CampaignMap)c;
            }
            return null;
        }

        /// <summary>
        /// The flag is held true while controls are written from the object, so change handlers
        /// that read it can tell programmatic updates from user edits. It is cleared on both exit
        /// paths.
        /// </summary>
        public override void UpdateDataFromObject() {
            CharacterInMap o = this.GetCharcterInMap();
            CampaignMap m = this.GetCampaignMap();

            m_bLoading = true;

            if (o == null || m == null) {
                this.grpMovementTypeTitleCLient.Enabled = false;
                this.lblCurrentMovementType.Text = "";
                this.lblCurrentMovementType.Enabled = false;
                m_bLoading = false;
                return;
            }

            this.grpMovementTypeTitleCLient.Enabled = true;
            this.lblCurrentMovementType.Enabled = true;

            // The three checks are independent. A movement type matching none of them leaves the
            // label's previous text and colour unchanged.
            if (m.MovementType == FantasyMaps.GameSession.CampaignMap.MOVEMENT_TYPE.BLOCKED) {
                this.lblCurrentMovementType.Text = "Movement is Blocked";
                this.lblCurrentMovementType.ForeColor = Color.Red;
            }

            if (m.MovementType == FantasyMaps.GameSession.CampaignMap.MOVEMENT_TYPE.FREE) {
                this.lblCurrentMovementType.Text = "Free Movement";
                this.lblCurrentMovementType.ForeColor = Color.Green;
            }

            if (m.MovementType == FantasyMaps.GameSession.CampaignMap.MOVEMENT_TYPE.TURN) {
                this.lblCurrentMovementType.Text = "Turn-Based Movement";
                this.lblCurrentMovementType.ForeColor = Color.Orange;
            }

            m_bLoading = false;
        }
        #endregion

    }
}
