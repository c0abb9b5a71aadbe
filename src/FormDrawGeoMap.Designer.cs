using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    internal class PanelChooseBitmap : Panel
    {
        Bitmap m_oSelectedBitmap;
        Action m_aCallBackAction;
        Bitmap m_oPreviewBitmap;
        Font m_oFont;
        Font m_oFontBold;
        bool m_bScrollBitmap;
        ContextMenuStrip PanelMenu;
        ToolStripMenuItem RemoveBitmapCommand;
        ToolStripMenuItem FlipOrizontalCommand;
        ToolStripMenuItem FlipVerticalCommand;
        ToolStripMenuItem RotateCWCommand;
        ToolStripMenuItem RotateCCWCommand;
        ToolStripMenuItem ZoomCommand;
        ToolStripMenuItem ResetZoomCommand;
        int m_nZoomFactor = 100;
        string m_sLastFileName = "";
        ToolStripMenuItem AdjustColorsCommand;

        public Bitmap GetBitmap()
        {
            if (m_oSelectedBitmap != null)
            {
                return new Bitmap(m_oSelectedBitmap);
            }
            return null;
        }

        public string GetBitmapFilename()
        {
            return m_sLastFileName;
        }

        public bool HasBitmap()
        {
            return m_oSelectedBitmap != null;
        }

        public void SetBitmap(string Filename)
        {
            if (Filename != null)
            {
                m_sLastFileName = Filename;
                SetBitmap(new Bitmap(Filename));
            }
            else
            {
                m_sLastFileName = "";
                SetBitmap((Bitmap)null);
            }
        }

        public void SetBitmap(Bitmap newBitmap)
        {
            if (m_oSelectedBitmap != null)
            {
                m_oSelectedBitmap.Dispose();
                m_oSelectedBitmap = null;
            }
            if (newBitmap != null)
            {
                m_oSelectedBitmap = new Bitmap(newBitmap);
            }
            CreatePreviewBitmap();
            this.Invalidate();
        }

        public int ZoomFactor
        {
            get
            {
                return m_nZoomFactor;
            }

            set
            {
                m_nZoomFactor = value;
            }
        }

        public PanelChooseBitmap(Action OnChangeBitmapCallback)
        {
            this.BackColor = Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Visible = true;
            this.AutoSize = false;
            this.Enabled = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlChooseBitmap_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlChooseBitmap_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelChooseBitmap_MouseUp);
            this.MouseLeave += new System.EventHandler(this.PanelChooseBitmap_MouseLeave);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PanelChooseBitmap_MouseWheel);
            PanelMenu = new ContextMenuStrip();
            PanelMenu.Text = "Bitmap Menu";
            PanelMenu.Name = "PopupMenu";
            RemoveBitmapCommand = new ToolStripMenuItem("Clear");
            RemoveBitmapCommand.Text = "Clear";
            RemoveBitmapCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            RemoveBitmapCommand.ToolTipText = "Remove Bitmap Selection";
            RemoveBitmapCommand.Click += new EventHandler(this.RemoveBitmapCommand_Click);
            AdjustColorsCommand = new ToolStripMenuItem("Adjust Colors");
            AdjustColorsCommand.Text = "Adjust Colors";
            AdjustColorsCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            AdjustColorsCommand.ToolTipText = "Adjust Colors";
            AdjustColorsCommand.Click += new EventHandler(this.AdjustColorsCommand_Click);
            FlipOrizontalCommand = new ToolStripMenuItem("FlipH");
            FlipOrizontalCommand.Text = "Flip Horizontal";
            FlipOrizontalCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            FlipOrizontalCommand.ToolTipText = "Flip Horizontal the Texture";
            FlipOrizontalCommand.Click += new EventHandler(this.FlipOrizontalCommand_Click);
            FlipVerticalCommand = new ToolStripMenuItem("FlipV");
            FlipVerticalCommand.Text = "Flip Vertical";
            FlipVerticalCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            FlipVerticalCommand.ToolTipText = "Flip Vertical the Texture";
            FlipVerticalCommand.Click += new EventHandler(this.FlipVerticalCommand_Click);
            RotateCWCommand = new ToolStripMenuItem("Rotate CW 90°");
            RotateCWCommand.Text = "Rotate CW 90°";
            RotateCWCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            RotateCWCommand.ToolTipText = "Rotate Texture 90° Clockwise";
            RotateCWCommand.Click += new EventHandler(this.RotateCWCommand_Click);
            RotateCCWCommand = new ToolStripMenuItem("Rotate CCW 90°");
            RotateCCWCommand.Text = "Rotate CCW 90°";
            RotateCCWCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            RotateCCWCommand.ToolTipText = "Rotate Texture 90° Counterclockwise";
            RotateCCWCommand.Click += new EventHandler(this.RotateCCWCommand_Click);
            ZoomCommand = new ToolStripMenuItem("Zoom");
            ZoomCommand.Text = "Zoom Texture";
            ZoomCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            ZoomCommand.ToolTipText = "Zoom Texture";
            ZoomCommand.Click += new EventHandler(this.ZoomCommand_Click);
            ResetZoomCommand = new ToolStripMenuItem("Reset Zoom");
            ResetZoomCommand.Text = "Reset Zoom";
            ResetZoomCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            ResetZoomCommand.ToolTipText = "Reset Zoom Texture to 100%";
            ResetZoomCommand.Click += new EventHandler(this.ResetZoomCommand_Click);
            PanelMenu.Items.Add(RemoveBitmapCommand);
            PanelMenu.Items.Add(AdjustColorsCommand);
            PanelMenu.Items.Add(FlipOrizontalCommand);
            PanelMenu.Items.Add(FlipVerticalCommand);
            PanelMenu.Items.Add(RotateCWCommand);
            PanelMenu.Items.Add(RotateCCWCommand);
            PanelMenu.Items.Add(ZoomCommand);
            PanelMenu.Items.Add(ResetZoomCommand);

            m_oFont = new Font("Arial", 10);
            m_oFontBold = new Font(m_oFont, FontStyle.Bold);
            m_aCallBackAction = OnChangeBitmapCallback;
        }

        private void AdjustColorsCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap == null)
            {
                return;
            }
            frmImageAdjust dialog = new frmImageAdjust();
            dialog.SetBitmap(m_oSelectedBitmap);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_oSelectedBitmap = dialog.GetAdjustedBitmap();
                CreatePreviewBitmap();
                this.Invalidate();
                m_aCallBackAction();
            }
        }

        private void ZoomCommand_Click(object sender, EventArgs e)
        {
            SimpleNumericInputForm dialog = new SimpleNumericInputForm("Zoom Texture", "Zoom", m_nZoomFactor);
            dialog.Minimum = 5;
            dialog.Maximum = 800;
            DialogResult r = dialog.ShowDialog();
            if (r == DialogResult.OK)
            {
                m_nZoomFactor = dialog.GetValue();
                this.Focus();
                this.Invalidate();
                m_aCallBackAction();
            }
        }

        private void ResetZoomCommand_Click(object sender, EventArgs e)
        {
            m_nZoomFactor = 100;
            this.Focus();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void RotateCCWCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap == null)
            {
                return;
            }
            m_oSelectedBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
            CreatePreviewBitmap();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void RotateCWCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap == null)
            {
                return;
            }
            m_oSelectedBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
            CreatePreviewBitmap();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void FlipVerticalCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap == null)
            {
                return;
            }
            m_oSelectedBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            CreatePreviewBitmap();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void FlipOrizontalCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap == null)
            {
                return;
            }
            m_oSelectedBitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            CreatePreviewBitmap();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void RemoveBitmapCommand_Click(object sender, EventArgs e)
        {
            if (m_oSelectedBitmap != null)
            {
                m_oSelectedBitmap.Dispose();
            }
            m_oSelectedBitmap = null;
            CreatePreviewBitmap();
            this.Invalidate();
            m_aCallBackAction();
        }

        private void pnlChooseBitmap_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                frmImageDatabase dialog = new frmImageDatabase();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    m_oSelectedBitmap = dialog.GetSelectedBitmap();
                    m_sLastFileName = dialog.GetSelectedFileName();
                    m_nZoomFactor = 100;
                    CreatePreviewBitmap();
                    this.Invalidate();
                    if (m_aCallBackAction != null)
                    {
                        m_aCallBackAction();
                    }
                }
            }
            else if (m_oSelectedBitmap != null)
            {
                this.ContextMenuStrip = PanelMenu;
                PanelMenu.Show();
            }
        }

        private void PanelChooseBitmap_MouseWheel(object sender, MouseEventArgs e)
        {
            if (m_bScrollBitmap)
            {
                m_nZoomFactor += e.Delta / 10;
                if (m_nZoomFactor < 10)
                {
                    m_nZoomFactor = 10;
                }
                if (m_nZoomFactor > 800)
                {
                    m_nZoomFactor = 800;
                }
                CreatePreviewBitmap();
                this.Invalidate();
                m_aCallBackAction();
            }
        }

        private void PanelChooseBitmap_MouseUp(object sender, MouseEventArgs e)
        {
            m_bScrollBitmap = false;
            this.Invalidate();
        }

        private void PanelChooseBitmap_MouseLeave(object sender, EventArgs e)
        {
            m_bScrollBitmap = false;
            this.Invalidate();
        }

        private void CreatePreviewBitmap()
        {
            if (m_oSelectedBitmap == null)
            {
                m_oPreviewBitmap = null;
                return;
            }
            Size oBitmapSize = m_oSelectedBitmap.Size;
            if (oBitmapSize.Width > m_oSelectedBitmap.Size.Height)
            {
                m_oPreviewBitmap = new Bitmap(
                  m_oSelectedBitmap,
                  new Size(this.Width, m_oSelectedBitmap.Height * this.Width / m_oSelectedBitmap.Width)
                  );
            }
            else
            {
                m_oPreviewBitmap = new Bitmap(
                  m_oSelectedBitmap,
                  new Size(
                    m_oSelectedBitmap.Width * this.Height / m_oSelectedBitmap.Height,
                    this.Height
                    )
                  );
            }
        }

        private void PaintString(Graphics g, string text, bool Low = false)
        {
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            int left = this.Height / 2 - 15;
            if (Low)
            {
                left = this.Height - 30;
            }
            Rectangle r = new Rectangle(new Point(5, left), new Size(this.Width - 13, 30));
            if (Low)
            {
                g.DrawString(text, m_oFontBold, new SolidBrush(Color.FromArgb(190, 40, 40, 40)), r, format);
            }
            else
            {
                g.FillRectangle(new SolidBrush(Color.White), r);
                g.DrawString(text, m_oFont, new SolidBrush(Color.FromArgb(190, 40, 40, 40)), r, format);
                g.DrawRectangle(new Pen(Color.Black), r);
            }
        }

        private void pnlChooseBitmap_Paint(object sender, PaintEventArgs e)
        {
            if (m_oPreviewBitmap != null)
            {
                e.Graphics.DrawImage(MainForm.GetImage(MainForm.ExeIcons.ICON_TRANSPARENT), new Point(0, 0));
                if (m_oPreviewBitmap.Height == this.Height)
                {
                    e.Graphics.DrawImage(m_oPreviewBitmap, (this.Width - m_oPreviewBitmap.Width) / 2, 0);
                }
                else
                {
                    e.Graphics.DrawImage(m_oPreviewBitmap, 0, (this.Height - m_oPreviewBitmap.Height) / 2);
                }
                if (m_bScrollBitmap)
                {
                    PaintString(e.Graphics, m_nZoomFactor.ToString() + " %");
                }
                if (m_nZoomFactor != 100)
                {
                    PaintString(e.Graphics, m_nZoomFactor.ToString() + " %", true);
                }
            }
            else
            {
                PaintString(e.Graphics, "Click to\nSelect");
            }
        }
    }
    internal class PanelChooseHatch : Panel
    {
        Color m_oForeColor;
        Color m_oBackColor;
        Action m_aCallBackAction;
        System.Drawing.Drawing2D.HatchStyle m_eHatchStyle;

        public PanelChooseHatch()
        {
            m_oForeColor = Color.Black;
            m_oBackColor = Color.White;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelChooseHatch_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelChooseHatch_MouseUp);
        }

        public PanelChooseHatch(Action OnChangeHatchCallback)
            : this()
        {
            m_aCallBackAction = OnChangeHatchCallback;
        }

        private void PanelChooseHatch_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(
                m_eHatchStyle,
                m_oForeColor,
                m_oBackColor
                );
            Rectangle r = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            g.FillRectangle(brush, r);
            g.DrawRectangle(new Pen(Color.Black), r);
        }

        public void SetForeColor(Color newColor)
        {
            m_oForeColor = newColor;
            this.Invalidate();
        }

        public void SetBackColor(Color newColor)
        {
            m_oBackColor = newColor;
            this.Invalidate();
        }

        public void PanelChooseHatch_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }
            frmHatchChoose dialog = new frmHatchChoose();
            dialog.m_eHatchStyle = m_eHatchStyle;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_eHatchStyle = dialog.m_eHatchStyle;
                this.Invalidate();
                m_aCallBackAction();
            }
        }

        public Color GetForeColor()
        {
            return m_oForeColor;
        }

        public Color GetBackColor()
        {
            return m_oBackColor;
        }

        public System.Drawing.Drawing2D.HatchStyle GetHatchStyle()
        {
            return m_eHatchStyle;
        }

        public void SetHatchStyle(System.Drawing.Drawing2D.HatchStyle newStyle)
        {
            m_eHatchStyle = newStyle;
        }
    }
}
