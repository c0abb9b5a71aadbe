/*
 * Builds a dialog whose four numeric entry boxes are created in code after InitializeComponent and
 * placed beside the labels that the designer laid out. A caller reads the entered width and
 * height, minimum and maximum through the three getters, each of which converts a box's text with
 * GetValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Asks for the size and the height range of a new terrain. The defaults are a 600x600
    /// terrain from -3000 to 7000, the range a Terrain starts with.
    /// </summary>
    public partial class frmTerrainSize : Form
    {
        private NumericTextBox txtWidth;
        private NumericTextBox txtHeight;
        private NumericTextBox txtMinHeight;
        private NumericTextBox txtMaxHeight;

        public frmTerrainSize()
        {
            // InitializeComponent must run first, because the label positions and widths read
            // below are set there.
            InitializeComponent();

            txtWidth = new NumericTextBox();
            // Each box sits 5 pixels right of its label and 3 pixels higher. For lblWidth at (33,
            // 27) with width 44, that gives (82, 24).
            txtWidth.Location = new Point(lblWidth.Location.X + lblWidth.Width + 5, lblWidth.Location.Y - 3);
            txtWidth.Size = new Size(50, 20);
            txtWidth.Text = "600";
            grpSize.Controls.Add(txtWidth);

            txtHeight = new NumericTextBox();
            txtHeight.Location = new Point(lblHeight.Location.X + lblHeight.Width + 5, lblHeight.Location.Y - 3);
            txtHeight.Size = new Size(50, 20);
            txtHeight.Text = "600";
            grpSize.Controls.Add(txtHeight);

            txtMinHeight = new NumericTextBox();
            txtMinHeight.Location = new Point(lblMinHeight.Location.X + lblMinHeight.Width + 5, lblMinHeight.Location.Y - 3);
            txtMinHeight.Size = new Size(50, 20);
            txtMinHeight.Text = "-3000";
            grpHeights.Controls.Add(txtMinHeight);

            txtMaxHeight = new NumericTextBox();
            txtMaxHeight.Location = new Point(lblMaxHeight.Location.X + lblMaxHeight.Width + 5, lblMaxHeight.Location.Y - 3);
            txtMaxHeight.Size = new Size(50, 20);
            txtMaxHeight.Text = "7000";
            grpHeights.Controls.Add(txtMaxHeight);
        }

        /// <summary>
        /// Width and height are read separately, so the size may be non-square, such as 600 by 400.
        /// </summary>
        public Size GetTerrainSize()
        {
            return new Size(txtWidth.GetValue(), txtHeight.GetValue());
        }

        public int GetMinHeight()
        {
            return txtMinHeight.GetValue();
        }

        public int GetMaxHeight()
        {
            return txtMaxHeight.GetValue();
        }
    }
}
