/*
 * Dialog that edits a game character, either a campaign Character or a non-unique CharacterInMap
 * instance. The constructors decide which of the two objects the form is bound to. On Load,
 * CreateComponents builds the numeric boxes and pickers beside the designer labels, and
 * FromDataToGui fills them from the bound object. The Save button calls FromGuiToData to write the
 * values back. InitializeComponent must run before Load, because every created control is placed
 * from the position and width of a designer label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    public class frmCampaignCharacter : Form
    {
        /// <summary>
        /// At most one of these two is non-null. The Character constructor sets only this one, and
        /// the CharacterInMap constructor sets exactly one of the two.
        /// </summary>
        private GameSession.Character m_pChar = null;
        private GameSession.CharacterInMap m_pCharInMap = null;
        private NumericTextBox txtValue1;
        private NumericTextBox txtValue1Max;
        private NumericTextBox txtValue2;
        private NumericTextBox txtValue2Max;
        private NumericTextBox txtAureaValue;
        private PanelChooseColor colorpickerAuraColor;
        private PanelChooseBitmap imagepickerIcon;
        private NumericTextBox txtSightValue;
        private NumericTextBox txtMovementValue;
        private LabelUM lblUM1;
        private LabelUM lblUM2;
        private IContainer components;
        private Label lblName;
        private TextBox txtName;
        private Label lblStatus1Value;
        private Label lblMax1;
        private Button btnOK;
        private Label lblMax2;
        private Label lblStatus2Value;
        private Label lblAuraSize;
        private GroupBox grpCampaignData;
        private Label lblMovementDistance;
        private Label lblSightDistance;

        /// <summary>
        /// Edits are always written to the given Character. PC only changes the title and whether
        /// the sight/movement group is shown.
        /// </summary>
        public frmCampaignCharacter(GameSession.Character chr, bool PC = true)
        {
            m_bPlayerChar = PC;
            InitializeComponent();
            m_pChar = chr;
            if (m_bPlayerChar)
                Text = "Campaign Character";
            else
                Text = "Map Character";
        }

        /// <summary>
        /// A unique map character is edited through its base Character, so changes reach the shared
        /// campaign record. Any other map character is edited directly as this instance, which
        /// carries no sight or movement values.
        /// </summary>
        public frmCampaignCharacter(GameSession.CharacterInMap chr)
        {
            m_bPlayerChar = chr.IsUnique;
            InitializeComponent();
            if (m_bPlayerChar)
            {
                m_pCharInMap = null;
                m_pChar = chr.GetBaseCharacter();
                Text = "Campaign Character";
            }
            else
            {
                m_pCharInMap = chr;
                m_pChar = null;
                Text = "Map Character";
            }
        }

        // EVENTS
        private bool m_bPlayerChar = true; // the caracter is a player character or an antagonist
        /// <summary>
        /// Controls are built and filled here rather than in the constructor. For a player
        /// character the Save button sits at y=240 and the form is 338 high. Otherwise the button
        /// moves up to y=121 and the form shrinks to 212, cutting off the hidden group that starts
        /// at y=160.
        /// </summary>
        private void frmCampaignCharacter_Load(object sender, EventArgs e)
        {
            CreateComponents();
            FromDataToGui();
            grpCampaignData.Visible = m_bPlayerChar;
            btnOK.Location = new Point(btnOK.Location.X, (m_bPlayerChar ? 240 : 121));
            this.Height = (m_bPlayerChar ? 338 : 212);
        }

        private void CreateComponents()
        {
            // Each box goes 10 px right of its label and 3 px up, so a 20 px box lines up with a
            // 13 px label. Example: lblStatus1Value at (45,74) with width 79 puts txtValue1 at
            // (134,71).
            Size SizeHMargin = new Size(10, -3);
            Size textBoxSize = new Size(40, 20);

            txtValue1 = new NumericTextBox();
            txtValue1.TabIndex = 2;
            txtValue1.Location = lblStatus1Value.Location + new Size(lblStatus1Value.Width, 0) + SizeHMargin;
            txtValue1.Size = textBoxSize;
            txtValue1Max = new NumericTextBox();
            txtValue1Max.TabIndex = 3;
            txtValue1Max.Location = lblMax1.Location + new Size(lblMax1.Width, 0) + SizeHMargin;
            txtValue1Max.Size = textBoxSize;
            txtValue2 = new NumericTextBox();
            txtValue2.Location = lblStatus2Value.Location + new Size(lblStatus2Value.Width, 0) + SizeHMargin;
            txtValue2.Size = textBoxSize;
            txtValue2Max = new NumericTextBox();
            txtValue2Max.Location = lblMax2.Location + new Size(lblMax2.Width, 0) + SizeHMargin;
            txtValue2Max.Size = textBoxSize;

            // These boxes belong to the form itself, so they stay visible when the campaign group
            // is hidden.
            Controls.Add(txtValue1);
            Controls.Add(txtValue1Max);
            Controls.Add(txtValue2);
            Controls.Add(txtValue2Max);

            txtAureaValue = new NumericTextBox();
            txtAureaValue.Location = lblAuraSize.Location + new Size(lblAuraSize.Width, 0) + SizeHMargin;
            txtAureaValue.Size = textBoxSize;
            colorpickerAuraColor = new PanelChooseColor();
            colorpickerAuraColor.Size = new Size(40, 20);
            // The +3 cancels the margin's −3, so the picker keeps the label's row. txtAureaValue
            // lands at (134,134) and the picker at (184,134).
            colorpickerAuraColor.Location = (txtAureaValue.Location + new Size(txtAureaValue.Width, 3)) + SizeHMargin;
            colorpickerAuraColor.SetEnableBiColor(false);
            colorpickerAuraColor.SetEnableFade(false);

            Controls.Add(txtAureaValue);
            Controls.Add(colorpickerAuraColor);

            // Placed 30 px right of the first MAX box. That box is at (259,71), so the 80×80 icon
            // starts at (329,71) and covers both status rows.
            imagepickerIcon = new PanelChooseBitmap(null);
            imagepickerIcon.Location = txtValue1Max.Location + new Size(txtValue1Max.Width + 30, 0);
            imagepickerIcon.Size = new Size(80, 80);
            Controls.Add(imagepickerIcon);

            txtSightValue = new NumericTextBox();
            txtSightValue.Location = lblSightDistance.Location + new Size(lblSightDistance.Width, 0) + SizeHMargin;
            txtSightValue.Size = textBoxSize;

            txtMovementValue = new NumericTextBox();
            txtMovementValue.Location = lblMovementDistance.Location + new Size(lblMovementDistance.Width, 0) + SizeHMargin;
            txtMovementValue.Size = textBoxSize;

            lblUM1 = new LabelUM();
            lblUM2 = new LabelUM();
            lblUM1.Location = txtSightValue.Location + new Size(txtSightValue.Width + 10, 3);
            lblUM2.Location = txtMovementValue.Location + new Size(txtMovementValue.Width + 10, 3);

            // These go into the group, so their locations are relative to it and they disappear
            // along with grpCampaignData.
            grpCampaignData.Controls.Add(txtSightValue);
            grpCampaignData.Controls.Add(txtMovementValue);
            grpCampaignData.Controls.Add(lblUM1);
            grpCampaignData.Controls.Add(lblUM2);
        }

        /// <summary>
        /// m_pChar is checked first. Sight and movement are filled only from a Character, because
        /// the map-instance branch has no such fields. With neither object bound, only the name and
        /// numeric boxes get defaults; the pickers and the sight/movement boxes keep their initial
        /// state.
        /// </summary>
        private void FromDataToGui()
        {
            if (m_pChar != null)
            {
                txtName.Text = m_pChar.Name;
                txtValue1.Text = m_pChar.Status1Value.ToString();
                txtValue1Max.Text = m_pChar.Status1Max.ToString();
                txtValue2.Text = m_pChar.Status2Value.ToString();
                txtValue2Max.Text = m_pChar.Status2Max.ToString();
                txtAureaValue.Text = m_pChar.AuraRadius.ToString();
                colorpickerAuraColor.SetColor(m_pChar.AuraColor);
                // Load Icon
                imagepickerIcon.SetBitmap(m_pChar.GetIcon());
                txtSightValue.Text = m_pChar.SightRadius.ToString();
                txtMovementValue.Text = m_pChar.MovementRate.ToString();
            }
            else if (m_pCharInMap != null)
            {
                txtName.Text = m_pCharInMap.GetName();
                txtValue1.Text = m_pCharInMap.Status1.ToString();
                txtValue1Max.Text = m_pCharInMap.Status1Max.ToString();
                txtValue2.Text = m_pCharInMap.Status2.ToString();
                txtValue2Max.Text = m_pCharInMap.Status2Max.ToString();
                txtAureaValue.Text = m_pCharInMap.AuraRadius.ToString();
                colorpickerAuraColor.SetColor(m_pCharInMap.AuraColor);
                // Load Icon
                imagepickerIcon.SetBitmap(m_pCharInMap.GetIcon());
            }
            else
            {
                txtName.Text = "";
                txtValue1.Text = "0";
                txtValue1Max.Text = "0";
                txtValue2.Text = "0";
                txtValue2Max.Text = "0";
                txtAureaValue.Text = "0";
            }
        }

        /// <summary>
        /// Checks the map instance first, the reverse of FromDataToGui. The result is the same
        /// because the constructors never set both fields. Every box is read through GetValue, and
        /// the name is taken as typed.
        /// </summary>
        private void FromGuiToData()
        {
            if (m_pCharInMap != null)
            {
                m_pCharInMap.SetName(txtName.Text);
                m_pCharInMap.Status1 = txtValue1.GetValue();
                m_pCharInMap.Status1Max = txtValue1Max.GetValue();
                m_pCharInMap.Status2 = txtValue2.GetValue();
                m_pCharInMap.Status2Max = txtValue2Max.GetValue();
                m_pCharInMap.AuraRadius = txtAureaValue.GetValue();
                m_pCharInMap.AuraColor = colorpickerAuraColor.GetColor();
                // Save Icon
                m_pCharInMap.SetIcon(imagepickerIcon.GetBitmap());
            }
            else if (m_pChar != null)
            {
                m_pChar.Name = txtName.Text;
                m_pChar.Status1Value = txtValue1.GetValue();
                m_pChar.Status1Max = txtValue1Max.GetValue();
                m_pChar.Status2Value = txtValue2.GetValue();
                m_pChar.Status2Max = txtValue2Max.GetValue();
                m_pChar.AuraRadius = txtAureaValue.GetValue();
                m_pChar.AuraColor = colorpickerAuraColor.GetColor();
                // Save Icon
                m_pChar.SetIcon(imagepickerIcon.GetBitmap());
                m_pChar.SightRadius = txtSightValue.GetValue();
                m_pChar.MovementRate = txtMovementValue.GetValue();
            }
        }

        /// <summary>
        /// btnOK's DialogResult is OK, so the dialog closes with OK after this handler has written
        /// the values. Closing it any other way leaves the character unchanged.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            FromGuiToData();
        }

        // DISPOSE
        protected override void Dispose(bool disposing)
        {
            // The created controls are children of the form or the group, so base.Dispose releases
            // them along with the designer ones.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The label positions and widths set here are the anchors
        /// CreateComponents uses, so moving a label also moves its box.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblStatus1Value = new System.Windows.Forms.Label();
            this.lblMax1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblMax2 = new System.Windows.Forms.Label();
            this.lblStatus2Value = new System.Windows.Forms.Label();
            this.lblAuraSize = new System.Windows.Forms.Label();
            this.grpCampaignData = new System.Windows.Forms.GroupBox();
            this.lblSightDistance = new System.Windows.Forms.Label();
            this.lblMovementDistance = new System.Windows.Forms.Label();
            this.grpCampaignData.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(45, 27);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(94, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Character\'s Name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(156, 23);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(442, 20);
            this.txtName.TabIndex = 1;
            // 
            // lblStatus1Value
            // 
            this.lblStatus1Value.AutoSize = true;
            this.lblStatus1Value.Location = new System.Drawing.Point(45, 74);
            this.lblStatus1Value.Name = "lblStatus1Value";
            this.lblStatus1Value.Size = new System.Drawing.Size(79, 13);
            this.lblStatus1Value.TabIndex = 2;
            this.lblStatus1Value.Text = "Status 1 Value:";
            // 
            // lblMax1
            // 
            this.lblMax1.AutoSize = true;
            this.lblMax1.Location = new System.Drawing.Point(213, 74);
            this.lblMax1.Name = "lblMax1";
            this.lblMax1.Size = new System.Drawing.Size(36, 13);
            this.lblMax1.TabIndex = 4;
            this.lblMax1.Text = "MAX :";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(486, 240);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(112, 44);
            this.btnOK.TabIndex = 100;
            this.btnOK.Text = "Save";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblMax2
            // 
            this.lblMax2.AutoSize = true;
            this.lblMax2.Location = new System.Drawing.Point(213, 105);
            this.lblMax2.Name = "lblMax2";
            this.lblMax2.Size = new System.Drawing.Size(36, 13);
            this.lblMax2.TabIndex = 8;
            this.lblMax2.Text = "MAX :";
            // 
            // lblStatus2Value
            // 
            this.lblStatus2Value.AutoSize = true;
            this.lblStatus2Value.Location = new System.Drawing.Point(45, 105);
            this.lblStatus2Value.Name = "lblStatus2Value";
            this.lblStatus2Value.Size = new System.Drawing.Size(79, 13);
            this.lblStatus2Value.TabIndex = 6;
            this.lblStatus2Value.Text = "Status 2 Value:";
            // 
            // lblAuraSize
            // 
            this.lblAuraSize.AutoSize = true;
            this.lblAuraSize.Location = new System.Drawing.Point(66, 137);
            this.lblAuraSize.Name = "lblAuraSize";
            this.lblAuraSize.Size = new System.Drawing.Size(58, 13);
            this.lblAuraSize.TabIndex = 9;
            this.lblAuraSize.Text = "Aura Size: ";
            // 
            // grpCampaignData
            // 
            this.grpCampaignData.Controls.Add(this.lblMovementDistance);
            this.grpCampaignData.Controls.Add(this.lblSightDistance);
            this.grpCampaignData.Location = new System.Drawing.Point(17, 160);
            this.grpCampaignData.Name = "grpCampaignData";
            this.grpCampaignData.Size = new System.Drawing.Size(425, 124);
            this.grpCampaignData.TabIndex = 101;
            this.grpCampaignData.TabStop = false;
            this.grpCampaignData.Text = "Campaign Character Data";
            // 
            // lblSightDistance
            // 
            this.lblSightDistance.AutoSize = true;
            this.lblSightDistance.Location = new System.Drawing.Point(48, 27);
            this.lblSightDistance.Name = "lblSightDistance";
            this.lblSightDistance.Size = new System.Drawing.Size(85, 13);
            this.lblSightDistance.TabIndex = 0;
            this.lblSightDistance.Text = "Sight Distance : ";
            // 
            // lblMovementDistance
            // 
            this.lblMovementDistance.AutoSize = true;
            this.lblMovementDistance.Location = new System.Drawing.Point(22, 53);
            this.lblMovementDistance.Name = "lblMovementDistance";
            this.lblMovementDistance.Size = new System.Drawing.Size(111, 13);
            this.lblMovementDistance.TabIndex = 1;
            this.lblMovementDistance.Text = "Movement Distance : ";
            // 
            // frmCampaignCharacter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(631, 299);
            this.Controls.Add(this.grpCampaignData);
            this.Controls.Add(this.lblAuraSize);
            this.Controls.Add(this.lblMax2);
            this.Controls.Add(this.lblStatus2Value);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMax1);
            this.Controls.Add(this.lblStatus1Value);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCampaignCharacter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Campaign Character";
            this.Load += new System.EventHandler(this.frmCampaignCharacter_Load);
            this.grpCampaignData.ResumeLayout(false);
            this.grpCampaignData.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
