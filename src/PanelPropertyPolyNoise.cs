/*
 * Applies noise to the referenced polygon using the parameters typed into the panel. Four numeric
 * boxes hold a threshold, an amplitude percentage, a branch count and a decay percentage, starting
 * at 50, 25, 1 and 80. UpdateDataFromObject only enables or disables these boxes according to the
 * referenced object's type. The Noise button passes all four values to NoisePolygon between
 * StartModifyObject and EndModifyObject on the canvas, then redraws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps;
using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    class PanelPropertyPolyNoise : PanelPropertySet
    {
        private GroupBox grpPolyNoiseTitle;

        private Label lblThreshold;
        private NumericTextBox txtThreshold;

        private Label lblAmplitude;
        private NumericTextBox txtAmplitude;

        private Label lblBranches;
        private NumericTextBox txtBranches;

        private Label lblDecay;
        private NumericTextBox txtDecay;

        private Button btnNoise;

        public PanelPropertyPolyNoise()
        {
            m_iWidth = 140;
            // Uses the SINGLEPOINT panel id and a width value of 140.
            PropertyPanelId = PropertyPanel_Id.SINGLEPOINT;

            this.SizeChanged += new System.EventHandler(this.PanelPropertySinglePoint_SizeChanged);
        }

        private void PanelPropertySinglePoint_SizeChanged(System.Object sender, System.EventArgs e)
        {
            grpPolyNoiseTitle.Size = this.Size;
        }

        protected override void CreateControls()
        {
            grpPolyNoiseTitle = new GroupBox();
            grpPolyNoiseTitle.Text = "Polygon Noise";
            grpPolyNoiseTitle.BackColor = Color.Transparent;

            lblThreshold = new Label();
            lblThreshold.Text = "Threshold";
            lblThreshold.BackColor = Color.Transparent;
            lblAmplitude = new Label();
            lblAmplitude.Text = "Amplitude (%)";
            lblAmplitude.BackColor = Color.Transparent;

            txtThreshold = new NumericTextBox();
            txtThreshold.Text = "50";
            txtAmplitude = new NumericTextBox();
            txtAmplitude.Text = "25";

            lblBranches = new Label();
            lblBranches.Text = "N° Branches";
            lblBranches.BackColor = Color.Transparent;

            txtBranches = new NumericTextBox();
            txtBranches.Text = "1";

            lblDecay = new Label();
            lblDecay.Text = "Decay (%)";
            lblDecay.BackColor = Color.Transparent;

            txtDecay = new NumericTextBox();
            txtDecay.Text = "80";

            btnNoise = new Button();
            btnNoise.Text = "Noise";
            btnNoise.FlatStyle = FlatStyle.Standard;
            btnNoise.Click += new System.EventHandler(btnNoise_Click);

            grpPolyNoiseTitle.Controls.Add(lblThreshold);
            grpPolyNoiseTitle.Controls.Add(lblAmplitude);
            grpPolyNoiseTitle.Controls.Add(lblBranches);
            grpPolyNoiseTitle.Controls.Add(lblDecay);

            grpPolyNoiseTitle.Controls.Add(txtThreshold);
            grpPolyNoiseTitle.Controls.Add(txtAmplitude);
            grpPolyNoiseTitle.Controls.Add(txtBranches);
            grpPolyNoiseTitle.Controls.Add(txtDecay);

            grpPolyNoiseTitle.Controls.Add(btnNoise);
            this.Controls.Add(grpPolyNoiseTitle);

            Positioning();
        }

        /// <summary>
        /// Rows are 20 pixels apart starting at y=15. Each box sits 70 pixels right of its label
        /// and 2 pixels higher; for example the Decay row has its label at (10,75) and its box at
        /// (80,73), and the button follows at (30,95).
        /// </summary>
        private void Positioning()
        {
            int xInit = 10;
            int yCurrent = 15;
            lblThreshold.Location = new Point(xInit, yCurrent);
            lblThreshold.Size = new Size(60, 20);
            txtThreshold.Location = new Point(xInit + 70, yCurrent - 2);
            txtThreshold.Size = new Size(40, 20);

            yCurrent += 20;
            lblAmplitude.Location = new Point(xInit, yCurrent);
            lblAmplitude.Size = new Size(60, 20);
            txtAmplitude.Location = new Point(xInit + 70, yCurrent - 2);
            txtAmplitude.Size = new Size(40, 20);

            yCurrent += 20;
            lblBranches.Location = new Point(xInit, yCurrent);
            lblBranches.Size = new Size(60, 20);
            txtBranches.Location = new Point(xInit + 70, yCurrent - 2);
            txtBranches.Size = new Size(40, 20);

            yCurrent += 20;
            lblDecay.Location = new Point(xInit, yCurrent);
            lblDecay.Size = new Size(60, 20);
            txtDecay.Location = new Point(xInit + 70, yCurrent - 2);
            txtDecay.Size = new Size(40, 20);

            yCurrent += 20;
            btnNoise.Location = new Point(xInit + 20, yCurrent);
            btnNoise.Size = new Size(70, 20);
        }


        private void UpdateVisibility()
        {
            // GetObject returns null for anything that is not a D_Polygon, so every non-polygon
            // reference takes the disabled branch below.
            D_Generic pObject = GetObject();

            if (pObject == null)
            {
                // Only the labels and boxes are disabled. The Noise button stays enabled, and its
                // handler returns when there is no polygon.
                lblAmplitude.Enabled = false;
                lblThreshold.Enabled = false;
                lblBranches.Enabled = false;
                lblDecay.Enabled = false;

                txtThreshold.Enabled = false;
                txtAmplitude.Enabled = false;
                txtBranches.Enabled = false;
                txtDecay.Enabled = false;
                return;
            }

            // Because only a D_Polygon reaches this point, the threshold and amplitude fields are
            // enabled here. The branch and decay fields are enabled only when the object is also a
            // D_FilledBranches.
            Boolean m_bNoiseBranches = pObject is D_FilledBranches;
            Boolean m_bNoisePoly = pObject is D_Polygon;

            lblAmplitude.Enabled = m_bNoisePoly;
            lblThreshold.Enabled = m_bNoisePoly;
            lblBranches.Enabled = m_bNoiseBranches;
            lblDecay.Enabled = m_bNoiseBranches;

            txtThreshold.Enabled = m_bNoisePoly;
            txtAmplitude.Enabled = m_bNoisePoly;
            txtBranches.Enabled = m_bNoiseBranches;
            txtDecay.Enabled = m_bNoiseBranches;
        }

        public override void UpdateDataFromObject()
        {
            // Nothing is loaded from the object, so the typed parameters persist across
            // selections.
            UpdateVisibility();
        }

        private D_Polygon GetObject()
        {
            if (m_pObjReference == null) return null;
            if (m_pObjReference is D_Polygon)
            {
                return (D_Polygon)m_pObjReference;
            }
            return null;
        }

        #region NOISE
        /// <summary>
        /// Returns without any change when there is no polygon or no canvas.
        /// </summary>
        private void btnNoise_Click(System.Object sender, System.EventArgs e)
        {
            D_Polygon pObject = GetObject();
            if (pObject == null) return;
            Canvas pCanvas = GetCanvasReference();
            if (pCanvas == null) return;

            // The noise call must stay between StartModifyObject and EndModifyObject on the same
            // object.
            pCanvas.StartModifyObject(pObject);
            // All four values are passed even when some boxes are disabled, because disabled boxes
            // keep their last text.
            pObject.NoisePolygon(txtThreshold.GetValue(),
                            txtAmplitude.GetValue(),
                            txtBranches.GetValue(),
                            txtDecay.GetValue());
            pCanvas.EndModifyObject(pObject);
            RedrawMap();
        }


        #endregion
    }
}
