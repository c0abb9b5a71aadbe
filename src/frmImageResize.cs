using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Asks for new image dimensions. With "Keep aspect ratio" checked, editing one side sets the
    /// other from the ratio of the dimensions given to SetDimensions.
    /// </summary>
    public partial class frmImageResize : Form
    {
        private NumericTextBox txtWidth;
        private NumericTextBox txtHeight;

        private int m_iOriginalWidth = 1;
        private int m_iOriginalHeight = 1;
        /// <summary>
        /// Set while one box is written from code, so its handler does not rewrite the other.
        /// </summary>
        private bool m_bUpdating;

        public frmImageResize()
        {
            InitializeComponent();

            txtWidth = new NumericTextBox();
            txtWidth.Location = new Point(lblWidth.Location.X + lblWidth.Width + 5, lblWidth.Location.Y - 3);
            txtWidth.Size = new Size(50, 20);
            txtWidth.TextChanged += txtWidth_TextChanged;
            Controls.Add(txtWidth);

            txtHeight = new NumericTextBox();
            txtHeight.Location = new Point(lblHeight.Location.X + lblHeight.Width + 5, lblHeight.Location.Y - 3);
            txtHeight.Size = new Size(50, 20);
            txtHeight.TextChanged += txtHeight_TextChanged;
            Controls.Add(txtHeight);
        }

        public void SetDimensions(int w, int h)
        {
            m_iOriginalWidth = w;
            m_iOriginalHeight = h;

            m_bUpdating = true;
            txtWidth.Text = w.ToString();
            txtHeight.Text = h.ToString();
            m_bUpdating = false;
        }

        /// <summary>
        /// Sides below 1 are returned as 1, since a bitmap cannot be empty.
        /// </summary>
        public Size GetDimensions()
        {
            return new Size(Math.Max(1, txtWidth.GetValue()), Math.Max(1, txtHeight.GetValue()));
        }

        private void txtWidth_TextChanged(object sender, EventArgs e)
        {
            if (m_bUpdating || !chkKeepAspect.Checked || m_iOriginalWidth == 0)
                return;

            m_bUpdating = true;
            txtHeight.Text = (txtWidth.GetValue() * m_iOriginalHeight / m_iOriginalWidth).ToString();
            m_bUpdating = false;
        }

        private void txtHeight_TextChanged(object sender, EventArgs e)
        {
            if (m_bUpdating || !chkKeepAspect.Checked || m_iOriginalHeight == 0)
                return;

            m_bUpdating = true;
            txtWidth.Text = (txtHeight.GetValue() * m_iOriginalWidth / m_iOriginalHeight).ToString();
            m_bUpdating = false;
        }
    }
}
