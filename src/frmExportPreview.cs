/*
 * Shows a scaled preview of a canvas export and saves the full-size image as PNG. SetCanvas stores
 * the canvas, builds the panel background and calls UpdateFinalBitmap. That method renders the
 * canvas at full size with the layers picked by the two check boxes, stamps a watermark when
 * unregistered, and shrinks a copy to fit the panel. Each check box change re-runs that render,
 * and the panel's Paint handler draws the shrunken copy centred over the background. Saving writes
 * the full-size bitmap, not the preview.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using FantasyMaps.MapClasses;
using FantasyMaps.Filters;

namespace FantasyMaps
{
    public partial class frmExportPreview : Form
    {
        /// <summary>
        /// Set by SetCanvas; UpdateFinalBitmap reads it without a null check, so SetCanvas must run
        /// before either check box changes.
        /// </summary>
        private Canvas m_pCurrentCanvas;
        /// <summary>
        /// Full-size render that is saved; replaced on each UpdateFinalBitmap call.
        /// </summary>
        private Bitmap m_bmpFinalBitmap;
        /// <summary>
        /// Fit-to-panel copy of the full-size render, drawn by panel1_Paint.
        /// </summary>
        private Bitmap m_bmpPreviewBitmap;
        private Bitmap m_bmpBackground;

        public frmExportPreview()
        {
            InitializeComponent();
        }
        public void SetCanvas(Canvas c)
        {
            // Built once per canvas at panel size, so it fills the area around a preview smaller
            // than the panel.
            m_bmpBackground = F_GenericFilter.CreateTexture(MainForm.GetImage(MainForm.ExeIcons.ICON_TRANSPARENT), panel1.Size);
            m_pCurrentCanvas = c;
            this.UpdateFinalBitmap();
        }
        private void UpdateFinalBitmap()
        {
            if (m_bmpFinalBitmap!=null)
            {
                // The old render is disposed before it is replaced, because every check box change
                // builds a new full-size bitmap.
                m_bmpFinalBitmap.Dispose();
                m_bmpFinalBitmap = null;
            }

            m_bmpFinalBitmap = new Bitmap(m_pCurrentCanvas.GetWidth(), m_pCurrentCanvas.GetHeight());
            // The two check boxes pick which optional layers go into the render; the last argument
            // is always false here.
            m_pCurrentCanvas.ExportTo(m_bmpFinalBitmap, chkDMLayers.Checked, chkLights.Checked, false);

            // check registration
            if (!Registration.Registered)
            {
                Graphics g = Graphics.FromImage(m_bmpFinalBitmap);
                Font fontUNRegistered = new Font("Arial", 18.0F, FontStyle.Italic);
                Brush brushUNRegistered = new SolidBrush(Color.FromArgb(180, Color.Black));

                // Stamps go on a grid every 100 px across and 200 px down; an 880 x 400 map gets x
                // = 0..800 (9 columns) by y = 0 and 200 (2 rows), 18 stamps.
                for (int x = 0; x < m_bmpFinalBitmap.Width; x += 100)
                    for (int y = 0; y < m_bmpFinalBitmap.Height; y += 200)
                    {
                        // Each stamp moves the origin to its grid point, turns it 45 degrees
                        // counter-clockwise and draws at (-100, 100) in that turned space.
                        // ResetTransform makes the next translation start from the identity
                        // instead of adding onto this one.
                        g.TranslateTransform(x, y);
                        g.RotateTransform(-45.0f);
                        StringFormat stringFormat = new StringFormat();
                        g.DrawString("Unregistered\nVersion", fontUNRegistered, brushUNRegistered, -100, 100, stringFormat);
                        g.ResetTransform();
                    }

                g.Dispose();
                g = null;
            }

            // create screen one if map widther than panel widthj
            int WidthPreview = m_bmpFinalBitmap.Width;
            int HeightPreview = m_bmpFinalBitmap.Height;

            // This fits the preview inside the panel while keeping the aspect ratio, clamping the
            // width first and then the resulting height; maps already smaller are not enlarged.
            // For 880 x 400 in a 440 x 367 panel, the width becomes 440 and the height 400*440/880
            // = 200, which already fits. For 300 x 734 the width check is skipped, and the height
            // check gives 300*367/734 = 150 by 367.
            if (m_bmpFinalBitmap.Size.Width > panel1.Width)
            {
                WidthPreview = panel1.Width;
                HeightPreview = (int)((m_bmpFinalBitmap.Size.Height * 1.0) * panel1.Width / (float)(m_bmpFinalBitmap.Size.Width));
            }
            if (HeightPreview > panel1.Size.Height)
            {
                WidthPreview = (int)((WidthPreview * 1.0) * panel1.Size.Height / (float)(HeightPreview));
                HeightPreview = panel1.Size.Height;
            }

            // create preview bitmap
            m_bmpPreviewBitmap = new Bitmap(m_bmpFinalBitmap, new Size(WidthPreview, HeightPreview));
            this.panel1.Invalidate();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export needs a canvas; the render is rebuilt here only if none exists yet.
            if (m_pCurrentCanvas == null) return;
            if (m_bmpFinalBitmap == null) this.UpdateFinalBitmap();
            if (m_bmpFinalBitmap == null) return;

            // The overwrite question is asked here because the save dialog has OverwritePrompt
            // off, so typed and chosen paths are checked the same way.
            if (File.Exists(txtFilename.Text))
            {
                DialogResult dlgResult = MessageBox.Show("File already Exists: overwrite?", "File overwrite", MessageBoxButtons.YesNo);
                if (dlgResult == DialogResult.No)
                    return;
            }
            try
            {
                // This always writes PNG data, whatever extension the name has. Any failure, such
                // as an empty or bad path, is shown as the full exception text.
                m_bmpFinalBitmap.Save(txtFilename.Text, ImageFormat.Png);
                MessageBox.Show("Map has been succesfully exported.", "Export Success!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnChooseFile_Click(object sender, EventArgs e)
        {
            // create file dialog

            SaveFileDialog saveDlg = new SaveFileDialog();

            saveDlg.Filter = "PNG file (*.png)|*.png";
            saveDlg.FilterIndex = 1;
            saveDlg.RestoreDirectory = true;
            saveDlg.OverwritePrompt = false;

            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                txtFilename.Text = saveDlg.FileName;
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if ((m_bmpPreviewBitmap != null) && (m_bmpBackground!=null))
            {
                e.Graphics.DrawImage(m_bmpBackground,new Point(0,0));
                // The preview is centred in the panel; a 440 x 200 preview in a 440 x 367 panel is
                // drawn at (0, 83).
                e.Graphics.DrawImage(m_bmpPreviewBitmap, (panel1.Width - m_bmpPreviewBitmap.Width) / 2, (panel1.Height - m_bmpPreviewBitmap.Height) / 2);
            }
        }

        private void chkDMLayers_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFinalBitmap();
        }

        private void chkLights_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFinalBitmap();
        }

        /// <summary>
        /// No code is needed here, because the button's DialogResult of OK closes the form when it
        /// was opened with ShowDialog.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
        }
    }
}
