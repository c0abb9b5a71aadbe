/*
 * Shows a two-column list of named settings, each row holding a number, constrained number, flag,
 * image or color, and lets the user change them by double-clicking. Seven parallel lists hold a
 * row's description, numeric value, type, bitmap, bounds and color at the same index, and every
 * AddRow overload appends one entry to each list plus one grid row so the indices stay aligned.
 * The grid cells hold no values: the CellPainting handler draws each cell from the lists, and the
 * double-click handler edits the lists, repaints and raises OnChange. Callers read results back by
 * row index through the typed getters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps
{
    class SmartDataGrid : DataGridView
    {
        /// <summary>
        /// Row kinds; the type stored for a row decides how its value cell is drawn and which
        /// editor a double-click opens.
        /// </summary>
        public enum SmartDataGridTypes
        {
            NUMBER,
            NUMBER_CONSTRAIN,
            BOOL,
            IMAGE,
            COLOR
        }

        /// <summary>
        /// Parallel per-row lists: index i in each one describes grid row i, so every add or clear
        /// must touch all seven.
        /// </summary>
        List<String> lstDescription = new List<String>();
        /// <summary>
        /// Numbers for NUMBER and NUMBER_CONSTRAIN rows, 1 or 0 for BOOL rows, and 0 for COLOR and
        /// IMAGE rows.
        /// </summary>
        List<int> lstValues = new List<int>();
        List<SmartDataGridTypes> lstTypes = new List<SmartDataGridTypes>();
        List<Bitmap> lstBitmaps = new List<Bitmap>();
        /// <summary>
        /// Bounds passed to the numeric dialog, read only for NUMBER_CONSTRAIN rows; other row
        /// kinds store placeholder values.
        /// </summary>
        List<int> lstMaximum = new List<int>();
        List<int> lstMinimum = new List<int>();
        List<Color> lstColors = new List<Color>();

        Brush m_bFontBrush = new SolidBrush(Color.Black);
        Font m_fListFont = new Font("Arial", 10);

        /// <summary>
        /// Scaled icons from SetSystemBitmaps: on/off for BOOL cells, and m_bmpImg both as the
        /// IMAGE cell icon and as the size of the COLOR swatch.
        /// </summary>
        Bitmap m_bmpOn, m_bmpOff, m_bmpImg;

        Brush m_bBackBrush = new SolidBrush(Color.LightGray);
        Brush m_bBackSelectedBrush = new SolidBrush(Color.LightGreen);

        public delegate void EventHandler(object sender);
        /// <summary>
        /// Raised with the grid as sender after a double-click changes a row; handlers read the new
        /// values through the getters.
        /// </summary>
        public event EventHandler OnChange;

        public SmartDataGrid()
        {
            this.ColumnCount = 2;
            this.Columns[0].Name = "Parameter Name";
            this.Columns[1].Name = "Value";

            this.ShowEditingIcon = false;
            this.RowHeadersVisible = false;
            this.AllowUserToResizeColumns = false;
            this.ScrollBars = ScrollBars.Vertical;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Both columns are read-only, so values change only through the double-click editors,
            // never by in-cell typing.
            this.Columns[0].ReadOnly = true;
            this.Columns[1].ReadOnly = true;
            // With no new-row placeholder the grid row count matches the list length, keeping
            // every painted row index valid for the lists.
            this.AllowUserToAddRows = false;
            this.CellPainting += new DataGridViewCellPaintingEventHandler(FilterParameters_CellPainting);
            this.CellClick += new DataGridViewCellEventHandler(SmartDataGrid_CellClick);
            this.CellDoubleClick += new DataGridViewCellEventHandler(SmartDataGrid_CellDoubleClick);

        }

        public void SetSystemBitmaps(Bitmap bmpOn, Bitmap bmpOff, Bitmap bmpImg)
        {
            // Each icon is redrawn into a new 20x20 bitmap; a null argument leaves the previously
            // set icon unchanged.
            int size = 20;
            if (bmpOn != null)
            {
                m_bmpOn = new Bitmap(bmpOn, size, size);
            }
            if (bmpOff != null)
            {
                m_bmpOff = new Bitmap(bmpOff, size, size);
            }
            if (bmpImg != null)
            {
                m_bmpImg = new Bitmap(bmpImg, size, size);
            }
        }

        /// <summary>
        /// Opens the editor matching the clicked row's type; the type checks are separate ifs, but
        /// a row has one type, so at most one branch runs. Values change only when a dialog returns
        /// OK, except BOOL rows, which toggle at once.
        /// </summary>
        void SmartDataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            int rowClicked = e.RowIndex;
            // Row index -1 is the column header row, which has no list entry.
            if (rowClicked < 0) return;

            if (lstTypes[rowClicked] == SmartDataGridTypes.NUMBER_CONSTRAIN || lstTypes[rowClicked] == SmartDataGridTypes.NUMBER)
            {
                // The dialog starts at the row's current value; bounds are applied only for
                // constrained rows, so plain NUMBER rows get no bounds from here.
                SimpleNumericInputForm dialog = new SimpleNumericInputForm("Change Filter Setting", lstDescription[rowClicked], lstValues[rowClicked]);
                if (lstTypes[rowClicked] == SmartDataGridTypes.NUMBER_CONSTRAIN)
                {
                    dialog.Minimum = lstMinimum[rowClicked];
                    dialog.Maximum = lstMaximum[rowClicked];
                }
                DialogResult res = dialog.ShowDialog();

                if (res == DialogResult.OK)
                {
                    // Store the value, then invalidate so the painting handler draws it, then
                    // notify listeners.
                    lstValues[rowClicked] = dialog.GetValue();
                    this.Invalidate();
                    if (this.OnChange != null)
                    {
                        OnChange(this);
                    }
                }
            }
            if (lstTypes[rowClicked] == SmartDataGridTypes.BOOL)
            {
                // Any stored value other than 1 becomes 1, so the toggle lands on 0 or 1.
                if (lstValues[rowClicked] == 1)
                {
                    lstValues[rowClicked] = 0;
                }
                else
                {
                    lstValues[rowClicked] = 1;
                }
                this.Invalidate();

                if (this.OnChange != null)
                {
                    OnChange(this);
                }


            }
            if (lstTypes[rowClicked] == SmartDataGridTypes.IMAGE)
            {
                frmImageDatabase dlg = new frmImageDatabase();
                DialogResult res = dlg.ShowDialog();
                if (res == DialogResult.OK)
                {
                    // The chosen bitmap replaces the row's stored one; the cell keeps showing the
                    // shared m_bmpImg icon, not this bitmap.
                    lstBitmaps[rowClicked] = dlg.GetSelectedBitmap();
                    this.Invalidate();

                    if (this.OnChange != null)
                    {
                        OnChange(this);
                    }

                }
            }
            if (lstTypes[rowClicked] == SmartDataGridTypes.COLOR)
            {
                ColorPicker.ColorPickerDialog dlg = new ColorPicker.ColorPickerDialog();
                // The picker starts from the stored color; the list is written only when it
                // returns OK.
                dlg.Color = lstColors[rowClicked];
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    lstColors[rowClicked] = dlg.Color;
                    this.Invalidate();

                    if (this.OnChange != null)
                    {
                        OnChange(this);
                    }

                }
            }

        }

        void SmartDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowClicked = e.RowIndex;
            if (rowClicked < 0) return;

            // Selecting the full row and invalidating makes the painting handler switch the row to
            // the selected background brush.
            this.Rows[rowClicked].Selected = true;
            this.Invalidate();
        }

        /// <summary>
        /// Clears the lists and grid rows together so indices stay aligned for the next round of
        /// AddRow calls.
        /// </summary>
        public void ClearList()
        {
            lstDescription.Clear();
            lstValues.Clear();
            lstTypes.Clear();
            lstBitmaps.Clear();
            lstMaximum.Clear();
            lstMinimum.Clear();
            lstColors.Clear();

            this.Rows.Clear();
        }

        /// <summary>
        /// Unbounded number row; the 0/0 bounds are placeholders never read for NUMBER rows.
        /// </summary>
        public void AddRow(String Description, int Value)
        {
            lstDescription.Add(Description);
            lstValues.Add(Value);
            lstTypes.Add(SmartDataGridTypes.NUMBER);
            lstBitmaps.Add(null);
            lstMinimum.Add(0);
            lstMaximum.Add(0);
            lstColors.Add(Color.Transparent);

            // Adds one empty grid row; its content comes only from the lists at paint time.
            this.Rows.Add(1);
            this.Invalidate();
        }

        /// <summary>
        /// Number row whose dialog is limited to Minimum..Maximum.
        /// </summary>
        public void AddRow(String Description, int Value, int Minimum, int Maximum)
        {
            lstDescription.Add(Description);
            lstValues.Add(Value);
            lstTypes.Add(SmartDataGridTypes.NUMBER_CONSTRAIN);
            lstBitmaps.Add(null);
            lstMinimum.Add(Minimum);
            lstMaximum.Add(Maximum);
            lstColors.Add(Color.Transparent);

            this.Rows.Add(1);
            this.Invalidate();
        }

        /// <summary>
        /// Flag row stored as 1 for true and 0 for false, with 0..1 bounds.
        /// </summary>
        public void AddRow(String Description, bool Value)
        {
            lstDescription.Add(Description);
            lstValues.Add(Value ? 1 : 0);
            lstTypes.Add(SmartDataGridTypes.BOOL);
            lstBitmaps.Add(null);
            lstMinimum.Add(0);
            lstMaximum.Add(1);
            lstColors.Add(Color.Transparent);

            this.Rows.Add(1);
            this.Invalidate();
        }

        /// <summary>
        /// Color row; the numeric value slot stays 0 and the color lives in lstColors.
        /// </summary>
        public void AddRow(String Description, Color Value)
        {
            lstDescription.Add(Description);
            lstValues.Add(0);
            lstTypes.Add(SmartDataGridTypes.COLOR);
            lstBitmaps.Add(null);
            lstMinimum.Add(0);
            lstMaximum.Add(1);
            lstColors.Add(Value);

            this.Rows.Add(1);
            this.Invalidate();
        }

        public void AddRow(String Description, Bitmap Value)
        {
            lstDescription.Add(Description);
            lstValues.Add(0);
            lstTypes.Add(SmartDataGridTypes.IMAGE);
            // Keeps a new Bitmap built from Value rather than the caller's instance.
            lstBitmaps.Add(new Bitmap(Value));
            lstMinimum.Add(0);
            lstMaximum.Add(0);
            lstColors.Add(Color.Transparent);

            this.Rows.Add(1);
            this.Invalidate();
        }

        /// <summary>
        /// No type check: on a BOOL row this returns 1 or 0, on a COLOR or IMAGE row 0.
        /// </summary>
        public int GetIntValue(int row)
        {
            return lstValues[row];
        }

        /// <summary>
        /// True only for a stored 1, matching the toggle in the double-click handler.
        /// </summary>
        public bool GetBoolValue(int row)
        {
            return lstValues[row] == 1;
        }

        /// <summary>
        /// Null for rows of every type other than IMAGE.
        /// </summary>
        public Bitmap GetImageValue(int row)
        {
            return lstBitmaps[row];
        }

        public Color GetColorValue(int row)
        {
            return lstColors[row];
        }

        /// <summary>
        /// Draws every data cell from the lists: background by selection state, the description in
        /// column 0, and a type-specific view in column 1. Setting Handled stops the grid's default
        /// painting from covering what was drawn here.
        /// </summary>
        void FilterParameters_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            int rowClicked = e.RowIndex;
            int columnClicked = e.ColumnIndex;

            // Header row cells (index -1) fall through to default painting.
            if (rowClicked == -1) return;

            // Both cells of a selected row get the highlight brush, since SelectionMode is
            // full-row.
            if (this.Rows[rowClicked].Selected)
            {
                e.Graphics.FillRectangle(m_bBackSelectedBrush, e.CellBounds);
            }
            else
            {
                e.Graphics.FillRectangle(m_bBackBrush, e.CellBounds);
            }

            if (columnClicked == 0)
            {
                e.Graphics.DrawString(lstDescription[rowClicked], m_fListFont, m_bFontBrush, e.CellBounds);
                e.PaintContent(e.ClipBounds);
                e.Handled = true;
            }
            if (columnClicked == 1)
            {
                // Numbers are drawn as plain text laid out inside the cell bounds from the
                // top-left corner.
                if (lstTypes[rowClicked] == SmartDataGridTypes.NUMBER || lstTypes[rowClicked] == SmartDataGridTypes.NUMBER_CONSTRAIN)
                {
                    e.Graphics.DrawString(lstValues[rowClicked].ToString(), m_fListFont, m_bFontBrush, e.CellBounds);
                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
                if (lstTypes[rowClicked] == SmartDataGridTypes.BOOL)
                {
                    Bitmap bmpSelected;

                    if (lstValues[rowClicked] == 1)
                    {
                        bmpSelected = m_bmpOn;
                    }
                    else
                    {
                        bmpSelected = m_bmpOff;
                    }
                    // With no icon set through SetSystemBitmaps, only the background is drawn.
                    if (bmpSelected != null)
                    {
                        // Centers the icon: for a cell at X=100 with width 80 and a 20-pixel icon,
                        // X = 100 + 40 - 10 = 130; Y is found the same way.
                        e.Graphics.DrawImage(bmpSelected, (e.CellBounds.X + e.CellBounds.Width / 2) - bmpSelected.Width / 2, (e.CellBounds.Y + e.CellBounds.Height / 2) - bmpSelected.Height / 2);
                    }

                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
                if (lstTypes[rowClicked] == SmartDataGridTypes.IMAGE)
                {

                    if (this.m_bmpImg != null)
                    {
                        e.Graphics.DrawImage(m_bmpImg, (e.CellBounds.X + e.CellBounds.Width / 2) - m_bmpImg.Width / 2, (e.CellBounds.Y + e.CellBounds.Height / 2) - m_bmpImg.Height / 2);
                    }
                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }

                // The swatch takes m_bmpImg's size and centered position, filled with the row's
                // color and outlined in black.
                if (lstTypes[rowClicked] == SmartDataGridTypes.COLOR)
                {

                    e.Graphics.FillRectangle(new SolidBrush(lstColors[rowClicked]), (e.CellBounds.X + e.CellBounds.Width / 2) - m_bmpImg.Width / 2, (e.CellBounds.Y + e.CellBounds.Height / 2) - m_bmpImg.Height / 2, m_bmpImg.Width, m_bmpImg.Height);
                    e.Graphics.DrawRectangle(new Pen(Color.Black), (e.CellBounds.X + e.CellBounds.Width / 2) - m_bmpImg.Width / 2, (e.CellBounds.Y + e.CellBounds.Height / 2) - m_bmpImg.Height / 2, m_bmpImg.Width, m_bmpImg.Height);
                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sets fixed widths; users cannot resize them because AllowUserToResizeColumns is false.
        /// </summary>
        public void SetColumsWidth(int C1_width, int C2_width)
        {
            this.Columns[0].Width = C1_width;
            this.Columns[1].Width = C2_width;
        }

    }
}
