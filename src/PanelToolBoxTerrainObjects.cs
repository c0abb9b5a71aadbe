/*
 * Shows two multi-state tool buttons for drawing terrain objects, one for lines and one for
 * polygons, and keeps them in step with the tool box's current mode. The constructor builds and
 * places the buttons, and a resize places them again. UpdatePanelsVisibility shows the panel only
 * for a Terrain canvas in OBJECTS edit mode. NotifyGuiMode checks whichever button owns the active
 * mode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class PanelToolBoxTerrainObjects : PanelToolBoxGeneric
    {
        MyToolButton btnTerrainLine;
        MyToolButton btnTerrainPoly;

        public PanelToolBoxTerrainObjects(PanelToolBox parentPanel)
            : base(parentPanel)
        {
            CreateControls();
            Resize += PanelToolBoxTerrainObjects_Resize;
        }

        void PanelToolBoxTerrainObjects_Resize(object sender, EventArgs e)
        {
            Control_Positioning();
        }

        private void CreateControls()
        {
            btnTerrainLine = new MyToolButton();
            // Each AddState pairs an icon with the GuiMode that state selects; the line button
            // holds the LINE and BRANCHES states.
            btnTerrainLine.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_LINE), PanelToolBox.GuiMode.LINE);
            btnTerrainLine.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_BRANCHES), PanelToolBox.GuiMode.BRANCHES);
            // Both buttons share the ButtonStateChanged handler.
            btnTerrainLine.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            Controls.Add(btnTerrainLine);


            btnTerrainPoly = new MyToolButton();
            // The polygon button holds four states, added in the order POLY, POLY_ADD, POLY_DEL,
            // POLY_CONT.
            btnTerrainPoly.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY), PanelToolBox.GuiMode.POLY);
            btnTerrainPoly.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_ADD), PanelToolBox.GuiMode.POLY_ADD);
            btnTerrainPoly.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_DEL), PanelToolBox.GuiMode.POLY_DEL);
            btnTerrainPoly.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_POLY_CONT), PanelToolBox.GuiMode.POLY_CONT);
            btnTerrainPoly.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            Controls.Add(btnTerrainPoly);


            Control_Positioning();
        }
        void Control_Positioning()
        {
            int topspace = 10;
            int midspace = 5;

            int x = 60;

            // Both buttons sit 10 pixels from the top, the line button at x 5 and the polygon
            // button at a fixed x of 60, whatever the panel width.
            btnTerrainLine.Location = new Point(midspace, topspace);
            btnTerrainPoly.Location = new Point(x, topspace);
        }

        public override void UpdatePanelsVisibility()
        {
            Visible = (m_oCurrentCanvas is Terrain) && m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.OBJECTS;
        }

        public override void NotifyGuiMode(PanelToolBox.GuiMode Mode)
        {
            // A button is checked when the mode is any of the states it holds, so a mode set from
            // elsewhere still highlights the right button.
            btnTerrainLine.Checked = (Mode == PanelToolBox.GuiMode.LINE) || (Mode == PanelToolBox.GuiMode.BRANCHES);
            btnTerrainPoly.Checked = (Mode == PanelToolBox.GuiMode.POLY) || (Mode == PanelToolBox.GuiMode.POLY_ADD) || (Mode == PanelToolBox.GuiMode.POLY_DEL) || (Mode == PanelToolBox.GuiMode.POLY_CONT);
        }
    }
}
