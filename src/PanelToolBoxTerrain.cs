/*
 * Builds the terrain editing panel, shown only for a Terrain canvas in terrain edit mode. Buttons
 * open dialogs that seed a Voronoi diagram, grow random heights on it and configure the renderer,
 * and each acts on the current terrain only when its dialog returns OK. Three toggles choose
 * Voronoi point modes through the inherited ButtonStateChanged, and NotifyGuiMode checks the one
 * matching the active mode. The brush size and intensity boxes are read on demand through
 * GetBrushSize and GetBrushIntensity.
 */
using System.Drawing;
using System;
using System.Windows.Forms;

using FantasyMaps.DrawingClasses;
using FantasyMaps.Utility;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelToolBoxTerrain : PanelToolBoxGeneric
    {
        //- Voronoi Stuff ----------------------------------------------
        VerticalSeparator sep1;
        VerticalSeparator sep2;
        VerticalSeparator sep3;
        Button btnCreateVoronoi;
        Button btnGrowVoronoi;
        PictureBox pctVoronoiBrushSize;
        PictureBox pctVoronoiBrushHeight;
        NumericTextBox txtVoronoiBrushSize;
        NumericTextBox txtVoronoiBrushHeight;
        CheckBox btnAlterVoronoiPoint;
        CheckBox btnSetWaterTerrainVoronoiPoint;
        CheckBox btnSharpenBlurVoronoiPoint;
        Button btnTerrainRenderConfigure;

        //- Config dialogs ------
        frmTerrainVoronoiGrowConfig frmVoronoiGrow = new frmTerrainVoronoiGrowConfig();
        /// <summary>
        /// The seed and grow dialogs live as long as the panel, so their settings carry over
        /// between uses; they are never added to Controls, so Dispose must release them.
        /// </summary>
        frmTerrainVoronoiSeedConfig frmVoronoiSeed = new frmTerrainVoronoiSeedConfig();


        public PanelToolBoxTerrain(PanelToolBox parentPanel)
            : base(parentPanel)
        {
            CreateControls();
            this.Resize += new System.EventHandler(this.PanelToolBoxTerrain_Resize);
        }

        void PanelToolBoxTerrain_Resize(object sender, EventArgs e)
        {
            Control_Positioning();
        }

        protected override void Dispose(bool disposing)
        {
            // The kept dialogs are released only on explicit disposal; the renderer dialog is
            // instead made and disposed on each click.
            if (disposing)
            {
                frmVoronoiGrow.Dispose();
                frmVoronoiSeed.Dispose();
            }
            base.Dispose(disposing);
        }

        private void CreateControls()
        {
            //-- Voronoi Stuff---------------------------------------------------
            sep1 = new VerticalSeparator("Voronoi Diagram");
            Controls.Add(sep1);

            btnCreateVoronoi = new Button();
            btnCreateVoronoi.Text = "Seed Voronoi";
            btnCreateVoronoi.Click += btnCreateVoronoi_Click;
            Controls.Add(btnCreateVoronoi);

            btnGrowVoronoi = new Button();
            btnGrowVoronoi.Text = "Grow Voronoi";
            btnGrowVoronoi.Click += btnGrowVoronoi_Click;
            Controls.Add(btnGrowVoronoi);

            sep2 = new VerticalSeparator("Rendering");
            Controls.Add(sep2);

            btnTerrainRenderConfigure = new Button();
            btnTerrainRenderConfigure.Text = "Configure\nRenderer";
            btnTerrainRenderConfigure.Click += btnTerrainRenderConfigure_Click;
            Controls.Add(btnTerrainRenderConfigure);

            sep3 = new VerticalSeparator("Tools");
            Controls.Add(sep3);

            btnAlterVoronoiPoint = new CheckBox();
            btnAlterVoronoiPoint.Text = "Raise/Lower";
            btnAlterVoronoiPoint.Appearance = Appearance.Button;
            // Scaled to 100 by 28 to fill the 105 by 30 button set in Control_Positioning, with
            // the label text drawn over it.
            btnAlterVoronoiPoint.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_DOUBLEMOUSEBUTTON), new Size(100, 28));
            btnAlterVoronoiPoint.TextAlign = ContentAlignment.MiddleCenter;
            btnAlterVoronoiPoint.BackColor = Color.White;
            // Reported on MouseUp with a fixed GuiMode; NotifyGuiMode then sets the checked state
            // from the active mode.
            btnAlterVoronoiPoint.MouseUp += new MouseEventHandler(btnAlterVoronoiPoint_MouseUp);
            Controls.Add(btnAlterVoronoiPoint);

            btnSetWaterTerrainVoronoiPoint = new CheckBox();
            btnSetWaterTerrainVoronoiPoint.Text = "Terrain/Water";
            btnSetWaterTerrainVoronoiPoint.Appearance = Appearance.Button;
            btnSetWaterTerrainVoronoiPoint.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_DOUBLEMOUSEBUTTON), new Size(100, 28));
            btnSetWaterTerrainVoronoiPoint.TextAlign = ContentAlignment.MiddleCenter;
            btnSetWaterTerrainVoronoiPoint.BackColor = Color.White;
            btnSetWaterTerrainVoronoiPoint.MouseUp += btnSetWaterTerrainVoronoiPoint_MouseUp;
            Controls.Add(btnSetWaterTerrainVoronoiPoint);

            btnSharpenBlurVoronoiPoint = new CheckBox();
            btnSharpenBlurVoronoiPoint.Text = "Sharpen/Blur";
            btnSharpenBlurVoronoiPoint.Appearance = Appearance.Button;
            btnSharpenBlurVoronoiPoint.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_DOUBLEMOUSEBUTTON), new Size(100, 28));
            btnSharpenBlurVoronoiPoint.TextAlign = ContentAlignment.MiddleCenter;
            btnSharpenBlurVoronoiPoint.BackColor = Color.White;
            btnSharpenBlurVoronoiPoint.MouseUp += btnSharpenBlurVoronoiPoint_MouseUp;
            Controls.Add(btnSharpenBlurVoronoiPoint);

            pctVoronoiBrushSize = new PictureBox();
            pctVoronoiBrushSize.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSIZE);
            pctVoronoiBrushSize.BackColor = Color.Transparent;
            Controls.Add(pctVoronoiBrushSize);
            txtVoronoiBrushSize = new NumericTextBox();
            // Brush size starts at 50 and intensity at 200; both are read only when GetBrushSize
            // or GetBrushIntensity is called.
            txtVoronoiBrushSize.Text = "50";
            Controls.Add(txtVoronoiBrushSize);

            pctVoronoiBrushHeight = new PictureBox();
            pctVoronoiBrushHeight.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHINTENSITY);
            pctVoronoiBrushHeight.BackColor = Color.Transparent;
            Controls.Add(pctVoronoiBrushHeight);
            txtVoronoiBrushHeight = new NumericTextBox();
            txtVoronoiBrushHeight.Text = "200";
            Controls.Add(txtVoronoiBrushHeight);

            Control_Positioning();
        }

        private void Control_Positioning()
        {

            // One column at x = 5, buttons 105 wide: sep1 at 15, seed at 45, grow at 85, sep2 at
            // 135, the 50-high configure button at 165, sep3 at 225, the three toggles at 260, 295
            // and 330, and the brush row at 370.
            int curY = 15;
            int first_n_Button_width = 105;

            //-------
            sep1.Location = new Point(0, curY); curY += 30;
            btnCreateVoronoi.Location = new Point(5, curY); btnCreateVoronoi.Size = new Size(first_n_Button_width, 30); curY += 40;
            btnGrowVoronoi.Location = new Point(5, curY); btnGrowVoronoi.Size = new Size(first_n_Button_width, 30); curY += 50;

            sep2.Location = new Point(0, curY); curY += 30;
            btnTerrainRenderConfigure.Location = new Point(5, curY); btnTerrainRenderConfigure.Size = new Size(first_n_Button_width, 50); curY += 60;

            sep3.Location = new Point(0, curY); curY += 35;
            btnAlterVoronoiPoint.Location = new Point(5, curY); btnAlterVoronoiPoint.Size = new Size(first_n_Button_width, 30); curY += 35;
            btnSetWaterTerrainVoronoiPoint.Location = new Point(5, curY); btnSetWaterTerrainVoronoiPoint.Size = new Size(first_n_Button_width, 30); curY += 35;
            btnSharpenBlurVoronoiPoint.Location = new Point(5, curY); btnSharpenBlurVoronoiPoint.Size = new Size(first_n_Button_width, 30); curY += 40;

            // Icons sit 2 pixels below their boxes to line up; size pair at x 5 and 25, intensity
            // pair at x 60 and 78.
            pctVoronoiBrushSize.Size = new Size(15, 15); pctVoronoiBrushSize.Location = new Point(5, curY + 2);
            txtVoronoiBrushSize.Size = new Size(30, 15); txtVoronoiBrushSize.Location = new Point(25, curY);
            pctVoronoiBrushHeight.Size = new Size(15, 15); pctVoronoiBrushHeight.Location = new Point(60, curY + 2);
            txtVoronoiBrushHeight.Size = new Size(30, 15); txtVoronoiBrushHeight.Location = new Point(78, curY);
        }
        public override void UpdatePanelsVisibility()
        {
            // Shown only for a Terrain canvas in TERRAIN edit mode.
            Visible = m_oCurrentCanvas is Terrain && m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.TERRAIN;
        }

        public override int GetBrushSize()
        {
            return txtVoronoiBrushSize.GetValue();
        }
        public override int GetBrushIntensity()
        {
            return txtVoronoiBrushHeight.GetValue();
        }



        void btnTerrainRenderConfigure_Click(object sender, EventArgs e)
        {
            // Does nothing unless the current canvas is a Terrain.
            Terrain dTerrain = m_oCurrentCanvas is Terrain ? (Terrain)m_oCurrentCanvas : null;
            if (dTerrain == null)
            {
                return;
            }
            // A new dialog each time, given the terrain's own renderer; on OK the stored rendering
            // bitmap is cleared so the redraw renders afresh.
            frmTerrainConfiguration frm = new frmTerrainConfiguration();
            frm.SetTerrainRenderer(dTerrain.GetTerrainRenderer());
            if (frm.ShowDialog(Program.MF) == DialogResult.OK)
            {
                dTerrain.ClearRenderingBitmap();
                RedrawMap();
            }
            // Disposed whichever way the dialog closed.
            frm.Dispose();
        }



        void btnCreateVoronoi_Click(object sender, EventArgs e)
        {
            Terrain dTerrain = m_oCurrentCanvas is Terrain ? (Terrain)m_oCurrentCanvas : null;
            if (dTerrain == null)
            {
                return;
            }
            // The dialog is given the canvas size before it opens.
            frmVoronoiSeed.SetCanvasSize(m_oCurrentCanvas.GetCanvasSize());
            if (frmVoronoiSeed.ShowDialog() == DialogResult.OK)
            {
                // Grid size and x/y deviation are set first, since GenerateVoronoiDiagram builds
                // the diagram from them.
                dTerrain.SetVoronoiGridSize(frmVoronoiSeed.GetVoronoiSize());
                dTerrain.SetVoronoiDev(frmVoronoiSeed.GetVoronoiXDev(), frmVoronoiSeed.GetVoronoiYDev());
                dTerrain.GenerateVoronoiDiagram();
            }
        }

        void btnGrowVoronoi_Click(object sender, EventArgs e)
        {
            Terrain dTerrain = m_oCurrentCanvas is Terrain ? (Terrain)m_oCurrentCanvas : null;
            if (dTerrain == null)
            {
                return;
            }
            if (frmVoronoiGrow.ShowDialog() == DialogResult.OK)
            {
                // The three noise choices are tested independently, so one OK may run several of
                // them, in the order white, normal, fractal.
                if (frmVoronoiGrow.WhiteNoiseHeights())
                {
                    dTerrain.CreateRandomVoronoiPointsWhite(frmVoronoiGrow.GetWhiteMin(), frmVoronoiGrow.GetWhiteMax());
                }
                if (frmVoronoiGrow.NormalNoiseHeights())
                {
                    dTerrain.CreateRandomVoronoiPointsNormal(frmVoronoiGrow.GetNormalMean(), frmVoronoiGrow.GetNormalDev());
                }
                if (frmVoronoiGrow.FractalNoiseHeights())
                {
                    dTerrain.CreateRandomVoronoiPointsFractal(frmVoronoiGrow.GetStartAmplitude(), frmVoronoiGrow.GetStartFrequency(),
                    frmVoronoiGrow.GetOctaves(), frmVoronoiGrow.GetLacunarity(), frmVoronoiGrow.GetPersistency());
                }
            }
        }


        void btnSharpenBlurVoronoiPoint_MouseUp(object sender, MouseEventArgs e)
        {
            // MouseUp fires for any mouse button, so this toggle reports its mode whichever button
            // was released.
            ButtonStateChanged(sender, (int)PanelToolBox.GuiMode.SHARPENBLUR_VORONOI);
        }

        void btnSetWaterTerrainVoronoiPoint_MouseUp(object sender, MouseEventArgs e)
        {
            ButtonStateChanged(sender, (int)PanelToolBox.GuiMode.SETWATERTERRAIN_VORONOI);
        }

        void btnAlterVoronoiPoint_MouseUp(object sender, MouseEventArgs e)
        {
            ButtonStateChanged(sender, (int)PanelToolBox.GuiMode.ALTER_VORONOI);
        }

        public override void NotifyGuiMode(PanelToolBox.GuiMode Mode)
        {
            // When Mode is one of the three Voronoi point modes exactly one toggle is checked; for
            // any other mode all three are cleared.
            btnAlterVoronoiPoint.Checked = (Mode == PanelToolBox.GuiMode.ALTER_VORONOI);
            btnSetWaterTerrainVoronoiPoint.Checked = (Mode == PanelToolBox.GuiMode.SETWATERTERRAIN_VORONOI);
            btnSharpenBlurVoronoiPoint.Checked = (Mode == PanelToolBox.GuiMode.SHARPENBLUR_VORONOI);
        }
    }
}
