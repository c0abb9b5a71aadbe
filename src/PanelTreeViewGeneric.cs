/*
 * Base panel for the tree views. It hosts a MyTreeViewCtrl below a painted title tab and routes
 * node clicks and right clicks. Node typing, context menus, button actions and repopulation are
 * left to derived classes through virtual members. UpdateTreeLayerPanel runs whenever the panel
 * updates or the canvas changes, and GetTreeViewLayer maps any node back to its layer by walking
 * up to the node whose Tag holds the layer index.
 */
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;
using System.Windows.Forms;

namespace FantasyMaps
{
    internal class PanelTreeViewGeneric : GUIPanel
    {
        protected MyTreeViewCtrl TreeLayerView;


        public PanelTreeViewGeneric()
        {
            Paint += OnPaintTreeLayer;

            TreeLayerView = new MyTreeViewCtrl();
            TreeLayerView.Scrollable = true;
            TreeLayerView.Font = Program.NormalNodeFont;
            TreeLayerView.SetClickCallBack(TreeLayerView_NodeMouseClick);
            TreeLayerView.SetRightClickCallBack(TreeLayerView_NodeRightClick);
            Controls.Add(TreeLayerView);
        }


        protected override void OnUpdatePanel()
        {
            UpdateTreeLayerPanel();
        }
        protected override void OnChangeCanvas()
        {
            UpdateTreeLayerPanel();
        }
        
        /// <summary>
        /// Text drawn in the title tab; derived panels override it.
        /// </summary>
        protected virtual string TreeViewName
        {
            get { return "TreeView"; }
        }

        public enum TreeViewNodeType
        {
            CMP_CHARS, MAPS, CMP_CHAR, MAP, MAP_CHARS, MAP_CHAR, INMAP_CHARS, INMAP_CHAR, LAYER, OBJECT, EMBEDDED_LIGHT, MASTER_OBJECT, UNKNOWN
        }

        
        
        /// <summary>
        /// The base version knows no node kinds, so GetTreeViewLayer returns null here unless a
        /// derived class overrides this.
        /// </summary>
        protected virtual TreeViewNodeType GetNodeType(TreeNode n)
        {
            return TreeViewNodeType.UNKNOWN;
        }

        ///EVENTS
        public virtual void OnNewButton()
        {

        }
        public virtual void OnDeleteButton()
        {

        }
        public virtual void OnMoveUpButton()
        {

        }
        public virtual void OnMoveDownButton()
        {

        }
        
        /// <summary>
        /// Leaves the top 15 px free for the title tab painted in OnPaintTreeLayer.
        /// </summary>
        public void Positioning()
        {
            TreeLayerView.Location = new System.Drawing.Point(0, 15);
            TreeLayerView.Size = new System.Drawing.Size(Size.Width, Size.Height - 15);
        }

        protected virtual void UpdateTreeLayerPanel()
        {

        }

        public TreeNode GetSelectedNode()
        {
            return TreeLayerView.SelectedNode;
        }
        /// <summary>
        /// Layer nodes carry their layer index as an int Tag. Object nodes sit one level below a
        /// layer, and embedded light and master object nodes two levels below, so the index is read
        /// from the parent or the grandparent. Example: a light under an object under layer 3 reads
        /// 3 from n.Parent.Parent.Tag.
        /// </summary>
        public Layer GetTreeViewLayer(TreeNode n)
        {
            TreeViewNodeType nType = GetNodeType(n);
            if (nType == TreeViewNodeType.LAYER)
                return m_oCurrentCanvas.GetLayer((int)n.Tag);
            else if (nType == TreeViewNodeType.OBJECT)
                return m_oCurrentCanvas.GetLayer((int)n.Parent.Tag);
            else if (nType == TreeViewNodeType.EMBEDDED_LIGHT || nType == TreeViewNodeType.MASTER_OBJECT)
                return m_oCurrentCanvas.GetLayer((int)n.Parent.Parent.Tag);
            return null;
        }

        /// <summary>
        /// Returns null for nodes whose Tag is not a DrawingObject, such as layer nodes holding an
        /// int index.
        /// </summary>
        public DrawingObject GetTreeViewObject(TreeNode n)
        {
            if (n.Tag is DrawingObject)
                return (DrawingObject)n.Tag;
            return null;
        }

        protected void TreeLayerView_NodeRightClick()
        {
            // The callbacks receive no arguments, so the node is found by hit-testing the current
            // cursor position.
            System.Drawing.Point p = TreeLayerView.PointToClient(System.Windows.Forms.Cursor.Position);
            TreeViewHitTestInfo hit = TreeLayerView.HitTest(p);
            TreeNode n = hit.Node;
            if (n == null)
                return;
            // The menu is rebuilt for the clicked node just before it is shown; the selection is
            // left unchanged.
            setContextMenu(n);
            if (n.ContextMenuStrip != null)
                n.ContextMenuStrip.Show(System.Windows.Forms.Cursor.Position);
        }
        protected void TreeLayerView_NodeMouseClick()
        {
            System.Drawing.Point p = TreeLayerView.PointToClient(Cursor.Position);
            TreeViewHitTestInfo hit = TreeLayerView.HitTest(p);
            TreeNode n = hit.Node;
            if (n == null)
                return;
            // Clicking the expand box only toggles the node; it neither selects the node nor sets
            // its menu.
            if (hit.Location == TreeViewHitTestLocations.PlusMinus)
            {
                if (n.IsExpanded)
                    n.Collapse();
                else
                    n.Expand();
                return;
            }


            setContextMenu(n);
            TreeLayerView.SelectedNode = n;

        }

        /// <summary>
        /// The base version leaves nodes with no menu, so a right click shows nothing unless a
        /// derived class overrides this.
        /// </summary>
        protected virtual void setContextMenu(TreeNode n)
        {
            n.ContextMenuStrip = null;
        }

        protected void    OnPaintTreeLayer(object sender, PaintEventArgs e)
        {
            if (this.Width == 0)
                return;

            MainForm.PaintTabBox(e.Graphics, 0, 0, -1, TreeViewName, true, false);
        }
    }
}
