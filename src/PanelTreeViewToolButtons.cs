/*
 * Provides a strip of four image buttons (new, delete, move up and move down) that forward their
 * clicks to the tree view panel given at construction. Call Positioning after the strip is sized,
 * because it splits the current width into four equal slots.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelTreeViewToolButtons : GUIPanel
    {
        Button TreeLayerAddBtn;
        Button TreeLayerRmvBtn;
        Button TreeLayerUpBtn;
        Button TreeLayerDwBtn;
        /// <summary>
        /// The tree panel that receives the button actions; the handlers do nothing if it is null.
        /// </summary>
        protected PanelTreeViewGeneric m_pParent = null;

        public PanelTreeViewToolButtons(PanelTreeViewGeneric pParent)
        {
            m_pParent = pParent;

            TreeLayerAddBtn = new Button();
            // Each icon is scaled into a new 20 by 20 bitmap to fit the 20-pixel button height
            // that Positioning uses.
            TreeLayerAddBtn.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_NEW), new Size(20, 20));
            TreeLayerAddBtn.Click += OnAddLayer;

            TreeLayerRmvBtn = new Button();
            TreeLayerRmvBtn.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_TRASH), new Size(20, 20));
            TreeLayerRmvBtn.Click += OnRemoveObject;

            TreeLayerUpBtn = new Button();
            TreeLayerUpBtn.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_UP), new Size(20, 20));
            TreeLayerUpBtn.Click += OnMoveUp;

            TreeLayerDwBtn = new Button();
            TreeLayerDwBtn.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_DOWN), new Size(20, 20));
            TreeLayerDwBtn.Click += OnMoveDown;

            Controls.Add(TreeLayerAddBtn);
            Controls.Add(TreeLayerRmvBtn);
            Controls.Add(TreeLayerUpBtn);
            Controls.Add(TreeLayerDwBtn);


            Paint += OnPaintTreeViewButtons;

        }

        void OnPaintTreeViewButtons(object sender, PaintEventArgs e)
        {
        }

        public void Positioning()
        {
            // Each button gets a quarter of the width less one pixel and is placed at a multiple
            // of that width. For a 200-pixel strip that is 49 pixels, at x offsets 0, 49, 98 and
            // 147.
            int Width = Size.Width / 4 - 1;

            TreeLayerAddBtn.Location = new Point(0,0);
            TreeLayerAddBtn.Size = new Size(Width, 20);
            TreeLayerAddBtn.Visible = true;

            TreeLayerRmvBtn.Location = new Point(Width, Size.Height-20);
            TreeLayerRmvBtn.Size = new Size(Width, 20);

            TreeLayerUpBtn.Location = new Point(2*Width, Size.Height-20);
            TreeLayerUpBtn.Size = new Size(Width, 20);

            TreeLayerDwBtn.Location = new Point(3 * Width, Size.Height - 20);
            TreeLayerDwBtn.Size = new Size(Width, 20);
        }

        /// <summary>
        /// Each click handler forwards to the matching button method of the parent tree panel.
        /// </summary>
        void OnAddLayer(object sender, EventArgs e)
        {
            if (m_pParent != null)
            {
                m_pParent.OnNewButton();
            }
        }

        void OnRemoveObject(object sender, EventArgs e)
        {
            if (m_pParent != null)
            {
                m_pParent.OnDeleteButton();
            }
        }

        void OnMoveUp(object sender, EventArgs e)
        {
            if (m_pParent != null)
            {
                m_pParent.OnMoveUpButton();
            }
        }

        void OnMoveDown(object sender, EventArgs e)
        {
            if (m_pParent != null)
            {
                m_pParent.OnMoveDownButton();
            }
        }
    }
}
