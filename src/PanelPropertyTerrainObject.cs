/*
 * Edits the terrain-object settings of the selected drawing object: height, size, fuzziness in
 * percent, and a relative flag. A button melts the object into the terrain after the user
 * confirms. Every edit raises PropertyChanged, which writes all four values back through
 * UpdateDataToObject and, on a Terrain canvas, reapplies the objects to its Voronoi.
 * UpdateDataFromObject fills the inputs from the object with m_bLoading set, so the change events
 * raised while filling do not write values back. With no object, it clears and disables the
 * inputs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelPropertyTerrainObject : PanelPropertySet
    {
        GroupBox grpTerrainObjectTitle; // Title Box
        Label lblHeight;
        NumericTextBox txtHeight;
        Label lblSize;
        NumericTextBox txtSize;
        Label lblFuzzyness;
        NumericTextBox txtFuzzyness;
        CheckBox chkRelative;
        Button btnMeltin;

        public PanelPropertyTerrainObject()
        {
            m_iWidth = 200;

            PropertyPanelId = PropertyPanel_Id.TERRAIN_OBJECT;
            this.SizeChanged += new EventHandler(PanelPropertyTerrainObject_SizeChanged);
        }

        private void PanelPropertyTerrainObject_SizeChanged(object sender, EventArgs e)
        {
            grpTerrainObjectTitle.Size = this.Size;
        }

        /// <summary>
        /// All three text boxes and the checkbox feed the same PropertyChanged handler, so a change
        /// to any one of them writes all four values. The text boxes get no default text; their
        /// values come only from UpdateDataFromObject.
        /// </summary>
        protected override void CreateControls()
        {
            grpTerrainObjectTitle = new GroupBox();
            grpTerrainObjectTitle.Text = "Terrain Object";
            grpTerrainObjectTitle.BackColor = Color.Transparent;

            txtHeight = new NumericTextBox();
            txtHeight.TextChanged += new EventHandler(PropertyChanged);

            lblHeight = new Label();
            lblHeight.Text = "Height : ";
            lblHeight.BackColor = Color.Transparent;

            txtSize = new NumericTextBox();
            txtSize.TextChanged += new EventHandler(PropertyChanged);

            lblSize = new Label();
            lblSize.Text = "Size : ";
            lblSize.BackColor = Color.Transparent;

            txtFuzzyness = new NumericTextBox();
            txtFuzzyness.TextChanged += new EventHandler(PropertyChanged);

            lblFuzzyness = new Label();
            lblFuzzyness.Text = "Fuzzyness (%) : ";
            lblFuzzyness.BackColor = Color.Transparent;

            chkRelative = new CheckBox();
            chkRelative.Text = "Relative";
            // RightToLeft.No keeps the tick box to the left of its "Relative" text.
            chkRelative.RightToLeft = RightToLeft.No;
            chkRelative.CheckedChanged += new EventHandler(PropertyChanged);

            btnMeltin = new Button();
            btnMeltin.Text = "Melt In";
            btnMeltin.FlatStyle = FlatStyle.Standard;
            btnMeltin.Click += new EventHandler(btnMeltin_Click);


            grpTerrainObjectTitle.Controls.Add(txtHeight);
            grpTerrainObjectTitle.Controls.Add(lblHeight);
            grpTerrainObjectTitle.Controls.Add(txtSize);
            grpTerrainObjectTitle.Controls.Add(lblSize);
            grpTerrainObjectTitle.Controls.Add(txtFuzzyness);
            grpTerrainObjectTitle.Controls.Add(lblFuzzyness);
            grpTerrainObjectTitle.Controls.Add(chkRelative);
            grpTerrainObjectTitle.Controls.Add(btnMeltin);
            Controls.Add(grpTerrainObjectTitle);
            Positioning();
        }

        /// <summary>
        /// Only the canvas is null-checked. m_pObjReference is passed to MeltInObject as it is.
        /// After a Yes answer the map is redrawn and the tree layer panel is refreshed.
        /// </summary>
        private void btnMeltin_Click(object sender, EventArgs e)
        {
            // GET THE CURRENT OBJECT //
            Canvas pCanvas;
            pCanvas = GetCanvasReference();
            if (pCanvas == null)
            {
                return;
            }

            // ASK CONFIRMATION //
            DialogResult pRes = MessageBox.Show("Are you sure to melt this object into Terrain?", "Confirm Meltin!!", MessageBoxButtons.YesNo);
            if (pRes == DialogResult.Yes)
            {
                // MELT IT IN... //
                pCanvas.MeltInObject(m_pObjReference);
                RedrawMap();
                UpdateTreeLayerPanel();
            }
        }

        /// <summary>
        /// Gives the group box a fixed 300 by 120 size at the origin; the SizeChanged handler then
        /// resizes it to the panel. The rows fall at y 20, 40 and 60. A 30-pixel gap puts the
        /// checkbox row at y 90. The 30-pixel-tall button starts 5 pixels higher than the checkbox
        /// so the two sit side by side. The text boxes keep their default size.
        /// </summary>
        private void Positioning()
        {
            grpTerrainObjectTitle.Size = new System.Drawing.Size(300, 120);
            grpTerrainObjectTitle.Location = new Point(0, 0);

            
            int y = 20;

            lblHeight.Location = new Point(10, y);
            lblHeight.Size = new System.Drawing.Size(70, 20);

            txtHeight.Location = new Point(85, y - 2);
            y += 20;

            lblSize.Location = new Point(10, y);
            lblSize.Size = new System.Drawing.Size(70, 20);

            txtSize.Location = new Point(85, y - 2);
            y += 20;

            lblFuzzyness.Location = new Point(10, y);
            lblFuzzyness.Size = new System.Drawing.Size(70, 20);

            txtFuzzyness.Location = new Point(85, y - 2);
            y += 30;

            chkRelative.Location = new Point(10, y);
            chkRelative.Size = new System.Drawing.Size(70, 20);

            btnMeltin.Location = new Point(110, y-5);
            btnMeltin.Size = new System.Drawing.Size(70, 30);
        }

        /// <summary>
        /// Writes the inputs back to the object first, then refreshes the Voronoi.
        /// </summary>
        private void PropertyChanged(object sender, EventArgs e)
        {
            UpdateDataToObject();

            Canvas pCanvas;
            pCanvas = GetCanvasReference();

            if (pCanvas == null)
            {
                return;
            }

            // The Voronoi is refreshed only when the canvas is a Terrain. This still runs while
            // m_bLoading is set, because only UpdateDataToObject returns early during loading.
            if (pCanvas is Terrain)
            {
                // REFRESH VORONOI //
                Terrain pTerrain;
                pTerrain = (Terrain)pCanvas;
                pTerrain.ApplyObjectsToVoronoi();
            }
        }

        /// <summary>
        /// Returns early if there is no object, then again if a load is in progress. Otherwise it
        /// calls the base version first and then overwrites all four terrain fields from the
        /// controls, even if only one changed. It then redraws the map and refreshes the layer
        /// tree.
        /// </summary>
        protected override void UpdateDataToObject()
        {
            DrawingObject pObj;
            pObj = GetDrawingObject();

            if (pObj == null)
            {
                return;
            }

            if (m_bLoading)
            {
                return;
            }

            base.UpdateDataToObject();

            pObj.TerrainObjectHeight = txtHeight.GetValue();
            pObj.TerrainObjectSize = txtSize.GetValue();
            pObj.TerrainObjectFuzzyness = txtFuzzyness.GetValue();
            pObj.TerrainObjectRelative = chkRelative.Checked;

            RedrawMap();
            UpdateTreeLayerPanel();
        }

        /// <summary>
        /// The Melt In button is enabled and disabled together with the inputs, so melting is only
        /// offered while an object is selected.
        /// </summary>
        public override void UpdateDataFromObject()
        {
            DrawingObject pObj;
            pObj = GetDrawingObject();
            if (pObj == null)
            {
                txtHeight.Text = "";
                txtSize.Text = "";
                txtFuzzyness.Text = "";
                chkRelative.Checked = false;

                txtHeight.Enabled = false;
                txtSize.Enabled = false;
                txtFuzzyness.Enabled = false;
                chkRelative.Enabled = false;
                btnMeltin.Enabled = false;
                return;
            }

            txtHeight.Enabled = true;
            txtSize.Enabled = true;
            txtFuzzyness.Enabled = true;
            chkRelative.Enabled = true;
            btnMeltin.Enabled = true;

            // Setting these controls raises TextChanged or CheckedChanged. m_bLoading makes
            // UpdateDataToObject ignore those events instead of writing partly loaded values back
            // to the object.
            m_bLoading = true;
            txtHeight.Text = pObj.TerrainObjectHeight.ToString();
            txtSize.Text = pObj.TerrainObjectSize.ToString();
            txtFuzzyness.Text = pObj.TerrainObjectFuzzyness.ToString();
            chkRelative.Checked = pObj.TerrainObjectRelative;
            m_bLoading = false;

        }

    }
}
