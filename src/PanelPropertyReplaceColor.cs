/*
 * Applies a one-shot color replacement to the panel's free bitmap. The user picks a start color, a
 * tolerance and a final color, and the Replace button passes them to the bitmap's ReplaceColor.
 * The change is wrapped in the canvas's StartModifyObject and EndModifyObject calls and followed
 * by a map redraw. Controls are built once in CreateControls and placed at fixed coordinates by
 * Positioning.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    /// <summary>
    /// Property panel for the replace-color tool; it overrides CreateControls and works on the base
    /// field m_pObjReference.
    /// </summary>
    class PanelPropertyReplaceColor : PanelPropertySet
    {
        GroupBox grpRepColorTitle;
        Label lblStartColor,
            lblTolerance,
            lblFinalColor;
        PanelChooseColor pnlStartColorChoose,
            pnlFinalColorChoose;
        NumericTextBox txtTolerance;
        Button btnReplaceColor;
        
        public PanelPropertyReplaceColor()
        {
            // Width requested from the base panel; the group box follows the panel's size through
            // the SizeChanged handler.
            m_iWidth = 200;
            PropertyPanelId = PropertyPanel_Id.COLORREPLACE;
            SizeChanged +=new EventHandler(PanelPropertyReplaceColor_SizeChanged);
        }

        void PanelPropertyReplaceColor_SizeChanged(object sender, EventArgs e)
        {
            grpRepColorTitle.Size = Size;
        }

        #region CreateControls
        protected override void CreateControls()
        {
            grpRepColorTitle = new GroupBox();
            grpRepColorTitle.Text = "Replace Color Tool";
            grpRepColorTitle.BackColor = Color.Transparent;
            lblStartColor = new Label();
                lblStartColor.Text = "Start Color : ";
                lblStartColor.BackColor = Color.Transparent;
                lblStartColor.Font = PropertyLabelFont;
            lblTolerance = new Label();
                lblTolerance.Text = "Tolerance : ";
                lblTolerance.BackColor = Color.Transparent;
                lblTolerance.Font = PropertyLabelFont;
            lblFinalColor = new Label();
                lblFinalColor.Text = "Final Color : ";
                lblFinalColor.BackColor = Color.Transparent;
                lblFinalColor.Font = PropertyLabelFont;

            pnlStartColorChoose = new PanelChooseColor(null);
            pnlFinalColorChoose = new PanelChooseColor(null);
            txtTolerance = new NumericTextBox();
                // Tolerance starts at 10 until the user edits it.
                txtTolerance.Text = "10";
            btnReplaceColor = new Button();
                btnReplaceColor.Text = "Replace";
                btnReplaceColor.FlatStyle = FlatStyle.Flat;
                btnReplaceColor.Click += new EventHandler(btnReplaceColor_Click);
                        
            grpRepColorTitle.Controls.Add(lblStartColor);
            grpRepColorTitle.Controls.Add(lblTolerance);
            grpRepColorTitle.Controls.Add(lblFinalColor);
            grpRepColorTitle.Controls.Add(pnlStartColorChoose);
            grpRepColorTitle.Controls.Add(txtTolerance);
            grpRepColorTitle.Controls.Add(pnlFinalColorChoose);
            grpRepColorTitle.Controls.Add(btnReplaceColor);
            
            Controls.Add(grpRepColorTitle);

            Positioning();
        }

        /// <summary>
        /// Acts only when the object is a D_FreeBitmap and a canvas is available; otherwise the
        /// click does nothing.
        /// </summary>
        void btnReplaceColor_Click(object sender, EventArgs e)
        {
            if (m_pObjReference == null)
            {
                return;
            }
            if (!(m_pObjReference is D_FreeBitmap))
            {
                return;
            }
            Canvas pCanvasRef = GetCanvasReference();
            if (pCanvasRef == null)
            {
                return;
            }
            // The replacement runs between StartModifyObject and EndModifyObject on the same
            // object, so any change to the bitmap belongs between these two calls. Both colors are
            // read with each picker's GetColorStart.
            pCanvasRef.StartModifyObject(m_pObjReference);

            ((D_FreeBitmap)m_pObjReference).ReplaceColor(pnlStartColorChoose.GetColorStart(),
                            txtTolerance.GetValue(), pnlFinalColorChoose.GetColorStart());

            pCanvasRef.EndModifyObject(m_pObjReference);
            RedrawMap();
        }
        /// <summary>
        /// Typed accessor: returns the object as a D_FreeBitmap, or null when there is none or it
        /// has another type.
        /// </summary>
        D_FreeBitmap GetObject()
        {
            if (m_pObjReference == null)
            {
                return null;
            }
            if (!(m_pObjReference is D_FreeBitmap))
            {
                return null;
            }
            return (D_FreeBitmap)m_pObjReference;
        }

        void Positioning()
        {
            // Rows are 20 pixels apart from y=20: start color at 20, tolerance at 40, final color
            // at 60 and the button at 80. Labels sit 2 pixels lower to line up with their
            // controls.
            grpRepColorTitle.Size = new Size(300, 120);
            grpRepColorTitle.Location = new Point(0, 0);
            int iYOffset = 20;
            
            lblStartColor.Location = new Point(10, iYOffset + 2);
            lblStartColor.Size = new Size(80, 20);
                pnlStartColorChoose.Location = new Point(100, iYOffset);
            pnlStartColorChoose.Size = new Size(70, 20);

            iYOffset += 20;

            lblTolerance.Location = new Point(10, iYOffset + 2);
            lblTolerance.Size = new Size(80, 20);
            txtTolerance.Location = new Point(100, iYOffset);
            txtTolerance.Size = new Size(70, 20);

            iYOffset += 20;

            lblFinalColor.Location = new Point(10, iYOffset + 2);
            lblFinalColor.Size = new Size(80, 20);
            pnlFinalColorChoose.Location = new Point(100, iYOffset);
            pnlFinalColorChoose.Size = new Size(70, 20);

            iYOffset += 20;

            btnReplaceColor.Location = new Point(100, iYOffset);
            btnReplaceColor.Size = new Size(70, 25);

        }

        #endregion
    }
}
