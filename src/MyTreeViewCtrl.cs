using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// TreeView whose mouse presses go to callbacks instead of the default handling: a left
    /// press neither selects nor expands by itself (the click callback does both), a double click
    /// does not toggle the node, and a right click shows no menu until the right-click callback,
    /// called on the release, does. Presses on a node's check box keep the default handling, so
    /// AfterCheck still fires. The callbacks take no arguments; they hit-test Cursor.Position
    /// themselves.
    /// </summary>
    public class MyTreeViewCtrl : TreeView
    {
        public delegate void CallBack();

        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;

        private CallBack m_cbClick;
        private CallBack m_cbRightClick;
        private CallBack m_cbDoubleClick;

        public void SetClickCallBack(CallBack cb)
        {
            m_cbClick = cb;
        }

        public void SetRightClickCallBack(CallBack cb)
        {
            m_cbRightClick = cb;
        }

        public void SetDoubleClickCallBack(CallBack cb)
        {
            m_cbDoubleClick = cb;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                case WM_LBUTTONDBLCLK:
                    if (HitTest(PointToClient(Cursor.Position)).Location == TreeViewHitTestLocations.StateImage)
                    {
                        break;
                    }
                    Focus();
                    if (m.Msg == WM_LBUTTONDOWN)
                    {
                        if (m_cbClick != null)
                        {
                            m_cbClick();
                        }
                    }
                    else if (m_cbDoubleClick != null)
                    {
                        m_cbDoubleClick();
                    }
                    return;
                case WM_RBUTTONDOWN:
                    Focus();
                    return;
                case WM_RBUTTONUP:
                    // On release, so a menu whose Opening looks at the held buttons (the object
                    // menu cancels itself while the right button is down) sees it released.
                    if (m_cbRightClick != null)
                    {
                        m_cbRightClick();
                    }
                    return;
            }
            base.WndProc(ref m);
        }
    }
}
