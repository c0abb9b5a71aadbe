using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Brightness and contrast adjustment of a texture, with a preview. Both sliders run from
    /// -100 to 100; 0 leaves the image as it is.
    /// </summary>
    public partial class frmImageAdjust : Form
    {
        private Bitmap m_oSourceBitmap;
        private Bitmap m_oPreviewSource;

        public frmImageAdjust()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps a copy of the bitmap; the preview works on a copy scaled to the preview box.
        /// </summary>
        public void SetBitmap(Bitmap b)
        {
            m_oSourceBitmap = new Bitmap(b);

            float fScale = Math.Min(1.0f, Math.Min((float)pctPreview.ClientSize.Width / b.Width, (float)pctPreview.ClientSize.Height / b.Height));
            m_oPreviewSource = new Bitmap(b, new Size(Math.Max(1, (int)(b.Width * fScale)), Math.Max(1, (int)(b.Height * fScale))));

            UpdatePreview();
        }

        /// <summary>
        /// A new bitmap: the full-size source with the current slider values applied.
        /// </summary>
        public Bitmap GetAdjustedBitmap()
        {
            return AdjustBitmap(m_oSourceBitmap, trkBrightness.Value, trkContrast.Value);
        }

        /// <summary>
        /// Contrast scales each colour channel around mid grey by (100 + contrast) / 100, then
        /// brightness adds brightness / 100 of full scale; alpha is kept.
        /// </summary>
        private static Bitmap AdjustBitmap(Bitmap src, int brightness, int contrast)
        {
            float c = (100 + contrast) / 100.0f;
            float t = 0.5f * (1.0f - c) + brightness / 100.0f;

            ColorMatrix cm = new ColorMatrix(new float[][]
            {
                new float[] { c, 0, 0, 0, 0 },
                new float[] { 0, c, 0, 0, 0 },
                new float[] { 0, 0, c, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { t, t, t, 0, 1 }
            });
            ImageAttributes ia = new ImageAttributes();
            ia.SetColorMatrix(cm);

            Bitmap dst = new Bitmap(src.Width, src.Height);
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, ia);
            }
            ia.Dispose();
            return dst;
        }

        private void UpdatePreview()
        {
            if (m_oPreviewSource == null)
                return;

            Image oOld = pctPreview.Image;
            pctPreview.Image = AdjustBitmap(m_oPreviewSource, trkBrightness.Value, trkContrast.Value);
            if (oOld != null)
                oOld.Dispose();

            lblBrightnessValue.Text = trkBrightness.Value.ToString();
            lblContrastValue.Text = trkContrast.Value.ToString();
        }

        private void trkBrightness_Scroll(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void trkContrast_Scroll(object sender, EventArgs e)
        {
            UpdatePreview();
        }
    }
}
