/*
 * Builds the side panel of drawing tools shown while a map is edited in objects mode: shape,
 * image, text and grid tools, free-hand paint and erase with their brush settings, and light
 * insertion. Tool buttons send choices to the inherited ButtonStateChanged, and the owner pushes
 * the active mode back through NotifyGuiMode, which checks whichever button owns that mode. Brush
 * settings are read on demand through GetBrushStyle and GetBrushSize, and walls take their look
 * from the kept wall dialog through ApplyWallConfiguration. The embedded-object slider writes to
 * the canvas only from its Click handler, while UpdateDataFromCanvas loads its value with
 * m_bDisableCallbacks raised.
 */
using System.Drawing;
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using FantasyMaps.Utility;
using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelToolBoxMapObjects : PanelToolBoxGeneric
    {
        #region Controls
        private VerticalSeparator sep1;

        /// <summary>
        /// Each tool button cycles through the GuiMode states given to it with AddState, and the
        /// test for it in NotifyGuiMode must name the same states, or the button will not show as
        /// checked for a mode it can choose.
        /// </summary>
        private MyToolButton btnLineButton;
        private MyToolButton btnBrancheButton;
        private MyToolButton btnRectButton;
        private MyToolButton btnPolyButton;
        private MyToolButton btnPolyModifyButton;

        private MyToolButton btnImageButton;
        private MyToolButton btnTextButton;
        private MyToolButton btnEllipseButton;
        private MyToolButton btnPaintButton;
        private MyToolButton btnEraseButton;
        private MyToolButton btnGridButton;

        private VerticalSeparator sep2;
        
        private PictureBox pctBrushsize;
        private PictureBox pctBrushfade;

        /// <summary>
        /// Colour of painted strokes; GetBrushStyle uses its start colour as the brush fore colour.
        /// </summary>
        private PanelChooseColor pnlBrushColor;
        private NumericTextBox txtBrushSize;
        private NumericTextBox txtBrushFade;
        /// <summary>
        /// Checked means a square brush and unchecked a circular one; GetBrushStyle inverts it into
        /// D_Brush.Circular.
        /// </summary>
        private CheckBox btnBrushShape;

        protected frmWallConfiguration frmWallConfig;
        private Button btnWallConfig;

        private VerticalSeparator sep3;
        /// <summary>
        /// Toggles drawing of embedded objects on the canvas; its value reaches the canvas only in
        /// the Click handler, not on CheckedChanged.
        /// </summary>
        private SliderCtrl chkShowLights;
        private Label lblShoeEmbeddedLights;
        private MyToolButton btnInsertLight;
        #endregion

        public PanelToolBoxMapObjects(PanelToolBox parentPanel)
            : base(parentPanel)
        {
            // The wall dialog is built once and kept, so the wall template chosen in it lasts
            // across calls to ApplyWallConfiguration.
            frmWallConfig = new frmWallConfiguration();

            // Controls must exist before Resize is hooked, because the handler moves every one of
            // them; m_bDisableCallbacks is cleared only once all controls are built.
            CreateControls();
            Resize += PanelToolBoxMapObjects_Resize;
            m_bDisableCallbacks = false;
        }

        void PanelToolBoxMapObjects_Resize(object sender, EventArgs e)
        {
            // Layout uses fixed pixel offsets, so it is simply redone in full on each resize.
            Control_Positioning();
        }

        public override void UpdateDataFromCanvas()
        {
            base.UpdateDataFromCanvas();

            Canvas pCanvas = GetCanvas();
            // With no canvas the slider keeps its last value.
            if (pCanvas != null)
            {
                // Raised around the assignment so handlers that test m_bDisableCallbacks ignore
                // this load from the canvas.
                m_bDisableCallbacks = true;
                chkShowLights.Checked = GetCanvas().ShowEmbeddedObjects;
                m_bDisableCallbacks = false;
            }
        }

        private void CreateControls()
        {
            // Controls are created group by group (objects, free hand, lights); none is placed
            // until Control_Positioning runs at the end.
            sep1 = new VerticalSeparator("Objects");
            Controls.Add(sep1);

            btnLineButton = new MyToolButton();
            btnLineButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_LINE), (int)PanelToolBox.GuiMode.LINE);
            btnLineButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_LINE_FILLED), (int)PanelToolBox.GuiMode.LINE_FILLED);
            // Every tool button's StateChanged goes to the inherited ButtonStateChanged, the
            // panel's one path for reporting a tool choice.
            btnLineButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnLineButton);

            btnBrancheButton = new MyToolButton();
            btnBrancheButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_BRANCHES), (int)PanelToolBox.GuiMode.BRANCHES);
            btnBrancheButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_BRANCHES_FILLED), (int)PanelToolBox.GuiMode.BRANCHES_FILLED);
            btnBrancheButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnBrancheButton);

            btnRectButton = new MyToolButton();
            btnRectButton.Appearance = Appearance.Button;
            btnRectButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_RECTANGLE), (int)PanelToolBox.GuiMode.RECT);
            btnRectButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnRectButton);

            btnPolyButton = new MyToolButton();
            btnPolyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY), (int)PanelToolBox.GuiMode.POLY);
            btnPolyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_FILLED), (int)PanelToolBox.GuiMode.POLY_FILLED);
            btnPolyButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnPolyButton);

            btnPolyModifyButton = new MyToolButton();
            btnPolyModifyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_ADD), (int)PanelToolBox.GuiMode.POLY_ADD);
            btnPolyModifyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_DEL), (int)PanelToolBox.GuiMode.POLY_DEL);
            // Three states on one button: adding, deleting and continuing polygon points.
            btnPolyModifyButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_CONT), (int)PanelToolBox.GuiMode.POLY_CONT);
            btnPolyModifyButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnPolyModifyButton);

            btnImageButton = new MyToolButton();
            btnImageButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_IMAGE), (int)PanelToolBox.GuiMode.IMAGE);
            btnImageButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_IMAGE_GRID), (int)PanelToolBox.GuiMode.IMAGE_GRID);
            btnImageButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnImageButton);

            btnTextButton = new MyToolButton();
            btnTextButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_TEXT), (int)PanelToolBox.GuiMode.TEXT);
            btnTextButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnTextButton);

            btnEllipseButton = new MyToolButton();
            btnEllipseButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_ELLIPSE), (int)PanelToolBox.GuiMode.ELLIPSE);
            btnEllipseButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PIE), (int)PanelToolBox.GuiMode.PIE);
            btnEllipseButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnEllipseButton);

            btnGridButton = new MyToolButton();
            btnGridButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_GRID), (int)PanelToolBox.GuiMode.GRID);
            btnGridButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnGridButton);

            // Opens the wall dialog; its icon is lit while the wall tool is chosen.
            btnWallConfig = new Button();
            // Starts with the off icon; NotifyGuiMode replaces the image whenever the mode is
            // reported.
            btnWallConfig.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_CONFIG_OFF);
            btnWallConfig.Size = new Size(45, 45);
            btnWallConfig.Click += (s, e) => frmWallConfig.ShowDialog();
            this.Controls.Add(btnWallConfig);

            sep2 = new VerticalSeparator("Free Hand");
            Controls.Add(sep2);

            btnPaintButton = new MyToolButton();
            btnPaintButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PAINTRENDERMODE), (int)PanelToolBox.GuiMode.PAINT_RENDER);
            btnPaintButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PAINTMODE), (int)PanelToolBox.GuiMode.PAINT);
            btnPaintButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnPaintButton);

            btnEraseButton = new MyToolButton();
            btnEraseButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_ERASEMODE), (int)PanelToolBox.GuiMode.ERASE);
            btnEraseButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnEraseButton);

            pctBrushfade = new PictureBox();
            pctBrushfade.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHFADE);
            pctBrushfade.BackColor = Color.Transparent;
            Controls.Add(pctBrushfade);

            txtBrushFade = new NumericTextBox();
            // Fade starts at 0 and size at 30; both are read only when GetBrushStyle or
            // GetBrushSize is called, so no change handler is needed.
            txtBrushFade.Text = "0";
            Controls.Add(txtBrushFade);

            pctBrushsize = new PictureBox();
            pctBrushsize.Image = MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSIZE);
            pctBrushsize.BackColor = Color.Transparent;
            Controls.Add(pctBrushsize);

            txtBrushSize = new NumericTextBox();
            txtBrushSize.Text = "30";
            Controls.Add(txtBrushSize);

            pnlBrushColor = new PanelChooseColor();
            pnlBrushColor.SetMonoColor();
            this.Controls.Add(pnlBrushColor);

            btnBrushShape = new CheckBox();
            btnBrushShape.Appearance = Appearance.Button;
            // Scaled to 15 by 15 to fit the 20 by 20 button; the unchecked state starts with the
            // circle icon, matching Circular = true.
            btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHCIRCLE), new Size(15, 15));
            btnBrushShape.BackColor = Color.White;
            btnBrushShape.Click += OnChangeBrushShapeButton;
            Controls.Add(btnBrushShape);

            sep3 = new VerticalSeparator("Lights");
            Controls.Add(sep3);

            btnInsertLight = new MyToolButton();
            // The rectangle and pie icons are reused, but the states are RECT_LIGHT, CIRCLE_LIGHT
            // and CONE_LIGHT, so NotifyGuiMode checks this button and not the rectangle or ellipse
            // button.
            btnInsertLight.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_RECTANGLE), (int)PanelToolBox.GuiMode.RECT_LIGHT);
            btnInsertLight.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_CIRCLE), (int)PanelToolBox.GuiMode.CIRCLE_LIGHT);
            btnInsertLight.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PIE), (int)PanelToolBox.GuiMode.CONE_LIGHT);
            btnInsertLight.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            this.Controls.Add(btnInsertLight);

            //- Show Embedded Objects Check Box ------------------------------
            chkShowLights = new SliderCtrl();
            // CheckedChanged only swaps the slider's image, while Click writes to the canvas and
            // redraws.
            chkShowLights.CheckedChanged += chkShowEmbeddedLights_CheckedChanged;
            chkShowLights.Click += chkShowEmbeddedLights_Click;
            // Starts on, which the CheckedChanged handler shows with image index 0.
            chkShowLights.Checked = true;
            this.Controls.Add(chkShowLights);

            lblShoeEmbeddedLights = new Label();
            lblShoeEmbeddedLights.Text = "Show";
            this.Controls.Add(lblShoeEmbeddedLights);

            Control_Positioning();
        }

        private void Control_Positioning()
        {
            // Rows run down from y = 10 in two columns at x = 5 and x = 60, each button row adding
            // 50: sep1 at 10, button rows at 45, 95, 145, 195, the grid row at 245, sep2 at 305
            // and the paint row at 340.
            int curY = 10;
            int child_1 = 5;
            int child_2 = 60;

            sep1.Location = new Point(0, curY); curY += 35;
            btnLineButton.Location = new Point(child_1, curY);
            btnRectButton.Location = new Point(child_2, curY); curY += 50;
            btnPolyButton.Location = new Point(child_1, curY);
            btnBrancheButton.Location = new Point(child_2, curY); curY += 50;
            btnPolyModifyButton.Location = new Point(child_1, curY);
            btnEllipseButton.Location = new Point(child_2, curY); curY += 50;
            btnTextButton.Location = new Point(child_1, curY);
            btnImageButton.Location = new Point(child_2, curY); curY += 50;
            // The grid button shares its row with the wall configuration button, and the extra 10
            // pixels leave room before the "Free Hand" separator.
            btnGridButton.Location = new Point(child_1, curY);
            btnWallConfig.Location = new Point(child_2, curY); curY += 60;

            sep2.Location = new Point(0, curY); curY += 35;
            btnPaintButton.Location = new Point(child_1, curY);
            btnEraseButton.Location = new Point(child_2, curY); curY += 60;

            // Brush row at y = 400: fade icon and box at x 5 and 25, size icon and box at x 60 and
            // 78; the icons sit 2 pixels lower to line up with the boxes.
            pctBrushfade.Size = new Size(15, 15); pctBrushfade.Location = new Point(5, curY + 2);
            txtBrushFade.Size = new Size(25, 25); txtBrushFade.Location = new Point(25, curY);
            pctBrushsize.Size = new Size(15, 15); pctBrushsize.Location = new Point(60, curY + 2);
            txtBrushSize.Size = new Size(25, 25); txtBrushSize.Location = new Point(78, curY); curY += 30;

            // Colour panel and shape button share the row at y = 430, set 15 and 5 pixels into
            // their columns.
            pnlBrushColor.Location = new Point(child_1 + 15, curY);
            pnlBrushColor.Size = new Size(40, 20);
            btnBrushShape.Size = new Size(20, 20);
            btnBrushShape.Location = new Point(child_2 + 5, curY); curY += 40;

            sep3.Location = new Point(0, curY); curY += 35;
            Size szChBxEmbdObjs = new Size(40, 17);
            // The lights group starts at y = 505: the label at 510 and the slider at 530 in the
            // left column, beside the insert-light button at 505 in the right column.
            chkShowLights.Location = new Point(child_1, curY + 25); chkShowLights.Size = szChBxEmbdObjs;
            lblShoeEmbeddedLights.Location = new Point(child_1, curY + 5);
            lblShoeEmbeddedLights.Size = new Size(100, 60);
            btnInsertLight.Location = new Point(child_2, curY);
        }
        public override void UpdatePanelsVisibility()
        {
            // Shown only for a Map canvas in OBJECTS edit mode; any other canvas type or mode
            // hides the panel.
            Visible = m_oCurrentCanvas is Map && m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.OBJECTS;
        }

        public void ApplyWallConfiguration(D_Wall wall)
        {
            // Changes the given wall in place, copying only drawing properties from the dialog's
            // template, so whatever was last chosen in the dialog applies.
            wall.CopyDrawingProperties(frmWallConfig.GetWallTemplate());
        }

        public override D_Brush GetBrushStyle()
        {
            // A new D_Brush is built on each call, so a caller holds the settings as they were at
            // that moment and later control edits do not reach it.
            D_Brush brush = new D_Brush();
            brush.Circular = !btnBrushShape.Checked;
            brush.FadePercent = txtBrushFade.GetValue();
            brush.Size = GetBrushSize();
            brush.ForeColor = pnlBrushColor.GetColorStart();

            return brush;
        }

        public override int GetBrushSize()
        {
            return txtBrushSize.GetValue();
        }

        public override bool DrawingPaintingMode()
        {
            // True for both PAINT and PAINT_RENDER, since the paint button holds both states and
            // NotifyGuiMode checks it for either.
            return btnPaintButton.Checked;
        }

        private void chkShowEmbeddedLights_CheckedChanged(object sender, EventArgs e)
        {
            // Index 0 while shown, 1 while hidden.
            if (chkShowLights.Checked == true)
            {
                chkShowLights.ImageIndex = 0;
            }
            else
            {
                chkShowLights.ImageIndex = 1;
            }
        }

        private void OnChangeBrushShapeButton(object sender, EventArgs e)
        {
            // The icon is picked from Checked as it stands when Click runs, so it matches the
            // shape GetBrushStyle reports; a fresh 15 by 15 bitmap is made each time.
            if (btnBrushShape.Checked == true)
            {
                btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHSQUARE), new Size(15, 15));
            }
            else
            {
                btnBrushShape.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_BRUSHCIRCLE), new Size(15, 15));
            }
            btnBrushShape.Invalidate();
        }

        private void chkShowEmbeddedLights_Click(object sender, EventArgs e)
        {
            // Takes the slider's state after the click and redraws so embedded objects appear or
            // vanish at once.
            m_oCurrentCanvas.ShowEmbeddedObjects = chkShowLights.Checked;
            RedrawMap();
        }

        /// <summary>
        /// Each button is checked exactly when Mode is one of the states it was given in
        /// CreateControls; no mode belongs to two buttons, so at most one is checked and all others
        /// are cleared.
        /// </summary>
        public override void NotifyGuiMode(PanelToolBox.GuiMode Mode)
        {
            // Objects
            btnLineButton.Checked = Mode == PanelToolBox.GuiMode.LINE || Mode == PanelToolBox.GuiMode.LINE_FILLED;
            btnBrancheButton.Checked = Mode == PanelToolBox.GuiMode.BRANCHES || Mode == PanelToolBox.GuiMode.BRANCHES_FILLED;
            btnRectButton.Checked = (Mode == PanelToolBox.GuiMode.RECT);
            btnPolyButton.Checked = Mode == PanelToolBox.GuiMode.POLY || Mode == PanelToolBox.GuiMode.POLY_FILLED;
            btnPolyModifyButton.Checked = Mode == PanelToolBox.GuiMode.POLY_ADD || Mode == PanelToolBox.GuiMode.POLY_DEL || Mode == PanelToolBox.GuiMode.POLY_CONT;
            btnImageButton.Checked = Mode == PanelToolBox.GuiMode.IMAGE || Mode == PanelToolBox.GuiMode.IMAGE_GRID;
            btnTextButton.Checked = (Mode == PanelToolBox.GuiMode.TEXT);
            btnEllipseButton.Checked = Mode == PanelToolBox.GuiMode.ELLIPSE || Mode == PanelToolBox.GuiMode.PIE;
            btnPaintButton.Checked = Mode == PanelToolBox.GuiMode.PAINT || Mode == PanelToolBox.GuiMode.PAINT_RENDER;
            btnEraseButton.Checked = (Mode == PanelToolBox.GuiMode.ERASE);
            btnGridButton.Checked = (Mode == PanelToolBox.GuiMode.GRID);
            // The wall configuration button shows image 31 while the mode is POLY_FILLED and image
            // 30 for any other mode.
            btnWallConfig.Image = MainForm.GetImage(Mode == PanelToolBox.GuiMode.POLY_FILLED ? 31 : 30);
            btnInsertLight.Checked = Mode == PanelToolBox.GuiMode.RECT_LIGHT || Mode == PanelToolBox.GuiMode.CIRCLE_LIGHT || Mode == PanelToolBox.GuiMode.CONE_LIGHT;
        }
    }
}
