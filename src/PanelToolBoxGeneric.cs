/*
 * Base class for toolbox sections, supplying defaults: hidden, an empty brush, brush size and
 * intensity of 20, and painting mode on. It holds the parent PanelToolBox. ButtonStateChanged
 * passes tool-button keys to the parent's SelectMode. OnChangeCanvas triggers
 * UpdateDataFromCanvas.
 */
using System.Windows.Forms;


namespace FantasyMaps
{
    class PanelToolBoxGeneric : GUIPanel
    {
        protected PanelToolBox m_pParentPanel;
        /// <summary>
        /// Set by subclasses around their own programmatic updates of controls; nothing in this
        /// class reads it.
        /// </summary>
        protected bool m_bDisableCallbacks;

        public PanelToolBoxGeneric(PanelToolBox parentPanel)
        {
            m_pParentPanel = parentPanel;
        }

        public virtual void UpdateDataFromCanvas()
        {
        }

        protected override void OnChangeCanvas()
        {
            UpdateDataFromCanvas();
        }

        public virtual void UpdatePanelsVisibility()
        {
            Visible = false;
        }

        public virtual DrawingClasses.D_Brush GetBrushStyle()
        {
            DrawingClasses.D_Brush pBrushStyle = new FantasyMaps.DrawingClasses.D_Brush();
            return pBrushStyle;
        }

        public virtual int GetBrushSize()
        {
            return 20;
        }

        public virtual int GetBrushIntensity()
        {
            return 20;
        }

        /// <summary>
        /// Casts the button's int key back to a GuiMode, so button state keys must be GuiMode
        /// values.
        /// </summary>
        protected void ButtonStateChanged(object sender, int Key)
        {
            m_pParentPanel.SelectMode((PanelToolBox.GuiMode)Key);
        }

        public virtual void NotifyGuiMode(PanelToolBox.GuiMode Mode)
        {
        }

        public virtual bool DrawingPaintingMode()
        {
            return true;
        }


    }
}
