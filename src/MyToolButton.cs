using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Toolbox toggle button holding one or more states, each an image and an int key (a
    /// PanelToolBox.GuiMode value). A click on an unchecked button checks it and reports its
    /// current state; a click on a checked button moves to the next state, wrapping to the first,
    /// and reports that one. The owner sets Checked back from the mode it then selects.
    /// </summary>
    public class MyToolButton : CheckBox
    {
        public delegate void EventHandler(object sender, int Key);
        public event EventHandler StateChanged;

        private List<Image> m_lImages = new List<Image>();
        private List<int> m_lKeys = new List<int>();
        private int m_iSelectedState = 0;

        public MyToolButton()
            : this(45)
        {
        }

        public MyToolButton(int width)
        {
            // Checked is handled in OnClick, so a click on a checked button does not uncheck it.
            AutoCheck = false;
            Appearance = Appearance.Button;
            ImageAlign = ContentAlignment.MiddleCenter;
            Size = new Size(width, width);
        }

        public void AddState(Image img, int key)
        {
            m_lImages.Add(img);
            m_lKeys.Add(key);
            if (m_lImages.Count == 1)
            {
                Image = img;
            }
        }

        public void AddState(Image img, PanelToolBox.GuiMode mode)
        {
            AddState(img, (int)mode);
        }

        public int GetSelectedState()
        {
            return m_lKeys[m_iSelectedState];
        }

        protected override void OnClick(EventArgs e)
        {
            if (Checked && m_lKeys.Count > 1)
            {
                m_iSelectedState = (m_iSelectedState + 1) % m_lKeys.Count;
                Image = m_lImages[m_iSelectedState];
            }
            Checked = true;

            base.OnClick(e);

            if (StateChanged != null)
            {
                StateChanged(this, m_lKeys[m_iSelectedState]);
            }
        }
    }
}
