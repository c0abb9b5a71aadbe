/*
 * Edits the fill of the selected D_Generic object: style, size, one or two colors, hatch pattern,
 * and a texture bitmap with alignment and zoom. UpdateDataFromObject copies the object's fill into
 * the controls while m_bLoading is set, then calls UpdateVisibility. Each edit goes through
 * UpdateDataToObject, which sends all fields in one CompleteSetFillData call and reruns
 * UpdateVisibility so the panel follows the newly chosen style. Color, hatch and texture controls
 * share screen slots, and UpdateVisibility decides which set is shown. Bitmap changes and the
 * resize button act on the object directly instead of going through the common write-back.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.DrawingClasses;

namespace FantasyMaps {
    class PanelPropertyFill : PanelPropertySet {
        private GroupBox grpFillTitle;

        private Label lblFillType;
        private Label lblFillColor;
        private Label lblFillSize;
        private Label lblHatchType;

        private ComboBox cmbFillStyle;
        private PanelChooseColor pnlFillColorChoose;
        private NumericTextBox txtFillSize;
        private PanelChooseHatch pnlHatchType;
        private PanelChooseBitmap pnlPreviewBitmap;

        private Label lblTextureOriz;
        private Label lblTextureVert;
        private TextureComboBox cmbTextureOriz;
        private TextureComboBox cmbTextureVert;

        private Button btnResizeTexture;

        public PanelPropertyFill() {
            m_iWidth = 300;

            PropertyPanelId = PropertyPanel_Id.FILL;

            SizeChanged += new EventHandler(PanelPropertyFill_SizeChanged);
        }

        /// <summary>
        /// Positioning fixes the group box at 300x120, but this handler stretches it to the panel's
        /// full size on every resize.
        /// </summary>
        private void PanelPropertyFill_SizeChanged(object sender, EventArgs e) {
            grpFillTitle.Size = Size;
        }

        protected override void CreateControls() {
            grpFillTitle = new GroupBox();
            grpFillTitle.Text = "Fill Configuration";
            grpFillTitle.BackColor = Color.Transparent;

            lblFillType = new Label();
            lblFillType.Text = "Type : ";
            lblFillType.BackColor = Color.Transparent;
            lblFillType.Font = PropertyLabelFont;

            lblFillSize = new Label();
            lblFillSize.Text = "Size : ";
            lblFillSize.BackColor = Color.Transparent;
            lblFillSize.Font = PropertyLabelFont;

            lblFillColor = new Label();
            lblFillColor.Text = "Color : ";
            lblFillColor.BackColor = Color.Transparent;
            lblFillColor.Font = PropertyLabelFont;

            cmbFillStyle = new ComboBox();
            cmbFillStyle.Items.Clear();
            // Item order is the numeric order of DrawingObject.FILL_STYLE. Index and enum are cast
            // into each other in both directions, so the seven entries must stay in step with the
            // enum.
            cmbFillStyle.Items.Add("None");
            cmbFillStyle.Items.Add("Solid");
            cmbFillStyle.Items.Add("Hatched");
            cmbFillStyle.Items.Add("Faded");
            cmbFillStyle.Items.Add("Textured");
            cmbFillStyle.Items.Add("Hex Grid");
            cmbFillStyle.Items.Add("Square Grid");
   
            cmbFillStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFillStyle.SelectedIndexChanged += new EventHandler(FillStyleChanged);

            txtFillSize = new NumericTextBox();
            txtFillSize.TextChanged += new EventHandler(PropertyChanged);

            // Color changes arrive through the FillColorChanged callback, which also recolors the
            // hatch preview.
            pnlFillColorChoose = new PanelChooseColor(FillColorChanged);

            lblHatchType = new Label();
            lblHatchType.Text = "Hatch : ";
            lblHatchType.BackColor = Color.Transparent;
            lblHatchType.Font = PropertyLabelFont;

            grpFillTitle.Controls.Add(lblFillType);
            grpFillTitle.Controls.Add(lblFillSize);
            grpFillTitle.Controls.Add(lblFillColor);
            grpFillTitle.Controls.Add(cmbFillStyle);
            grpFillTitle.Controls.Add(txtFillSize);
            grpFillTitle.Controls.Add(pnlFillColorChoose);
            grpFillTitle.Controls.Add(pnlPreviewBitmap);

            pnlPreviewBitmap = new PanelChooseBitmap(BackBitmapChanged);

            lblTextureOriz = new Label();
            lblTextureOriz.Text = "H Alilgn : ";
            lblTextureOriz.BackColor = Color.Transparent;
            lblTextureOriz.Font = PropertyLabelFont;

            lblTextureVert = new Label();
            lblTextureVert.Text = "V Alilgn : ";
            lblTextureVert.BackColor = Color.Transparent;
            lblTextureVert.Font = PropertyLabelFont;

            cmbTextureOriz = new TextureComboBox();
            // Both alignment boxes use the common handler; their values are read back with
            // GetTextureAlignType when saving.
            cmbTextureOriz.SelectedIndexChanged += new EventHandler(PropertyChanged);

            cmbTextureVert = new TextureComboBox();
            cmbTextureVert.SelectedIndexChanged += new EventHandler(PropertyChanged);

            btnResizeTexture = new Button();
            btnResizeTexture.Text = "Resize";
            btnResizeTexture.FlatStyle = FlatStyle.Flat;
            btnResizeTexture.Click += new EventHandler(btnResizeTexture_Click);

            grpFillTitle.Controls.Add(pnlPreviewBitmap);
            grpFillTitle.Controls.Add(lblTextureOriz);
            grpFillTitle.Controls.Add(lblTextureVert);
            grpFillTitle.Controls.Add(cmbTextureOriz);
            grpFillTitle.Controls.Add(cmbTextureVert);

            grpFillTitle.Controls.Add(btnResizeTexture);

            pnlHatchType = new PanelChooseHatch(HatchTypeChanged);

            grpFillTitle.Controls.Add(lblHatchType);
            grpFillTitle.Controls.Add(pnlHatchType);
            
            Controls.Add(grpFillTitle);

            Positioning();
        }

        /// <summary>
        /// Asks for confirmation first: only Yes resizes the texture to the object's current
        /// dimensions and redraws, and No leaves everything unchanged.
        /// </summary>
        void btnResizeTexture_Click(object sender, EventArgs e) {
            D_Generic objReference = GetObject();
            if (objReference == null)
                return;

            DialogResult resp = MessageBox.Show("Are you really sure to Resize texture to object dimension?", "Texture Resize", MessageBoxButtons.YesNo);
            if (resp == DialogResult.Yes) {
                objReference.ResizeTextureToCurrentDim();
                RedrawMap();
            }
        }

        /// <summary>
        /// Applies the chosen bitmap and its zoom directly with SetTexture rather than through
        /// UpdateDataToObject. It has no m_bLoading check and does not resend the other fill
        /// fields.
        /// </summary>
        void BackBitmapChanged() {
            D_Generic objReference = GetObject();
            if (objReference == null)
                return;

            objReference.SetTexture(pnlPreviewBitmap.GetBitmap(), pnlPreviewBitmap.ZoomFactor);
            RedrawMap();
        }

        /// <summary>
        /// The start color becomes the hatch foreground and the end color its background, matching
        /// how UpdateDataFromObject loads the hatch preview.
        /// </summary>
        void FillColorChanged() {
            pnlHatchType.SetBackColor(pnlFillColorChoose.GetColorEnd());
            pnlHatchType.SetForeColor(pnlFillColorChoose.GetColorStart());

            PropertyChanged(null, null);
        }

        /// <summary>
        /// Switches the color picker to two colors, because the hatch draws with both a foreground
        /// and a background color, then writes and redraws.
        /// </summary>
        void HatchTypeChanged() {
            D_Generic objReference = GetObject();
            if (objReference == null)
                return;

            pnlFillColorChoose.SetEnableBiColor(true);

            UpdateDataToObject();
            RedrawMap();
        }

        void FillStyleChanged(object sender, EventArgs e) {
            PropertyChanged(null, null);
        }

        /// <summary>
        /// Redraws even when UpdateDataToObject skipped the write, whether during loading or with
        /// no object.
        /// </summary>
        private void PropertyChanged(object sender, EventArgs e) {
            UpdateDataToObject();
            RedrawMap();
        }

        /// <summary>
        /// Rows are 20 pixels apart from y=20. The color picker and horizontal texture alignment
        /// share the third row, and the hatch and vertical alignment share the fourth.
        /// UpdateVisibility never shows both of a pair, because the color row is hidden for Texture
        /// and the hatch shows only for Hatched. The bitmap preview fills a 90x90 square at x=180
        /// beside the rows.
        /// </summary>
        private void Positioning() {
            grpFillTitle.Size = new Size(300, 120);
            grpFillTitle.Location = new Point(0, 0);

            int posY = 20;

            lblFillType.Location = new Point(10, posY);
            lblFillType.Size = new Size(60, 20);

            cmbFillStyle.Location = new Point(70, posY);
            cmbFillStyle.Size = new Size(100, 20);

            pnlPreviewBitmap.Location = new Point(180, posY);
            pnlPreviewBitmap.Size = new Size(90, 90);

            posY += 20;
            lblFillSize.Location = new Point(10, posY);
            lblFillSize.Size = new Size(60, 20);

            txtFillSize.Location = new Point(70, posY);
            txtFillSize.Size = new Size(100, 20);

            posY += 20;
            lblFillColor.Location = new Point(10, posY);
            lblFillColor.Size = new Size(60, 20);

            pnlFillColorChoose.Location = new Point(70, posY);
            pnlFillColorChoose.Size = new Size(100, 20);

            lblTextureOriz.Location = new Point(10, posY);
            lblTextureOriz.Size = new Size(60, 20);

            cmbTextureOriz.Location = new Point(70, posY);
            cmbTextureOriz.Size = new Size(100, 20);

            posY += 20;
            lblHatchType.Location = new Point(10, posY);
            lblHatchType.Size = new Size(60, 20);

            pnlHatchType.Location = new Point(70, posY);
            pnlHatchType.Size = new Size(100, 20);

            lblTextureVert.Location = new Point(10, posY);
            lblTextureVert.Size = new Size(60, 20);

            cmbTextureVert.Location = new Point(70, posY);
            cmbTextureVert.Size = new Size(100, 20);

            posY += 20;
            btnResizeTexture.Location = new Point(70, posY);
            btnResizeTexture.Size = new Size(100, 25);
        }

        /// <summary>
        /// Driven by the style stored on the object, not by the combo box, so it must run after the
        /// object has been written or read.
        /// </summary>
        void UpdateVisibility() {
            D_Generic objRefer = GetObject();
            if (objRefer == null)
                return;

            bool hatched = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Hatched);

            lblHatchType.Visible = hatched;
            pnlHatchType.Visible = hatched;

            bool texture = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);

            pnlPreviewBitmap.Visible = texture;
            lblTextureOriz.Visible = texture;
            lblTextureVert.Visible = texture;
            cmbTextureOriz.Visible = texture;
            cmbTextureVert.Visible = texture;

            // Resets the picker to one color first, then re-enables fade for Shaded or a second
            // color for Hatched; every other style stays single-colored.
            pnlFillColorChoose.SetMonoColor();
            if (objRefer.FillStyle == DrawingObject.FILL_STYLE.Shaded)
                pnlFillColorChoose.SetEnableFade(true);

            if (hatched)
                pnlFillColorChoose.SetEnableBiColor(true);

            // The color row is hidden for None and for Texture and shown for every other style.
            lblFillColor.Visible = (objRefer.FillStyle != DrawingObject.FILL_STYLE.None) && (objRefer.FillStyle != DrawingObject.FILL_STYLE.Texture);
            pnlFillColorChoose.Visible = (objRefer.FillStyle != DrawingObject.FILL_STYLE.None) && (objRefer.FillStyle != DrawingObject.FILL_STYLE.Texture);

            pnlHatchType.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Hatched);
            lblHatchType.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Hatched);

            lblTextureOriz.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);
            lblTextureVert.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);
            pnlPreviewBitmap.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);
            cmbTextureOriz.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);
            cmbTextureVert.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);

            // The resize button appears only for textured fills.
            btnResizeTexture.Visible = (objRefer.FillStyle == DrawingObject.FILL_STYLE.Texture);
        }

        private D_Generic GetObject() {
            if (m_pObjReference == null)
                return null;

            if (m_pObjReference is D_Generic)
                return (D_Generic)m_pObjReference;

            return null;
        }

        protected override void UpdateDataToObject() {
            D_Generic objReference = GetObject();
            if (objReference == null)
                return;

            if (m_bLoading)
                return;

            base.UpdateDataToObject();

            DrawingObject.FILL_STYLE fillStyle = (DrawingObject.FILL_STYLE)cmbFillStyle.SelectedIndex;

            // Solid fills send the start color as both ends, so any end color left in the picker
            // is ignored. Example: with start red and end blue, Solid sends red and red, while
            // Hatched sends red and blue.
            Color colEnd = pnlFillColorChoose.GetColorStart();
            if (fillStyle != DrawingObject.FILL_STYLE.Solid)
                colEnd = pnlFillColorChoose.GetColorEnd(); //Mono Color => Fill Style Solid

            // Vertical alignment comes before horizontal in this call, and every field is resent
            // on each edit.
            objReference.CompleteSetFillData(fillStyle, 
                txtFillSize.GetValue(), pnlFillColorChoose.GetColorStart(), colEnd,
                cmbTextureVert.GetTextureAlignType(), cmbTextureOriz.GetTextureAlignType(),
                pnlHatchType.GetHatchStyle(), pnlPreviewBitmap.ZoomFactor);

            // Re-evaluated after the write so that switching style in the combo box immediately
            // shows the matching controls.
            UpdateVisibility();
        }

        public override void UpdateDataFromObject() {
            D_Generic objRefer = GetObject();
            // With no D_Generic, the controls keep whatever the previous object loaded.
            if (objRefer == null)
                return;

            m_bLoading = true;

            grpFillTitle.Enabled = true;

            // These casts reverse the ones in UpdateDataToObject.
            cmbFillStyle.SelectedIndex = (int)objRefer.FillStyle;
            txtFillSize.Text = objRefer.FillSize.ToString();

            pnlFillColorChoose.SetColorStart(objRefer.GetBackColorStart());
            pnlFillColorChoose.SetColorEnd(objRefer.GetBackColorEnd());

            // The hatch preview takes the same start and end back colors as the color picker,
            // start as foreground and end as background.
            pnlHatchType.SetForeColor(objRefer.GetBackColorStart());
            pnlHatchType.SetBackColor(objRefer.GetBackColorEnd());
            pnlHatchType.SetHatchStyle(objRefer.FillHatchStyle);

            cmbTextureOriz.SetTextureAlignType(objRefer.GetTextureHAlign());
            cmbTextureVert.SetTextureAlignType(objRefer.GetTextureVAlign());
            pnlPreviewBitmap.SetBitmap(objRefer.GetTexture());
            pnlPreviewBitmap.ZoomFactor = objRefer.TextureZoom;

            // Runs while m_bLoading is still set; it reads only the object, so the flag does not
            // affect it.
            UpdateVisibility();

            m_bLoading = false;
        }
    }
}
