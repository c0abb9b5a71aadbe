/*
 * Provides the render-mode panel for maps, which shows and edits the map's lightness through a
 * numeric box between minus and plus buttons. UpdateDataFromCanvas loads the value from the map
 * with m_bDisableCallbacks raised, so the box's TextChanged handler skips it. Any other text
 * change, typed or made by the step buttons, is written to the map with SetLightness and the map
 * is redrawn.
 */
using System.Drawing;
using System;
using System.Windows.Forms;

using FantasyMaps.DrawingClasses;
using FantasyMaps.Utility;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelToolBoxMapRender : PanelToolBoxGeneric
    {
        private Button btnIncreaseLight;
        private Button btnDecreaseLight;
        private NumericTextBox txtMapDarkness;
        private Label lblMapDarkness;

        public PanelToolBoxMapRender(PanelToolBox parentPanel)
            : base(parentPanel)
        {
            CreateControls();
            // Callbacks are enabled only after the controls exist.
            m_bDisableCallbacks = false;
        }

        public override void UpdateDataFromCanvas()
        {
            base.UpdateDataFromCanvas();

            // Lightness exists only on Map, so for any other canvas the box keeps its old text.
            if (GetCanvas() is Map)
            {
                Map dMap = (Map)GetCanvas();
                m_bDisableCallbacks = true;
                txtMapDarkness.Text = "" + dMap.GetLightness();
                m_bDisableCallbacks = false;
            }
        }

        private void CreateControls()
        {
            lblMapDarkness = new Label();
            lblMapDarkness.Text = "Map Ligtness";
            this.Controls.Add(lblMapDarkness);

            btnIncreaseLight = new Button();
            btnIncreaseLight.Text = "+";
            btnIncreaseLight.Click += btnIncreaseLight_Click;
            this.Controls.Add(btnIncreaseLight);

            btnDecreaseLight = new Button();
            btnDecreaseLight.Text = "-";
            btnDecreaseLight.Click += btnDecreaseLight_Click;
            this.Controls.Add(btnDecreaseLight);

            txtMapDarkness = new NumericTextBox();
            // Every lightness change reaches the map through this handler, including the step
            // buttons, which only rewrite the text.
            txtMapDarkness.TextChanged += m_txtMapDarknessCtrl_TextChanged;
            this.Controls.Add(txtMapDarkness);

            Control_Positioning();
        }

        private void Control_Positioning()
        {
            // Label on top at y = 20, then minus at x 10, the box at x 35 and plus at x 80 on one
            // row near y = 45.
            lblMapDarkness.Size = new Size(120, 20);
            lblMapDarkness.Location = new Point(5, 20);
            btnIncreaseLight.Location = new Point(80, 43); btnIncreaseLight.Size = new Size(20, 20);
            btnDecreaseLight.Location = new Point(10, 43); btnDecreaseLight.Size = new Size(20, 20);
            txtMapDarkness.Location = new Point(35, 45); txtMapDarkness.Size = new Size(40, 30);
        }
        public override void UpdatePanelsVisibility()
        {
            // Shown only for a Map canvas in RENDER edit mode.
            Visible = m_oCurrentCanvas is Map && m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.RENDER;
        }

        void m_txtMapDarknessCtrl_TextChanged(object sender, EventArgs e)
        {           
            // Skips text set while loading from the map, which would otherwise write the same
            // value back and redraw.
            if (m_bDisableCallbacks)
            {
                return;
            }
            // With no Map the change stays in the box only.
            Map dMap = m_oCurrentCanvas is Map ? (Map)m_oCurrentCanvas : null;
            if (dMap == null)
            {
                return;
            }
            dMap.SetLightness(txtMapDarkness.GetValue());
            RedrawMap();
        }

        void btnIncreaseLight_Click(object sender, EventArgs e)
        {
            // Steps by 5 by rewriting the text, e.g. 40 becomes "45", and the TextChanged handler
            // then applies 45 to the map; no upper bound is applied here.
            txtMapDarkness.Text="" + (txtMapDarkness.GetValue() + 5);
        }

        void btnDecreaseLight_Click(object sender, EventArgs e)
        {
            // Steps down by 5 the same way, e.g. 45 becomes "40"; no lower bound is applied here,
            // so the value can pass below zero.
            txtMapDarkness.Text = "" + (txtMapDarkness.GetValue() - 5);
        }
    }
}
