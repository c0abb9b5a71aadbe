using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Asks for one integer. Minimum and Maximum default to the whole int range; the value shown
    /// is clamped into them when they are set.
    /// </summary>
    public partial class SimpleNumericInputForm : Form
    {
        public int Minimum
        {
            get { return (int)numValue.Minimum; }
            set { numValue.Minimum = value; }
        }

        public int Maximum
        {
            get { return (int)numValue.Maximum; }
            set { numValue.Maximum = value; }
        }

        public SimpleNumericInputForm(string title, string label, int value)
        {
            InitializeComponent();

            Text = title;
            lblValue.Text = label;
            numValue.Minimum = int.MinValue;
            numValue.Maximum = int.MaxValue;
            numValue.Value = value;
        }

        public int GetValue()
        {
            return (int)numValue.Value;
        }
    }
}
