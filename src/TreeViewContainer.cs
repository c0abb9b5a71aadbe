/*
 * Hosts the side tree views and chooses which of them the current canvas shows. Ordinary maps get
 * the map tree with its tool button strip, and campaign maps get the campaign tree stacked above
 * the campaign map tree. A canvas change passes the canvas to every child panel and recomputes
 * layout and visibility, and UpdateTreeLayerPanel refreshes only the panels still visible. The
 * container can be resized by dragging a strip on its right edge. When unpinned, it can be
 * collapsed to zero width and restored, and each change is reported through a callback.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;


namespace FantasyMaps
{
    class TreeViewContainer : GUIPanel
    {
        private PanelTreeViewMap TreeLayerPanel;
        private PanelTreeViewCampaign TreeLayerPanelCampaign;
        private PanelTreeViewCampaignMap TreeLayerPanelCampaignMap;

        private PanelTreeViewToolButtons TreeLayerButtons;
        /// <summary>
        /// Width of the draggable border on the right; child panels are sized to leave it free.
        /// </summary>
        private int RightBorderSize = 4;

        private bool bDragging = false;
        int toolbuttonsheight = 20;

        CheckBox btnPin;
        /// <summary>
        /// Pinned by default, matching the pin checkbox's initial checked state; while pinned,
        /// hiding and showing do nothing.
        /// </summary>
        bool m_bPinned = true;
        /// <summary>
        /// The width saved on hide and restored on show.
        /// </summary>
        int m_iOldWidth;

        private Action m_aCallBackAction = null;


        public TreeViewContainer()
        {
            BorderStyle = BorderStyle.FixedSingle;

            Paint += OnPaintTreeView;
            Resize += TreeViewContainer_Resize;
            MouseMove += TreeViewContainer_MouseMove;
            MouseDown += TreeViewContainer_MouseDown;
            MouseUp += TreeViewContainer_MouseUp;
            MouseLeave += TreeViewContainer_MouseLeave;

            CreateControls();

            CreaatePinControl();
        }

        void TreeViewContainer_MouseLeave(object sender, EventArgs e)
        {
            bDragging = false;
        }

        void TreeViewContainer_MouseUp(object sender,MouseEventArgs e)
        {
            bDragging = false;
        }

        void TreeViewContainer_MouseDown(object sender, MouseEventArgs e)
        {
            // A press within the rightmost RightBorderSize pixels starts a resize drag; releasing
            // the button or leaving the control ends it.
            if (e.X > Width - RightBorderSize)
            {
                bDragging = true;
            }
        }

        void TreeViewContainer_MouseMove(object sender,MouseEventArgs e)
        {
            if (e.X > Width - RightBorderSize || bDragging)
            {
                Cursor.Current = Cursors.SizeWE;
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }

            if (bDragging)
            {
                // The new width puts the pointer in the middle of the border: with the 4-pixel
                // border, a pointer at x 250 gives a width of 252.
                Width = e.X + RightBorderSize / 2;
            }
        }

        void TreeViewContainer_Resize(object sender, EventArgs e)
        {
            ResizeInternalPanels();
            RepositionPin();

            // The main form is notified only after the children and the pin have been laid out.
            Program.MF.OnResizeTreeView();
        }

        protected void CreaatePinControl()
        {
            btnPin = new CheckBox();
            btnPin.Text = "<";
            btnPin.Size = new Size(15, 15);
            btnPin.Location = new Point( Size.Width-15, 0 );
            btnPin.Appearance = Appearance.Button;
            btnPin.Font = new Font("Arial", 4.0f);
            btnPin.Checked = true;
            btnPin.Click += btnPin_Click;
            btnPin.Visible = true;
            Controls.Add(btnPin);

            btnPin.BringToFront();
        }

        public void HideVisibile()
        {
            if( !m_bPinned )
            {
                // Only an expanded container is collapsed, so a second call cannot overwrite the
                // saved width with 0.
                if( Size.Width>0 )
                {
                    m_iOldWidth = Size.Width;
                    Width = 0;
                    Invalidate();

                    if( m_aCallBackAction != null ) m_aCallBackAction();
                }
            }
        }

        public void ShowVisibile()
        {
            if( !m_bPinned )
            {
                // Only a collapsed container is restored, to the width saved by the last
                // HideVisibile.
                if( Size.Width==0 )
                {
                    Width = m_iOldWidth;
                    Invalidate();

                    if (m_aCallBackAction != null) m_aCallBackAction();
                }
            }
        }

        private void btnPin_Click(object sender, EventArgs e)
        {
            m_bPinned = btnPin.Checked;
        }

        public void SetChangeVisibilityCallback( Action OnChangeVisibleCallback )
        {
            m_aCallBackAction = OnChangeVisibleCallback;
        }

        public void RepositionPin()
        {
            btnPin.Location = new Point(Size.Width - 17, 0);
        }

        private void CreateControls()
        {
            TreeLayerPanel = new PanelTreeViewMap();
            TreeLayerPanelCampaign = new PanelTreeViewCampaign();
            // The tool button strip drives only the ordinary map tree panel.
            TreeLayerButtons = new PanelTreeViewToolButtons(TreeLayerPanel);
            TreeLayerPanelCampaignMap = new PanelTreeViewCampaignMap();

            TreeLayerPanel.Visible = false;
            TreeLayerPanelCampaign.Visible = false;
            TreeLayerButtons.Visible = false;
            TreeLayerPanelCampaignMap.Visible = false;

            Controls.Add(TreeLayerPanelCampaignMap);
            Controls.Add(TreeLayerPanel);
            Controls.Add(TreeLayerPanelCampaign);
            Controls.Add(TreeLayerButtons);
        }

        void OnPaintTreeView(object sender, PaintEventArgs e)
        {
            // Draws the frame below the 15-pixel title strip that holds the pin, then the grey
            // resize bar centred on the right border.
            e.Graphics.DrawRectangle(MainForm.TitleBorderPen, new Rectangle(new Point(0, 15), new Size(Width, Height - 15)));
            Pen myPen = new Pen(Color.DarkGray, RightBorderSize);
            e.Graphics.DrawLine(myPen, Width - RightBorderSize / 2, 15, Width - RightBorderSize / 2, Height);
        }

        private bool CampaignPanelVisible
        {
            get
            {
                if (!CanvasLoaded) return false;
                return (m_oCurrentCanvas as CampaignMap != null);
            }
        }

        private bool CampaignTreeLayerPanelVisible
        {
            get
            {
                // True for a campaign map, or when no canvas is open in campaign mode, but never
                // on a client. This value also decides whether the campaign map tree is shown.
                return (m_oCurrentCanvas as CampaignMap != null || (m_oCurrentCanvas == null && Program.MF.CampaignMode)) && !Program.IsClient;
            }
            
        }

        private bool MapTreeLayerPanelVisible
        {
            get
            {
                if( !CanvasLoaded ) return false;
                return (m_oCurrentCanvas as CampaignMap == null);
            }
        }

        private bool ToolButtonsPanelVisible
        {
            get
            {
                if( !CanvasLoaded ) return false;
                return (m_oCurrentCanvas as CampaignMap == null);
            }
        }

        protected void ResizeInternalPanels()
        {
            int nWidth = Width - RightBorderSize;

            // When the campaign trees are shown, they split the height in half, one above the
            // other. The map tree leaves toolbuttonsheight pixels at the bottom for the button
            // strip.
            TreeLayerPanelCampaign.Size = new Size(nWidth, CampaignTreeLayerPanelVisible ? Height / 2 : Height);
            TreeLayerPanelCampaignMap.Size = new Size(nWidth, CampaignTreeLayerPanelVisible ? Height / 2 : Height);
            TreeLayerPanel.Size = new Size(nWidth, Height - toolbuttonsheight);
            TreeLayerButtons.Size = new Size(nWidth, toolbuttonsheight);

            TreeLayerPanelCampaign.Positioning();
            TreeLayerPanelCampaignMap.Positioning();
            TreeLayerButtons.Positioning();
            TreeLayerPanel.Positioning();
        }

        /// <summary>
        /// Places each panel as well as showing or hiding it; the campaign map tree starts halfway
        /// down only when the campaign trees are shown.
        /// </summary>
        protected void UpdatePanelVisibility()
        {
            TreeLayerPanelCampaign.Location = new Point(0, 0);
            TreeLayerPanelCampaignMap.Location = new Point(0, CampaignTreeLayerPanelVisible ? Height / 2 : 0);
            TreeLayerPanel.Location = new Point(0,0);
            TreeLayerButtons.Location = new Point(0,Height - toolbuttonsheight);

            TreeLayerPanelCampaign.Visible = CampaignTreeLayerPanelVisible;
            TreeLayerPanelCampaignMap.Visible = CampaignTreeLayerPanelVisible;
            TreeLayerPanel.Visible = MapTreeLayerPanelVisible;
            TreeLayerButtons.Visible = ToolButtonsPanelVisible;

            RepositionPin();

            Invalidate();
        }

        protected override void OnChangeCanvas() 
        {
            TreeLayerPanel.SetCanvasReference(m_oCurrentCanvas);
            TreeLayerPanelCampaign.SetCanvasReference(m_oCurrentCanvas);
            TreeLayerButtons.SetCanvasReference(m_oCurrentCanvas);
            TreeLayerPanelCampaignMap.SetCanvasReference(m_oCurrentCanvas);

            UpdatePanelVisibility();
        }

        public void UpdateTreeLayerPanel()
        {
            // Visibility is recomputed first, so only the panels now shown are rebuilt.
            UpdatePanelVisibility();

            if (TreeLayerPanel.Visible)
            {
                TreeLayerPanel.UpdatePanel();
            }
            if (TreeLayerPanelCampaign.Visible)
            {
                TreeLayerPanelCampaign.UpdatePanel();
            }
            if (TreeLayerPanelCampaignMap.Visible)
            {
                TreeLayerPanelCampaignMap.UpdatePanel();
            }
        }
    }
}
