/*
 * Provides the name, position, size and rotation editor for the selected drawing object, plus a
 * light-immunity switch for D_Generic objects. UpdateDataFromObject enables the fields and fills
 * them while m_bLoading is set. Each edit calls UpdateDataToObject, which writes the name and
 * coordinates back, redraws the map and refreshes the layer tree. The flip button rotates the
 * canvas selection directly and then reloads the fields from the object. Unlike the border and
 * fill panels, this one accepts any DrawingObject returned by GetDrawingObject.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps {
    class PanelPropertyCoords : PanelPropertySet {
        private Label lblNome;
        private TextBox txtNome;

        private Label lblX;
        private NumericTextBox txtX;

        private Label lblY;
        private NumericTextBox txtY;

        private Label lblWidth;
        private NumericTextBox txtWidth;

        private Label lblHeight;
        private NumericTextBox txtHeight;

        private Label lblRot;
        private NumericTextBox txtRot;

        private CheckBox chkLightImmune;

        Button btnRotate = null;

        public PanelPropertyCoords() {
            m_iWidth = 190;

            PropertyPanelId = PropertyPanel_Id.COORDS;

            SizeChanged += new EventHandler(PanelPropertyCoords_SizeChanged);
        }

        private void PanelPropertyCoords_SizeChanged(object sender, EventArgs e) {

        }

        protected override void CreateControls() {
            txtNome = new TextBox();
            txtNome.Size = new Size(100, 15);
            // Each keystroke in the name box writes the name back and refreshes the layer tree.
            txtNome.TextChanged += new EventHandler(PropertyChanged);

            lblNome = new Label();
            lblNome.Text = "Object Name : ";
            lblNome.BackColor = Color.Transparent;

            lblX = new Label();
            lblX.Text = "X : ";
            lblX.BackColor = Color.Transparent;

            lblY = new Label();
            lblY.Text = "Y : ";
            lblY.BackColor = Color.Transparent;

            lblWidth = new Label();
            lblWidth.Text = "W : ";
            lblWidth.BackColor = Color.Transparent;

            lblHeight = new Label();
            lblHeight.Text = "H : ";
            lblHeight.BackColor = Color.Transparent;

            lblRot = new Label();
            lblRot.Text = "R : ";
            lblRot.BackColor = Color.Transparent;

            txtX = new NumericTextBox();
            // X is written back only when its box loses focus, whereas the other numeric boxes
            // write back on every text change.
            txtX.LostFocus += new EventHandler(PropertyChanged);

            txtY = new NumericTextBox();
            txtY.TextChanged += new EventHandler(PropertyChanged);

            txtWidth = new NumericTextBox();
            txtWidth.TextChanged += new EventHandler(PropertyChanged);

            txtHeight = new NumericTextBox();
            txtHeight.TextChanged += new EventHandler(PropertyChanged);

            txtRot = new NumericTextBox();
            txtRot.TextChanged += new EventHandler(PropertyChanged);

            btnRotate = new Button();
            btnRotate.Text = "Noise";
            btnRotate.FlatStyle = FlatStyle.Standard;
            // Scales the flip icon to the button's 20x20 size.
            btnRotate.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_FLIP), new Size(20, 20));
            // Uses MouseDown rather than Click so the handler can tell the left button from the
            // others.
            btnRotate.MouseDown += new MouseEventHandler(btnRotate_MouseDown);

            chkLightImmune = new CheckBox();
            chkLightImmune.Text = "Light Immune";
            chkLightImmune.RightToLeft = RightToLeft.No;
            chkLightImmune.CheckedChanged += new EventHandler(PropertyChanged);

            Controls.Add(lblNome);
            Controls.Add(lblX);
            Controls.Add(lblY);
            Controls.Add(lblWidth);
            Controls.Add(lblHeight);
            Controls.Add(lblRot);

            Controls.Add(txtNome);
            Controls.Add(txtX);
            Controls.Add(txtY);
            Controls.Add(txtWidth);
            Controls.Add(txtHeight);
            Controls.Add(txtRot);

            Controls.Add(chkLightImmune);

            Controls.Add(btnRotate);

            Positioning();
        }

        /// <summary>
        /// Two-column grid: labels at x=10 and x=90, each input 20 pixels right of its label, and
        /// rows at y=35, 65 and 95 below the name row. The text boxes sit two or three pixels
        /// higher than their labels.
        /// </summary>
        private void Positioning() {
            lblNome.Location = new Point(10, 10);
            lblNome.Size = new Size(70, 20);

            txtNome.Location = new Point(85, 8);

            int col1X = 10;
            int col2X = 90;

            lblX.Location = new Point(col1X, 35);
            lblX.Size = new Size(20, 20);
            txtX.Location = new Point(col1X + 20, 32);
            txtX.Size = new Size(50, 20);

            lblY.Location = new Point(col2X, 35);
            lblY.Size = new Size(20, 20);
            txtY.Location = new Point(col2X + 20, 32);
            txtY.Size = new Size(50, 20);

            lblWidth.Location = new Point(col1X, 65);
            lblWidth.Size = new Size(20, 20);
            txtWidth.Location = new Point(col1X + 20, 63);
            txtWidth.Size = new Size(50, 20);

            lblHeight.Location = new Point(col2X, 65);
            lblHeight.Size = new Size(20, 20);
            txtHeight.Location = new Point(col2X + 20, 63);
            txtHeight.Size = new Size(50, 20);

            // The flip button sits right of the height field at x=170.
            btnRotate.Location = new Point(col2X + 80, 65);
            btnRotate.Size = new Size(20, 20);

            lblRot.Location = new Point(col1X, 95);
            lblRot.Size = new Size(20, 20);
            txtRot.Location = new Point(col1X + 20, 93);
            txtRot.Size = new Size(50, 20);

            chkLightImmune.Location = new Point(col2X, 95);
        }

        /// <summary>
        /// Does not redraw itself, since UpdateDataToObject redraws after a successful write.
        /// </summary>
        private void PropertyChanged(object sender, EventArgs e) {
            UpdateDataToObject();
        }

        void btnRotate_MouseDown(object sender, MouseEventArgs e) {
            // A left click makes bClockWise true, so the negation passes false to
            // RotateSelectedObjects; any other button passes true.
            bool bClockWise = (e.Button == MouseButtons.Left);

            MapClasses.Canvas cnv = GetCanvasReference();
            cnv.RotateSelectedObjects(!bClockWise);

            // Reloads the fields so they show the rotated geometry; UpdateDataFromObject sets
            // m_bLoading, which stops that reload from writing back.
            UpdateDataFromObject();

            RedrawMap();
        }

        protected override void UpdateDataToObject() {
            DrawingObject objReference = GetDrawingObject();
            if (objReference == null)
                return;

            if (m_bLoading)
                return;

            base.UpdateDataToObject();

            objReference.SetName(txtNome.Text);
            // All five numbers go in one call, so editing one field resends the others exactly as
            // they currently read.
            objReference.CompleteSetCoords(txtX.GetValue(), txtY.GetValue(), txtWidth.GetValue(), txtHeight.GetValue(), txtRot.GetValue());

            // Light immunity exists only on D_Generic; other objects are left untouched, and the
            // check box is hidden for them.
            if (objReference is D_Generic)
                ((D_Generic)objReference).SetLightImmune(chkLightImmune.Checked);

            RedrawMap();
            UpdateTreeLayerPanel();
        }

        public override void UpdateDataFromObject() {
            DrawingObject objReference = GetDrawingObject();

            // With no object, the fields are cleared and disabled. m_bLoading is not set here, but
            // the resulting text events stop at the null check in UpdateDataToObject.
            if (objReference == null) {
                txtNome.Text = "";

                txtX.Text = "";
                txtY.Text = "";
                txtWidth.Text = "";
                txtHeight.Text = "";

                txtNome.Enabled = false; ;
                txtX.Enabled = false;
                txtY.Enabled = false;
                txtWidth.Enabled = false;
                txtHeight.Enabled = false;
                txtRot.Enabled = false;

                chkLightImmune.Visible = false;

                txtRot.Visible = false;
                lblRot.Visible = false;

                return;
            }

            chkLightImmune.Visible = (objReference is D_Generic);

            txtNome.Enabled = true; ;
            txtX.Enabled = true;
            txtY.Enabled = true;
            txtWidth.Enabled = true;
            txtHeight.Enabled = true;
            txtRot.Enabled = true;

            // The rotation field and its label appear only for objects that report
            // RotationSupported.
            txtRot.Visible = objReference.RotationSupported;
            lblRot.Visible = objReference.RotationSupported;

            // Set just before the text writes, whose change events would otherwise push each
            // half-filled value back into the object.
            m_bLoading = true;

            txtNome.Text = objReference.GetName();

            // Position shows the first corner from GetX1 and GetY1, next to Width and Height.
            txtX.Text = "" + objReference.GetX1();
            txtY.Text = "" + objReference.GetY1();
            txtWidth.Text = "" + objReference.Width;
            txtHeight.Text = "" + objReference.Height;
            txtRot.Text = "" + objReference.Angle;

            if (objReference is D_Generic)
                chkLightImmune.Checked = ((D_Generic)objReference).GetLightImmune();

            m_bLoading = false;
        }
    }
}
