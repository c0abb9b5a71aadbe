/*
 * Builds a property panel that edits a D_Text map object. The panel holds a multiline text box, a
 * font button, a colour swatch, two rows of alignment toggles and an autosize toggle, all inside
 * one group box. Every edit goes through PropertyChanged, which writes the whole panel state into
 * the object with UpdateDataToObject and then redraws the map. UpdateDataFromObject runs the other
 * way, filling the controls while m_bLoading is set so that the change events it raises write
 * nothing back. The font button is the exception: it sets font and colour on the object directly
 * and redraws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;


using FantasyMaps.DrawingClasses;

namespace FantasyMaps
{
    /// <summary>
    /// Font choice and both update directions do nothing unless the referenced object is a D_Text.
    /// </summary>
    class PanelPropertyText : PanelPropertySet
    {
        GroupBox grpTextTitle;
 
        TextBox txtText;

        Button btnChoosefont;
        /// <summary>
        /// The colour from this swatch is the font colour that UpdateDataToObject writes. Its
        /// FontColorChanged callback sends colour edits down the same write-and-redraw path as the
        /// other controls.
        /// </summary>
        PanelChooseColor pnlFontColor;

        /// <summary>
        /// Each alignment toggle is a CheckBox drawn as a flat button. TextAlignChanged keeps them
        /// as two rows, left/center/right and top/middle/bottom, with at most one toggle checked
        /// per row.
        /// </summary>
        CheckBox btnAlignLeft;
        CheckBox btnAlignCenter;
        CheckBox btnAlignRight;
        CheckBox btnAlignTop;
        CheckBox btnAlignMiddle;
        CheckBox btnAlignBottom;
        CheckBox btnAutoSize;


        /// <summary>
        /// The SizeChanged handler uses grpTextTitle, which is only created in CreateControls, so
        /// that method must run before the panel is first resized.
        /// </summary>
        public PanelPropertyText()
            : base()
        {
            m_iWidth = 300;
            PropertyPanelId = PropertyPanel_Id.TEXT;

         
            this.SizeChanged += new EventHandler(PanelPropertyText_SizeChanged);
        }


        void PanelPropertyText_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the group box filling the whole panel. This replaces the fixed 205x120 size
            // that Positioning gives it.
            grpTextTitle.Size = this.Size;
        }

        protected override void CreateControls()
        {
            grpTextTitle = new GroupBox();
            grpTextTitle.Text = "Text";
            grpTextTitle.BackColor = System.Drawing.Color.Transparent;


            

            txtText = new TextBox();
            txtText.Multiline = true;
            txtText.TextChanged += new EventHandler(txtText_TextChanged);
            

            btnChoosefont = new Button();
            btnChoosefont.Text = "Font";
            btnChoosefont.FlatStyle = FlatStyle.Standard;
            btnChoosefont.Click += new EventHandler(btnChoosefont_Click);
            // PanelChooseColor is handed a callback instead of raising an event, so
            // FontColorChanged adapts that callback to the PropertyChanged path.
            pnlFontColor = new PanelChooseColor(new Action(FontColorChanged));

            btnAlignLeft = new CheckBox();
            btnAlignLeft.Text = "L";
            btnAlignLeft.FlatStyle = FlatStyle.Flat;
            btnAlignLeft.Appearance = Appearance.Button;
            btnAlignLeft.Font = PropertyLabelFont;
            btnAlignLeft.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAlignCenter = new CheckBox();
            btnAlignCenter.Text = "C";
            btnAlignCenter.FlatStyle = FlatStyle.Flat;
            btnAlignCenter.Appearance = Appearance.Button;
            btnAlignCenter.Font = PropertyLabelFont;
            btnAlignCenter.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAlignRight = new CheckBox();
            btnAlignRight.Text = "R";
            btnAlignRight.FlatStyle = FlatStyle.Flat;
            btnAlignRight.Appearance = Appearance.Button;
            btnAlignRight.Font = PropertyLabelFont;
            btnAlignRight.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAlignTop = new CheckBox();
            btnAlignTop.Text = "T";
            btnAlignTop.FlatStyle = FlatStyle.Flat;
            btnAlignTop.Appearance = Appearance.Button;
            btnAlignTop.Font = PropertyLabelFont;
            btnAlignTop.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAlignMiddle = new CheckBox();
            btnAlignMiddle.Text = "M";
            btnAlignMiddle.FlatStyle = FlatStyle.Flat;
            btnAlignMiddle.Appearance = Appearance.Button;
            btnAlignMiddle.Font = PropertyLabelFont;
            btnAlignMiddle.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAlignBottom = new CheckBox();
            btnAlignBottom.Text = "B";
            btnAlignBottom.FlatStyle = FlatStyle.Flat;
            btnAlignBottom.Appearance = Appearance.Button;
            btnAlignBottom.Font = PropertyLabelFont;
            btnAlignBottom.CheckedChanged += new EventHandler(TextAlignChanged);

            btnAutoSize = new CheckBox();
            btnAutoSize.Text = "Autosize";
            btnAutoSize.FlatStyle = FlatStyle.Flat;
            btnAutoSize.CheckedChanged += new EventHandler(TextAutoSizeChanged);

            grpTextTitle.Controls.Add(pnlFontColor);
            grpTextTitle.Controls.Add(txtText);
            grpTextTitle.Controls.Add(btnChoosefont);
            grpTextTitle.Controls.Add(pnlFontColor);
            grpTextTitle.Controls.Add(btnAlignLeft);
            grpTextTitle.Controls.Add(btnAlignCenter);
            grpTextTitle.Controls.Add(btnAlignRight);
            grpTextTitle.Controls.Add(btnAlignTop);
            grpTextTitle.Controls.Add(btnAlignMiddle);
            grpTextTitle.Controls.Add(btnAlignBottom);
            grpTextTitle.Controls.Add(btnAutoSize);

            this.Controls.Add(grpTextTitle);
            // Positioning sets the size and location of every control, so it must run after all of
            // them have been created.
            Positioning();
        }

        /// <summary>
        /// Set while TextAlignChanged unchecks sibling toggles. The CheckedChanged events raised by
        /// those unchecks then return at once instead of recursing and redrawing once per sibling.
        /// </summary>
        bool m_bCheckboxChanging;

        /// <summary>
        /// Makes each row act like a radio group that may also be empty. Checking or unchecking any
        /// toggle clears the other two in its row. For example, clicking C while L is checked
        /// unchecks L and R; the nested events for L and R return on the flag, and one
        /// PropertyChanged then writes CENTER. Unchecking C leaves the row empty, and
        /// UpdateDataToObject then keeps the object's previous horizontal alignment.
        /// </summary>
        void TextAlignChanged(object sender, EventArgs e)
        {
            if (m_bCheckboxChanging)
                return;

            if (sender == btnAlignLeft)
            {
                m_bCheckboxChanging = true;
                btnAlignCenter.Checked = false;
                btnAlignRight.Checked = false;
                m_bCheckboxChanging = false;
            }
            if (sender == btnAlignCenter)
            {
                m_bCheckboxChanging = true;
                btnAlignLeft.Checked = false;
                btnAlignRight.Checked = false;
                m_bCheckboxChanging = false;
            }
            if (sender == btnAlignRight)
            {
                m_bCheckboxChanging = true;
                btnAlignLeft.Checked = false;
                btnAlignCenter.Checked = false;
                m_bCheckboxChanging = false;
            }
            if (sender == btnAlignTop)
            {
                m_bCheckboxChanging = true;
                btnAlignMiddle.Checked = false;
                btnAlignBottom.Checked = false;
                m_bCheckboxChanging = false;
            }
            if (sender == btnAlignMiddle)
            {
                m_bCheckboxChanging = true;
                btnAlignTop.Checked = false;
                btnAlignBottom.Checked = false;
                m_bCheckboxChanging = false;
            }
            if (sender == btnAlignBottom)
            {
                m_bCheckboxChanging = true;
                btnAlignTop.Checked = false;
                btnAlignMiddle.Checked = false;
                m_bCheckboxChanging = false;
            }



            // Runs once per user click and only after the siblings are cleared, so
            // UpdateDataToObject sees at most one checked toggle per row.
            PropertyChanged(null, null);
        }

        /// <summary>
        /// Opens a FontDialog seeded with the object's current font and colour. On any result other
        /// than Cancel, the chosen font and colour go straight into the object and the map is
        /// redrawn.
        /// </summary>
        void btnChoosefont_Click(object sender, EventArgs e)
        {
            D_Text pObj = GetObject();
            if (pObj == null)
                return;

            FontDialog pFontDialog = new FontDialog();
            pFontDialog.ShowColor = false;

            pFontDialog.Font = pObj.GetFont();
            pFontDialog.Color = pObj.GetFontColor();

            if (pFontDialog.ShowDialog() != DialogResult.Cancel)
            {
                pObj.SetFont(pFontDialog.Font);
                pObj.SetFontColor(pFontDialog.Color);

                RedrawMap();
            }

        }


        void FontColorChanged()
        {
            PropertyChanged(null, null);
        }


        void TextAutoSizeChanged(object sender, EventArgs e)
        {
            PropertyChanged(null, null);
        }

        void txtText_TextChanged(object sender, EventArgs e)
        {
            PropertyChanged(null, null);
        }
        /// <summary>
        /// Shared sink for every edit: it writes all the controls into the object, then redraws.
        /// The redraw still runs when UpdateDataToObject returns early, for example while loading.
        /// </summary>
        void PropertyChanged(object sender, EventArgs e)
        {
            UpdateDataToObject();
            RedrawMap();
        }


        
      
       

        /// <summary>
        /// Fixed pixel layout. Two rows of three 25-pixel toggles sit right of the text box at x
        /// 120, 145 and 170, at y 20 and y 45, one row per axis. Autosize sits below them at y 70,
        /// and the font button and colour swatch run along the bottom at y 95.
        /// </summary>
        void Positioning()
        {
            grpTextTitle.Size = new Size(205, 120);
            grpTextTitle.Location = new Point(0, 0);
            

            txtText.Location = new Point(10, 20);
            txtText.Size = new Size(110, 70);

            btnChoosefont.Location = new Point(10, 95);
            btnChoosefont.Size = new Size(120, 20);

            pnlFontColor.Location = new Point(135, 95);
            pnlFontColor.Size = new Size(40, 20);

            btnAlignLeft.Size = new Size(25, 25);
            btnAlignCenter.Size = new Size(25, 25);
            btnAlignRight.Size = new Size(25, 25);

            btnAlignTop.Size = new Size(25, 25);
            btnAlignMiddle.Size = new Size(25, 25);
            btnAlignBottom.Size = new Size(25, 25);

            btnAutoSize.Size = new Size(75, 25);


            btnAlignLeft.Location = new Point(120, 20);
            btnAlignCenter.Location = new Point(145, 20);
            btnAlignRight.Location = new Point(170, 20);

            btnAlignTop.Location = new Point(120, 45);
            btnAlignMiddle.Location = new Point(145, 45);
            btnAlignBottom.Location = new Point(170, 45);

            btnAutoSize.Location = new Point(130, 70);
        }


        /// <summary>
        /// Returns the reference cast to D_Text, or null when there is no reference or it has
        /// another type. Callers treat null as nothing to edit.
        /// </summary>
        D_Text GetObject()
        {
            if (m_pObjReference == null)
                return null;

            if (m_pObjReference is D_Text)
                return (D_Text)m_pObjReference;

            return null;
        }
        
        /// <summary>
        /// Writes the whole panel state, not just the changed control, so one path serves every
        /// handler. It returns before touching anything when there is no D_Text or while m_bLoading
        /// is set. Otherwise the base class writes its part first, and then the text values follow.
        /// </summary>
        protected override void UpdateDataToObject()
        {
            D_Text pObj = GetObject();
            if (pObj == null)
                return;
            if (m_bLoading)
                return;


            base.UpdateDataToObject();


            grpTextTitle.Enabled = true;
            txtText.Enabled = true;
            btnChoosefont.Enabled = true;
            pnlFontColor.Enabled = true;
          

            pObj.SetText(txtText.Text);
            pObj.SetFontColor(pnlFontColor.GetColor());

            // TextAlignChanged leaves at most one toggle checked per row, so at most one setter
            // runs per axis. With none checked, that axis keeps the object's current alignment.
            if(btnAlignLeft.Checked)
                pObj.SetHorizontalTextAlign(D_Text.TextHorizontalAlign.LEFT);
            if (btnAlignCenter.Checked)
                pObj.SetHorizontalTextAlign(D_Text.TextHorizontalAlign.CENTER);
            if (btnAlignRight.Checked)
                pObj.SetHorizontalTextAlign(D_Text.TextHorizontalAlign.RIGHT);

            if (btnAlignTop.Checked)
                pObj.SetVerticalTextAlign(D_Text.TextVerticalAlign.TOP);
            if (btnAlignMiddle.Checked)
                pObj.SetVerticalTextAlign(D_Text.TextVerticalAlign.MIDDLE);
            if (btnAlignBottom.Checked)
                pObj.SetVerticalTextAlign(D_Text.TextVerticalAlign.BOTTOM);

            // Autosize is written on every pass, unlike alignment, because a checkbox always has a
            // definite state.
            pObj.SetAutoResize(btnAutoSize.Checked);

        }
        /// <summary>
        /// Every assignment below raises a change event. m_bLoading makes UpdateDataToObject ignore
        /// those events, so the object is not overwritten with a mix of old and new control values
        /// while loading. Each alignment row is set from a single enum value, so at most one toggle
        /// per row ends up checked.
        /// </summary>
        public override void UpdateDataFromObject()
        {
            D_Text pObj = GetObject();
            if (pObj == null)
                return;
             
            m_bLoading = true;


            txtText.Text = pObj.GetText();
            pnlFontColor.SetColor(pObj.GetFontColor());
            btnAlignLeft.Checked = pObj.GetHorizontalTextAlign() == D_Text.TextHorizontalAlign.LEFT;
            btnAlignCenter.Checked = pObj.GetHorizontalTextAlign() == D_Text.TextHorizontalAlign.CENTER;
            btnAlignRight.Checked = pObj.GetHorizontalTextAlign() == D_Text.TextHorizontalAlign.RIGHT;
            
            btnAlignTop.Checked = pObj.GetVerticalTextAlign() == D_Text.TextVerticalAlign.TOP;
            btnAlignMiddle.Checked = pObj.GetVerticalTextAlign() == D_Text.TextVerticalAlign.MIDDLE;
            btnAlignBottom.Checked = pObj.GetVerticalTextAlign() == D_Text.TextVerticalAlign.BOTTOM;
            
            btnAutoSize.Checked = pObj.GetAutoResize();

            

            // Cleared only after every control holds the object's values, so the next user edit
            // writes a complete, consistent state.
            m_bLoading = false;
        }
    }
}
