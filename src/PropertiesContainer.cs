/*
 * Holds the general properties panel, the chat panel and the movement panel side by side, and
 * keeps them sized and shown to match the current canvas. UpdatePanelVisibility gives each child
 * the canvas and recomputes the layout. It runs on resize, on canvas change, and before each child
 * is refreshed. Insertion, drag and rotate calls from outside are forwarded to the properties
 * panel, and network status changes go to the chat panel.
 */
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    internal class PropertiesContainer : GUIPanel
    {
        PanelProperties m_pPanelProperties;
        PanelPropertyMovement   m_pPanelMovement;
        PanelPropertyChat       m_pPanelChat;
        public PropertiesContainer()
        {
            m_pPanelProperties = new PanelProperties() ;
            m_pPanelMovement = new PanelPropertyMovement();
            m_pPanelChat = new PanelPropertyChat();
            Controls.Add(m_pPanelProperties);
            Controls.Add(m_pPanelMovement);
            Controls.Add(m_pPanelChat);
            Paint += OnPaintContainer;
            Resize += PropertiesContainer_Resize;
        }

        private void PropertiesContainer_Resize(object sender, EventArgs e)
        {
            UpdatePanelVisibility();
        }

        void OnPaintContainer(object sender, PaintEventArgs e)
        {
            // Draws the outer border; with no canvas loaded the children are hidden, and a second
            // rectangle from y 15 frames the empty area.
            e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 0, Width, Height);
            if (CanvasLoaded == false)
                e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 15, Width, Height - 15);
        }

        public override void OnNetworkConnectionStatusChanged()
        {
            m_pPanelChat.OnNetworkConnectionStatusChanged();
        }
        /// <summary>
        /// Layout comes first so the children update at their new sizes and visibility.
        /// </summary>
        protected override void OnUpdatePanel()
        {
            UpdatePanelVisibility();
            m_pPanelProperties.UpdatePanel();
            m_pPanelMovement.UpdatePanel();
            m_pPanelChat.UpdatePanel();
        }
        public bool InsertingMode()
        {
            return m_pPanelProperties.InsertingMode();
        }
        public void OnEndInsertion()
        {
            m_pPanelProperties.OnEndInsertion();
        }
        public DrawingObject CreateNewObject()
        {
            return m_pPanelProperties.CreateNewObject();
        }
        public void OnDragObject()
        {
            m_pPanelProperties.OnDragObject();
        }
        public void OnRotateObject()
        {
            m_pPanelProperties.OnRotateObject();
        }
        protected override void OnChangeCanvas()
        {
            m_pPanelProperties.SetCanvasReference(m_oCurrentCanvas);
            m_pPanelMovement.SetCanvasReference(m_oCurrentCanvas);
            m_pPanelChat.SetCanvasReference(m_oCurrentCanvas);

            UpdatePanelVisibility();
        }
        protected void UpdatePanelVisibility()
        {
            m_pPanelProperties.SetCanvasReference(m_oCurrentCanvas);
            m_pPanelMovement.SetCanvasReference(m_oCurrentCanvas);
            m_pPanelChat.SetCanvasReference(m_oCurrentCanvas);

            int nPanelMovementWidth = 300;
            int nPanelChatWidth = 300;

            bool bCanvasLoaded = CanvasLoaded;
            // Movement is shown only for a campaign map on a non-client instance, and chat for any
            // loaded campaign map.
            bool bMovementVisible = CanvasLoaded && (m_oCurrentCanvas is CampaignMap) && (!Program.IsClient);
            bool bChatVisible = CanvasLoaded && (m_oCurrentCanvas is CampaignMap);

            int CurrentX = 0;
            // This local Width shadows the control property and holds the width left for the
            // properties panel after the fixed 300 px columns. Example: at 1000 px with a campaign
            // map and not a client, properties gets 400, chat sits at x 400 and movement at x 700;
            // as a client, properties gets 700 and chat sits at x 700.
            int Width = this.Width;
            if (bMovementVisible)
                Width -= nPanelMovementWidth;
            if (bChatVisible)
                Width -= nPanelChatWidth;


            // Children are placed left to right by advancing CurrentX past each one that is shown.
            m_pPanelProperties.Location = new System.Drawing.Point(CurrentX, 0);
            m_pPanelProperties.Size = new System.Drawing.Size(Width, Height);
            m_pPanelProperties.Visible = bCanvasLoaded;
            if (bCanvasLoaded)
                CurrentX += m_pPanelProperties.Size.Width;

            m_pPanelChat.Location = new System.Drawing.Point(CurrentX, 0);
            m_pPanelChat.Size = new System.Drawing.Size(0, Height);
            m_pPanelChat.Size = new System.Drawing.Size(nPanelChatWidth, Height);
            m_pPanelChat.Visible = bChatVisible;
            if (bChatVisible)
                CurrentX += m_pPanelChat.Size.Width;
            
            m_pPanelMovement.Location = new System.Drawing.Point(CurrentX, 0);
            m_pPanelMovement.Size = new System.Drawing.Size(nPanelMovementWidth, Height);
            m_pPanelMovement.Visible = bMovementVisible;
            if (bCanvasLoaded)
                CurrentX += m_pPanelMovement.Size.Width;
            this.Invalidate();
            
        }
    }
}
