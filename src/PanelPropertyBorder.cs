/*
 * Builds a border editor panel that mirrors the border settings of the selected drawing object and
 * writes edits straight back to it. UpdateDataFromObject copies the object's colors, thickness,
 * line style, fade percentage and rounded-end flag into the controls while m_bLoading is set. Any
 * later edit reaches PropertieChanged, which pushes every field at once through
 * CompleteSetBorderData and then redraws the map. When the reference is not a D_Generic, nothing
 * is written back and most inputs are disabled. The size handler uses grpBorderTitle, which only
 * CreateControls creates.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.DrawingClasses;

namespace FantasyMaps {
    class PanelPropertyBorder : PanelPropertySet {
        private GroupBox grpBorderTitle;

        private Label lblBorderType;
        private Label lblBorderColor;
        private Label lblBorderSize;

        private ComboBox cmbBorderStyle;
        private PanelChooseColor pnlColorChoose;
        private NumericTextBox txtBorderSize;
        private NumericTextBox txtFadePercentage;
        private Label lblFadePercentage;
        private CheckBox btnRounderBorders;

        public PanelPropertyBorder() {
            m_iWidth = 200;

            PropertyPanelId = PropertyPanel_Id.BORDER;

            // Keeps the group box filling the whole panel whenever the panel is resized.
            SizeChanged += new EventHandler(PanelPropertyBorder_SizeChanged);
        }

        private void PanelPropertyBorder_SizeChanged(object sender, EventArgs e) {
            grpBorderTitle.Size = Size;
        }

        protected override void CreateControls() {
            grpBorderTitle = new GroupBox();
            grpBorderTitle.Text = "Border Configuration";
            grpBorderTitle.BackColor = Color.Transparent;

            lblBorderType = new Label();
            lblBorderType.Text = "Type : ";
            lblBorderType.BackColor = Color.Transparent;
            lblBorderType.Font = PropertyLabelFont;

            lblBorderColor = new Label();
            lblBorderColor.Text = "Color : ";
            lblBorderColor.BackColor = Color.Transparent;
            lblBorderColor.Font = PropertyLabelFont;

            lblBorderSize = new Label();
            lblBorderSize.Text = "Size : ";
            lblBorderSize.BackColor = Color.Transparent;
            lblBorderSize.Font = PropertyLabelFont;

            lblFadePercentage = new Label();
            lblFadePercentage.Text = "Fade (%) : ";
            lblFadePercentage.BackColor = Color.Transparent;
            lblFadePercentage.Font = PropertyLabelFont;

            // Item order is the numeric order of DrawingObject.LINE_STYLE. The selected index is
            // cast to the enum when saving, and the enum is cast back to an index when loading, so
            // inserting or reordering items shifts every style.
            cmbBorderStyle = new ComboBox();
            cmbBorderStyle.Items.Clear();
            cmbBorderStyle.Items.Add("None");
            cmbBorderStyle.Items.Add("Solid");
            cmbBorderStyle.Items.Add("Dashed");
            cmbBorderStyle.Items.Add("Dotted");
            cmbBorderStyle.Items.Add("Dahs-Dotted");

            // DropDownList forbids free text, so SelectedIndex is always one of the listed items
            // or -1.
            cmbBorderStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBorderStyle.SelectedIndexChanged += new EventHandler(PropertieChanged);

            // The color picker reports changes through a callback rather than an event, and
            // BorderColorChanged adapts that callback to the common handler.
            pnlColorChoose = new PanelChooseColor(BorderColorChanged);

            txtBorderSize = new NumericTextBox();
            txtBorderSize.TextChanged += new EventHandler(PropertieChanged);

            txtFadePercentage = new NumericTextBox();
            txtFadePercentage.TextChanged += new EventHandler(PropertieChanged);

            btnRounderBorders = new CheckBox();
            btnRounderBorders.Text = "Rounded Borders";
            btnRounderBorders.FlatStyle = FlatStyle.Flat;
            btnRounderBorders.CheckedChanged += new EventHandler(RoundedBorderChanged);
            // Right-to-left places the check mark after the text.
            btnRounderBorders.RightToLeft = RightToLeft.Yes;
            btnRounderBorders.TextAlign = ContentAlignment.MiddleLeft;

            grpBorderTitle.Controls.Add(lblBorderType);
            grpBorderTitle.Controls.Add(lblBorderColor);
            grpBorderTitle.Controls.Add(lblBorderSize);
            grpBorderTitle.Controls.Add(lblFadePercentage);

            grpBorderTitle.Controls.Add(cmbBorderStyle);
            grpBorderTitle.Controls.Add(pnlColorChoose);
            grpBorderTitle.Controls.Add(txtBorderSize);
            grpBorderTitle.Controls.Add(txtFadePercentage);

            grpBorderTitle.Controls.Add(btnRounderBorders);

            Controls.Add(grpBorderTitle);

            Positioning();
        }

        /// <summary>
        /// Both adapters pass a null sender and null args, which PropertieChanged does not read.
        /// </summary>
        void BorderColorChanged() {
            PropertieChanged(null, null);
        }

        void RoundedBorderChanged(object sender, EventArgs e) {
            PropertieChanged(null, null);
        }

        /// <summary>
        /// Fixed layout: labels sit in a column at x=10 and inputs at x=70, in rows 20 pixels apart
        /// starting at y=20, with the rounded-border check box on the fifth row.
        /// </summary>
        private void Positioning() {
            grpBorderTitle.Size = Size;

            lblBorderType.Location = new Point(10, 20);
            lblBorderType.Size = new Size(60, 20);

            lblBorderColor.Location = new Point(10, 40);
            lblBorderColor.Size = new Size(60, 20);

            lblBorderSize.Location = new Point(10, 60);
            lblBorderSize.Size = new Size(60, 20);

            lblFadePercentage.Location = new Point(10, 80);
            lblFadePercentage.Size = new Size(60, 20);

            cmbBorderStyle.Location = new Point(70, 20);
            cmbBorderStyle.Size = new Size(100, 20);

            pnlColorChoose.Location = new Point(70, 40);
            pnlColorChoose.Size = new Size(100, 20);

            txtBorderSize.Location = new Point(70, 60);
            txtBorderSize.Size = new Size(40, 20);

            txtFadePercentage.Location = new Point(70, 80);
            txtFadePercentage.Size = new Size(40, 20);

            btnRounderBorders.Location = new Point(10, 100);
            btnRounderBorders.Size = new Size(70, 20);
        }

        /// <summary>
        /// Shared handler for every input: it writes all fields back, then redraws. While
        /// m_bLoading is set the write is skipped but the redraw still happens.
        /// </summary>
        private void PropertieChanged(object sender, EventArgs e) {
            UpdateDataToObject();
            RedrawMap();
        }

        /// <summary>
        /// Returns the referenced object only when it is a D_Generic and null otherwise, so callers
        /// treat unsupported objects like an empty selection.
        /// </summary>
        private D_Generic GetObject() {
            if (m_pObjReference == null)
                return null;

            if (m_pObjReference is D_Generic)
                return (D_Generic)m_pObjReference;

            return null;
        }

        protected override void UpdateDataToObject() {
            D_Generic objRefer = GetObject();
            if (objRefer == null)
                return;

            // Set while UpdateDataFromObject fills the controls; without this check each
            // programmatic change would write half-loaded values back into the object.
            if (m_bLoading)
                return;

            base.UpdateDataToObject();

            // Everything goes in one call, so editing one control also resends the current values
            // of all the others, with the style index cast straight to LINE_STYLE.
            int fadePrc = txtFadePercentage.GetValue();
            objRefer.CompleteSetBorderData(pnlColorChoose.GetColorStart(), pnlColorChoose.GetColorEnd(), txtBorderSize.GetValue(), (DrawingObject.LINE_STYLE)cmbBorderStyle.SelectedIndex, fadePrc, btnRounderBorders.Checked); 
        }

        public override void UpdateDataFromObject() {
            D_Generic objRefer = GetObject();
            // Raised before any control is touched so that the change events fired below do not
            // write back.
            m_bLoading = true;

            // With nothing editable, color, size and style are reset and disabled; index 0 is the
            // None entry.
            if (objRefer == null) {
                pnlColorChoose.SetColor(Color.Black);
                pnlColorChoose.Enabled = false;
                txtBorderSize.Text = "";
                txtBorderSize.Enabled = false;
                cmbBorderStyle.SelectedIndex = 0;
                cmbBorderStyle.Enabled = false;

                m_bLoading = false;
                return;
            }

            // Exact type test: only D_Group itself, not a subclass, disables the group box and its
            // editors.
            bool isGroup = (objRefer.GetType() == typeof(D_Group));

            grpBorderTitle.Enabled = !isGroup;
            pnlColorChoose.Enabled = !isGroup;
            txtBorderSize.Enabled = !isGroup;
            cmbBorderStyle.Enabled = !isGroup;
            txtFadePercentage.Enabled = !isGroup;
            btnRounderBorders.Enabled = true;

            pnlColorChoose.SetColorStart(objRefer.GetBorderColorStart());
            pnlColorChoose.SetColorEnd(objRefer.GetBorderColorEnd());

            txtBorderSize.Text = "" + objRefer.BorderThickness;
            cmbBorderStyle.SelectedIndex = (int)objRefer.LineStyle;

            txtFadePercentage.Text = objRefer.BorderFadePercent.ToString();

            // Border colors always allow a fade, whatever the line style.
            pnlColorChoose.SetEnableFade(true);
            // Only the start-cap style is read; a Rounded start cap checks the box.
            btnRounderBorders.Checked = (objRefer.LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded);

            m_bLoading = false;
        }
    }
}
