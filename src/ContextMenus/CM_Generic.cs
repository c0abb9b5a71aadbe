/*
 * Base context menu. PerformStandardAction is an empty override point for a menu's default
 * command, and MenuItemVisibility enables and shows an item together.
 */
using System.Windows.Forms;

namespace FantasyMaps.ContextMenus
{
    class CM_Generic : ContextMenuStrip
    {
        public virtual void PerformStandardAction()
        {
        }

        protected void MenuItemVisibility(ToolStripMenuItem oItem, bool bVisible)
        {
            oItem.Enabled = bVisible;
            oItem.Visible = bVisible;

        }

    }
}
