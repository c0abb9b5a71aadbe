/*
 * Dialog that shows hatch styles as a grid of buttons and keeps the clicked style in
 * m_eHatchStyle. The caller sets that field beforehand to preselect a button and reads it
 * afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace FantasyMaps
{
    public partial class frmHatchChoose : Form
    {
        public HatchStyle m_eHatchStyle;

        public frmHatchChoose()
        {
            InitializeComponent();
        }

        private void frmHatchChoose_Load(object sender, EventArgs e)
        {
            Int32 i;
            // The loop casts 0 to 35 straight to HatchStyle, giving one button per value.
            Int32 iStyles = 36;
            HatchedButton oButtonSelected = null;

            for (i = 0; i < iStyles; i++)
            {
                int iRow, iColumn;

                // Buttons go six to a row, 70 px apart across and 30 px down. For i = 13, row 2
                // and column 1 give the location (100, 90).
                iRow = i / 6;
                iColumn = (i % 6);
                HatchedButton btn = new HatchedButton((HatchStyle)i);
                btn.Location = new Point(30 + iColumn * 70, 30 + iRow * 30);
                btn.Size = new Size(60, 20);
                btn.FlatStyle = FlatStyle.Flat;
                btn.MouseClick += btn_MouseClick;
                
                if (i == (int)m_eHatchStyle) oButtonSelected = btn;

                Controls.Add(btn);
            }

            if (oButtonSelected != null)
            {
                oButtonSelected.Select();
            }
        }

        private void btn_MouseClick(object sender, MouseEventArgs e)
        {
            // The exact type test means a subclass of HatchedButton would be ignored.
            if (sender.GetType() == typeof(HatchedButton))
            {
                m_eHatchStyle = ((HatchedButton)sender).m_iHatchStyle;
            }
        }


    }
}
