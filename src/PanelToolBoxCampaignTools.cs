/*
 * Provides the campaign toolbox section, visible only while the current canvas is a CampaignMap.
 * It holds two groups: fog-of-war tools (show toggle, reset, rectangle and polygon erase, a
 * paint/erase brush with its own size and a shape toggle) and free-form painting (paint mode,
 * brush size, colour). Tool buttons send their state key to the parent PanelToolBox through
 * ButtonStateChanged. The parent then reports the chosen mode back through NotifyGuiMode, which
 * sets which buttons show as checked. The brush size and colour handed to drawing code depend on
 * whether the fog paint/erase button is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using FantasyMaps.GameSession; // USED FOR CAMPAIGN MAPS //

namespace FantasyMaps
{
    class PanelToolBoxCampaignTools : PanelToolBoxGeneric
    {
        // CAMPAIGN TOOLBAR GUI //
        VerticalSeparator sep1;
        PictureBox pctBrushsize;
        NumericTextBox txtBrushSize;

        CheckBox btnBrushShape;

        MyToolButton btnFogPaintEraseButton;
        VerticalSeparator sep2;

        FantasyMaps.Utility.SliderCtrl chkFogOfWar;
        Label lblFOW;
        Button btnResetFOW; // RESET THE VISIBILITY

        MyToolButton btnRectButton;
        MyToolButton btnPolyButton;


        int buttonWidth = 105;

        MyToolButton btnPolyButtonPaint;
        PictureBox pctBrushsizePaint;
        NumericTextBox txtBrushSizePaint;

        PanelChooseColor pnlBrushColor;


        /// <summary>
        /// Creates the controls before subscribing to Resize, because the Resize handler positions
        /// sep1 and sep2, which must already exist.
        /// </summary>
        public PanelToolBoxCampaignTools(PanelToolBox parentPanel):base(parentPanel)
        {
            CreateControls();
            Resize += new EventHandler(PanelToolBoxCampaignTools_Resize);
        }

        private void PanelToolBoxCampaignTools_Resize(object sender, EventArgs e)
        {
            Control_Positioning();
        }

        /// <summary>
        /// CreateFOWControls and CreatePaintControls must run before their separators' AddControl
        /// calls, since those controls are created only there. The FOW label is placed just right
        /// of the slider by using the slider's width plus 5.
        /// </summary>
        private void CreateControls()
        {
            // CAMPAIGN CREATION //
            CreateFOWControls();

            sep1 = new VerticalSeparator("Fog Of War");
            sep1.AddControl(chkFogOfWar, new Point(5, 30));
            sep1.AddControl(lblFOW, new Point(chkFogOfWar.Width + 5, 32));
            sep1.AddControl(btnResetFOW, new Point(5, 60));
            sep1.AddControl(btnRectButton, new Point(5, 90));
            sep1.AddControl(btnPolyButton, new Point(60, 90));
            sep1.AddControl(btnFogPaintEraseButton, new Point(5, 140));
            sep1.AddControl(pctBrushsize, new Point(60, 152));
            sep1.AddControl(txtBrushSize, new Point(78, 150));
            sep1.AddControl(btnBrushShape, new Point(115, 150));
            Controls.Add(sep1);

            // FREE FORM DRAWING //
            CreatePaintControls();
            sep2 = new VerticalSeparator("Free Form");
            sep2.AddControl(btnPolyButtonPaint, new Point(5, 30));
            sep2.AddControl(pctBrushsizePaint, new Point(60, 32));
            sep2.AddControl(txtBrushSizePaint, new Point(78, 30));
            sep2.AddControl(pnlBrushColor, new Point(60, 55));
            Controls.Add(sep2);

            Control_Positioning();
        }

        protected void CreateFOWControls()
        {
            chkFogOfWar = new FantasyMaps.Utility.SliderCtrl();
            chkFogOfWar.CheckedChanged +=new EventHandler(chkFogOfWar_CheckedChanged);
            chkFogOfWar.Click += new EventHandler(chkFogOfWar_Click);
            chkFogOfWar.Checked = true;

            lblFOW = new Label();
            lblFOW.Text = "Show FOW";

            btnResetFOW = new Button();
            btnResetFOW.Text = "Reset FOW";
            btnResetFOW.Click += new EventHandler(btnResetFOW_Click);
            btnResetFOW.Size = new System.Drawing.Size(buttonWidth, 30);


            btnRectButton = new MyToolButton();
            btnRectButton.Appearance = Appearance.Button;
            // The state key is the GuiMode value cast to int. ButtonStateChanged later casts that
            // key back to select the mode.
            btnRectButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_RECTANGLE), (int)FantasyMaps.PanelToolBox.GuiMode.FOG_ERASE_RECT);
            btnRectButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);


            btnPolyButton = new MyToolButton();
            btnPolyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY), (int)FantasyMaps.PanelToolBox.GuiMode.FOG_ERASE_POLY);
            btnPolyButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);

            btnFogPaintEraseButton = new MyToolButton();
            // This one button carries two states, paint and erase. DrawingPaintingMode tells them
            // apart with GetSelectedState.
            btnFogPaintEraseButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PAINTRENDERMODE), (int)FantasyMaps.PanelToolBox.GuiMode.FOG_PAINT);
            btnFogPaintEraseButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_ERASEMODE), (int)FantasyMaps.PanelToolBox.GuiMode.FOG_ERASE);
            btnFogPaintEraseButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);

            pctBrushsize = new PictureBox();
            pctBrushsize.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSIZE);
            pctBrushsize.BackColor = Color.Transparent;
            pctBrushsize.Size = new Size(15, 15);

            txtBrushSize = new NumericTextBox();
            txtBrushSize.Text = "30";
            txtBrushSize.Size = new Size(25, 25);

            btnBrushShape = new CheckBox();
            btnBrushShape.Appearance = Appearance.Button;
            // The button starts unchecked with the circle icon, scaled into a new 15 by 15 bitmap.
            // OnChangeBrushShapeButton swaps the icon on each click.
            btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHCIRCLE), new Size(15, 15));
            btnBrushShape.BackColor = Color.White;
            btnBrushShape.Click += new EventHandler(OnChangeBrushShapeButton);
            btnBrushShape.Size = new System.Drawing.Size(20, 20);
        }

        protected void CreatePaintControls()
        {
            btnPolyButtonPaint = new MyToolButton();
            btnPolyButtonPaint.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PAINTMODE), (int)FantasyMaps.PanelToolBox.GuiMode.PAINT);
            btnPolyButtonPaint.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);

            pctBrushsizePaint = new PictureBox();
            pctBrushsizePaint.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSIZE);
            pctBrushsizePaint.BackColor = Color.Transparent;
            pctBrushsizePaint.Size = new Size(15, 15);

            txtBrushSizePaint = new NumericTextBox();
            txtBrushSizePaint.Text = "20";
            txtBrushSizePaint.Size = new Size(25, 25);

            pnlBrushColor = new PanelChooseColor();
            pnlBrushColor.SetMonoColor();
            pnlBrushColor.Size = new System.Drawing.Size(40, 20);
        }

        /// <summary>
        /// The fog group is hidden when Program.IsClient is set. The free-form group then moves up
        /// from y 220 to y 10, taking the fog group's place.
        /// </summary>
        private void Control_Positioning()
        {
            sep1.Visible = !Program.IsClient;
            sep1.Location = new Point(0,10);
            int y = 10;
            if (sep1.Visible)
            {
                y = 220;
            }

            sep2.Location = new Point(0, y);
        }

        /// <summary>
        /// Shows the section only for CampaignMap canvases and re-runs the layout so the client
        /// check is applied again.
        /// </summary>
        public override void UpdatePanelsVisibility()
        {
            Visible = m_oCurrentCanvas is FantasyMaps.GameSession.CampaignMap;
            Control_Positioning();
        }

        /// <summary>
        /// Copies the map's FogOfWar flag into the toggle, with m_bDisableCallbacks set during the
        /// assignment. Only the Click handler writes FogOfWar back to the map; CheckedChanged here
        /// only swaps the toggle's image.
        /// </summary>
        public override void UpdateDataFromCanvas()
        {
            base.UpdateDataFromCanvas();

            if (GetCanvas() is FantasyMaps.GameSession.CampaignMap)
            {
                FantasyMaps.GameSession.CampaignMap pCamp = (FantasyMaps.GameSession.CampaignMap)GetCanvas();
                m_bDisableCallbacks = true;
                chkFogOfWar.Checked = pCamp.FogOfWar;
                m_bDisableCallbacks = false;

            }
        }

        /// <summary>
        /// Always returns a circular brush with no fade, sized by GetBrushSize. Its colour is
        /// LightGray while the fog paint/erase button is checked, and the chosen paint colour
        /// otherwise.
        /// </summary>
        public override DrawingClasses.D_Brush GetBrushStyle()
        {
            DrawingClasses.D_Brush pBrushStyle = new FantasyMaps.DrawingClasses.D_Brush();
            pBrushStyle.Circular = true;
            pBrushStyle.FadePercent = 0;
            pBrushStyle.Size = GetBrushSize();

            if (btnFogPaintEraseButton.Checked)
            {
                pBrushStyle.ForeColor = Color.LightGray;
            }
            else
            {
                pBrushStyle.ForeColor = pnlBrushColor.GetColor();
            }

            return pBrushStyle;
        }

        /// <summary>
        /// The size box is picked by whether the fog button is checked. With the defaults, fog
        /// painting uses 30 and free-form painting uses 20.
        /// </summary>
        public override int GetBrushSize()
        {
            if (btnFogPaintEraseButton.Checked)
            {
                return txtBrushSize.GetValue();
            }

            return txtBrushSizePaint.GetValue();
        }

        /// <summary>
        /// Each button is checked only when the mode matches it. FOG_PAINT and FOG_ERASE both check
        /// the same two-state button.
        /// </summary>
        public override void NotifyGuiMode(PanelToolBox.GuiMode Mode)
        {
            btnFogPaintEraseButton.Checked = (Mode == PanelToolBox.GuiMode.FOG_PAINT || Mode == PanelToolBox.GuiMode.FOG_ERASE);
            btnRectButton.Checked = (Mode == PanelToolBox.GuiMode.FOG_ERASE_RECT);
            btnPolyButton.Checked = (Mode == PanelToolBox.GuiMode.FOG_ERASE_POLY);

            btnPolyButtonPaint.Checked = (Mode == PanelToolBox.GuiMode.PAINT);
        }

        /// <summary>
        /// Returns true only when the two-state fog button's selected state is FOG_PAINT. Whether
        /// the button is checked is not considered.
        /// </summary>
        public override bool DrawingPaintingMode()
        {
            return (btnFogPaintEraseButton.GetSelectedState() == (int)PanelToolBox.GuiMode.FOG_PAINT);
        }

        #region BUTTONCALLBACKS
        /// <summary>
        /// The reset applies only to a CampaignMap, but the map is redrawn either way.
        /// </summary>
        private void btnResetFOW_Click(object sender, EventArgs e)
        {
            if (m_oCurrentCanvas is CampaignMap)
            {
                CampaignMap pCamp = (CampaignMap)m_oCurrentCanvas;
                pCamp.ResetFogOfWar();
            }

            RedrawMap();
        }

        /// <summary>
        /// Image index 0 shows the on state and index 1 the off state.
        /// </summary>
        private void chkFogOfWar_CheckedChanged(object sender, EventArgs e)
        {
            if (chkFogOfWar.Checked)
            {
                chkFogOfWar.ImageIndex = 0;
            }
            else
            {
                chkFogOfWar.ImageIndex = 1;
            }
        }

        /// <summary>
        /// Stores the toggle's Checked value as the map's FogOfWar, but only on a CampaignMap; the
        /// redraw happens either way.
        /// </summary>
        private void chkFogOfWar_Click(object sender, EventArgs e)
        {
            if (m_oCurrentCanvas is CampaignMap)
            {
                CampaignMap pCamp = (CampaignMap)m_oCurrentCanvas;
                pCamp.FogOfWar = chkFogOfWar.Checked;
            }

            RedrawMap();
        }

        /// <summary>
        /// A checked button shows the square icon and an unchecked one the circle. Invalidate
        /// forces the new image to repaint at once.
        /// </summary>
        private void OnChangeBrushShapeButton(object sender, EventArgs e)
        {
            if (btnBrushShape.Checked)
            {
                btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSQUARE), new Size(15, 15));
            }
            else
            {
                btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHCIRCLE), new Size(15, 15));
            }
            btnBrushShape.Invalidate();
        }

        #endregion

    }
}
