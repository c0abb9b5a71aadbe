/*
 * Reshapes the selected polygon into a regular polygon using three numeric inputs: radius, number
 * of faces and rotation. CreateControls builds the inputs and a button inside a titled group box,
 * and Positioning lays them out. UpdateDataFromObject enables the inputs only while the referenced
 * object is a D_Polygon. Clicking the button wraps CreateRegular between the canvas's
 * StartModifyObject and EndModifyObject calls, then redraws the map. A SizeChanged handler keeps
 * the group box the same size as the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelPropertyPolyRegularize : PanelPropertySet
    {
        GroupBox grpPolyRegularizeTitle; // Title Box
        Label lblRadius;
        NumericTextBox txtRadius;
        Label lblFaces;
        NumericTextBox txtFaces;
        Label lblRotation;
        NumericTextBox txtRotation;
        Button btnRegularize;

        public PanelPropertyPolyRegularize()
        {
            m_iWidth = 140;

            PropertyPanelId = PropertyPanel_Id.REGULARIZE;
            this.SizeChanged += new EventHandler(PanelPropertyPolyRegularize_SizeChanged);
        }

        /// <summary>
        /// Makes the group box follow the panel's size on every resize, so its frame and title
        /// always span the whole panel.
        /// </summary>
        private void PanelPropertyPolyRegularize_SizeChanged(object sender, EventArgs e)
        {
            grpPolyRegularizeTitle.Size = this.Size;
        }

        /// <summary>
        /// Labels get a transparent background so the group box shows through behind them. Every
        /// control is added to the group box, not to the panel, and only the group box is added to
        /// the panel. Positioning runs last, once all the controls exist.
        /// </summary>
        protected override void CreateControls()
        {
            grpPolyRegularizeTitle = new GroupBox();
            grpPolyRegularizeTitle.Text = "Polygon Regularize";
            grpPolyRegularizeTitle.BackColor = Color.Transparent;

            lblRadius = new Label();
            lblRadius.Text = "Radius :";
            lblRadius.BackColor = Color.Transparent;

            lblFaces = new Label();
            lblFaces.Text = "Faces :";
            lblFaces.BackColor = Color.Transparent;

            lblRotation = new Label();
            lblRotation.Text = "Rotation :";
            lblRotation.BackColor = Color.Transparent;

            txtRadius = new NumericTextBox();
            // The panel opens with these values, so a first click gives a five-sided shape of
            // radius 50 with no rotation.
            txtRadius.Text = "50"; // DEFAULT A FEW THINGS //

            txtFaces = new NumericTextBox();
            txtFaces.Text = "5"; // DEFAULT A FEW THINGS //

            txtRotation = new NumericTextBox();
            txtRotation.Text = "0"; // DEFAULT A FEW THINGS //

            btnRegularize = new Button();
            btnRegularize.Text = "Regularize";
            btnRegularize.FlatStyle = FlatStyle.Standard;
            btnRegularize.Click += new EventHandler(btnRegularize_Click);


            grpPolyRegularizeTitle.Controls.Add(lblRadius);
            grpPolyRegularizeTitle.Controls.Add(lblFaces);
            grpPolyRegularizeTitle.Controls.Add(lblRotation);
            grpPolyRegularizeTitle.Controls.Add(txtRadius);
            grpPolyRegularizeTitle.Controls.Add(txtFaces);
            grpPolyRegularizeTitle.Controls.Add(txtRotation);
            grpPolyRegularizeTitle.Controls.Add(btnRegularize);
            Controls.Add(grpPolyRegularizeTitle);
            Positioning();
        }

        /// <summary>
        /// Each row is 20 pixels below the previous one, starting at y 15. A text box sits 70
        /// pixels right of its label and 2 pixels higher so its text lines up with the label. The
        /// rows fall at y 15 (radius), 35 (faces) and 55 (rotation), and the button at y 75,
        /// indented 20 pixels.
        /// </summary>
        private void Positioning()
        {
            int x = 10;
            int y = 15;
            lblRadius.Location = new Point(x, y);
            lblRadius.Size = new System.Drawing.Size(60, 20);

            txtRadius.Location = new Point(x + 70, y-2);
            txtRadius.Size = new System.Drawing.Size(40, 20);
            y += 20;

            lblFaces.Location = new Point(x, y);
            lblFaces.Size = new System.Drawing.Size(60, 20);

            txtFaces.Location = new Point(x + 70, y-2);
            txtFaces.Size = new System.Drawing.Size(40, 20);
            y += 20;

            lblRotation.Location = new Point(x, y);
            lblRotation.Size = new System.Drawing.Size(60, 20);

            txtRotation.Location = new Point(x + 70, y-2);
            txtRotation.Size = new System.Drawing.Size(40, 20);
            y += 20;

            btnRegularize.Location = new Point(x + 20, y);
            btnRegularize.Size = new System.Drawing.Size(70, 20);
        }

        /// <summary>
        /// Returns m_pObjReference cast to D_Polygon. Returns null both when nothing is referenced
        /// and when the object is another type, and callers treat null as "nothing to act on".
        /// </summary>
        private D_Polygon GetObject()
        {
            if (m_pObjReference == null)
            {
                return null;
            }

            if (m_pObjReference is D_Polygon)
            {
                return (D_Polygon)m_pObjReference;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Enables or disables the labels and text boxes together. The button's Enabled state is
        /// never changed here, so the click handler does its own null check.
        /// </summary>
        private void UpdateVisibility()
        {
            D_Polygon pPolygon;
            pPolygon = GetObject();

            if (pPolygon == null)
            {
                lblRadius.Enabled = false;
                lblFaces.Enabled = false;
                lblRotation.Enabled = false;
                
                txtRadius.Enabled = false;
                txtFaces.Enabled = false;
                txtRotation.Enabled = false;
                
                return;
            }

            lblRadius.Enabled = true;
            lblFaces.Enabled = true;
            lblRotation.Enabled = true;
            
            txtRadius.Enabled = true;
            txtFaces.Enabled = true;
            txtRotation.Enabled = true;
        }

        public override void UpdateDataFromObject()
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Quietly does nothing when no polygon is referenced or no canvas is available. The
        /// arguments go to CreateRegular as rotation, faces, radius, which is not the order the
        /// rows appear on screen.
        /// </summary>
        private void btnRegularize_Click(object sender, EventArgs e)
        {
            D_Polygon pPolygon;
            pPolygon = GetObject();

            if (pPolygon == null)
            {
                return;
            }

            Canvas pCanvas;
            pCanvas = GetCanvasReference();

            if (pCanvas == null)
            {
                return;
            }

            // StartModifyObject must come before the change and EndModifyObject after it, so the
            // canvas sees the polygon both before and after CreateRegular.
            pCanvas.StartModifyObject(pPolygon);
            pPolygon.CreateRegular(txtRotation.GetValue(), txtFaces.GetValue(), txtRadius.GetValue());
            pCanvas.EndModifyObject(pPolygon);
            RedrawMap();
        }
    }
}
