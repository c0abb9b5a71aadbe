/*
 * Shows the current canvas as a three-level checkbox tree. Layers sit at the top, drawing objects
 * sit under each unlocked layer, and an object's embedded light or master object sits beneath that
 * object. UpdateTreeLayerPanel rebuilds every node from the model. The check, expand, collapse and
 * double-click handlers write the user's changes (visibility, expanded state, selection) back to
 * the canvas, then rebuild the tree or redraw the map. The toolbar overrides add, delete and
 * reorder layers and objects through m_oCurrentCanvas and refresh through the main form, while
 * node depth alone decides each node's type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps
{
    /// <summary>
    /// Tag holds the layer index (an int) on layer nodes and a DrawingObject on every deeper node,
    /// so code reading Tag must know the node's depth first.
    /// </summary>
    class PanelTreeViewMap : PanelTreeViewGeneric
    {
        public PanelTreeViewMap()
            : base()
        {
            // With HideSelection off, the selected node stays highlighted after focus moves to the
            // map. The checkboxes are what TreeLayerView_AfterCheck turns into layer and object
            // visibility.
            TreeLayerView.HideSelection = false;
            TreeLayerView.CheckBoxes = true;

            // create image list
            ImageList imageList = new ImageList();
            // These keys must match the ImageKey strings assigned in UpdateTreeLayerPanel; a node
            // whose key is missing here shows no icon.
            imageList.Images.Add("locked", MainForm.GetImage(MainForm.ExeIcons.ICON_LOCKED));
            imageList.Images.Add("edit", MainForm.GetImage(MainForm.ExeIcons.ICON_EDIT));
            imageList.Images.Add("paint", MainForm.GetImage(MainForm.ExeIcons.ICON_PAINT));
            imageList.Images.Add("ruler", MainForm.GetImage(MainForm.ExeIcons.ICON_RULER));
            imageList.Images.Add("light", MainForm.GetImage(MainForm.ExeIcons.ICON_LIGHT));

            TreeLayerView.ImageList = imageList;

            TreeLayerView.Scrollable = true;

            // Expand and collapse both go to handlers that copy the node's state into the model,
            // so the next rebuild can restore it.
            TreeLayerView.AfterExpand += new TreeViewEventHandler(TreeLayerView_AfterExpand);
            TreeLayerView.AfterCollapse += new TreeViewEventHandler(TreeLayerView_AfterCollapse);
            // The double-click callback receives no node, which is why TreeLayerView_DoubleClick
            // finds the node by hit-testing the cursor.
            TreeLayerView.SetDoubleClickCallBack(TreeLayerView_DoubleClick);

            TreeLayerView.AfterCheck += new TreeViewEventHandler(TreeLayerView_AfterCheck);
        }



        protected override string TreeViewName
        {
            get { return "Map Explorer"; }
        }
        
        /// <summary>
        /// A root is a layer and a child is an object. A grandchild is an embedded light when its
        /// Tag is an L_Generic, and a master object otherwise. For example, the "Embedded Light"
        /// node built under an object in layer 0 has both a parent and a grandparent, so it is
        /// EMBEDDED_LIGHT. A null node yields UNKNOWN.
        /// </summary>
        protected override TreeViewNodeType GetNodeType(TreeNode n)
        {
            if (n == null) return TreeViewNodeType.UNKNOWN;
            if (n.Parent == null) return TreeViewNodeType.LAYER;
            if (n.Parent.Parent != null)
            {
                if (n.Tag is FantasyMaps.Lights.L_Generic) return TreeViewNodeType.EMBEDDED_LIGHT;
                return TreeViewNodeType.MASTER_OBJECT;
            }
            return TreeViewNodeType.OBJECT;
        }

        public override void OnNewButton()
        {
            // With no canvas there is nothing to add to. Otherwise the tree is refreshed through
            // the main form so the new layer appears.
            if (m_oCurrentCanvas == null) return;
            m_oCurrentCanvas.AddLayer();
            Program.MF.UpdateTreeLayerPanel();
        }

        /// <summary>
        /// Layer nodes take the first branch and every deeper node type takes the second. There the
        /// layer and the object are both resolved from the node.
        /// </summary>
        public override void OnDeleteButton()
        {
            TreeNode n = GetSelectedNode();
            if (n != null)
            {
                TreeViewNodeType NodeType = GetNodeType(n);

                if (NodeType == TreeViewNodeType.LAYER)
                {
                    FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(n);
                    if (l == null) return;
                    // An empty layer is deleted without asking. Only a layer holding objects needs
                    // the Yes/No confirmation, and No leaves everything untouched.
                    if (l.GetNumObjects() > 0)
                    {
                        DialogResult d = MessageBox.Show("Do you really want to delete the layer and all contained objects?", "Confirm Deletion", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                        if (d == DialogResult.No) return;
                    }

                    m_oCurrentCanvas.DeleteLayer(l);
                    // The tree is rebuilt before the selection change is announced. l.Selected is
                    // still read from the removed layer instance to decide whether listeners must
                    // hear about it.
                    Program.MF.UpdateTreeLayerPanel();
                    if (l.Selected) Program.MF.OnChangeSelection();
                    RedrawMap();
                }
                else
                {
                    FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(n);
                    if (l == null) return;

                    DrawingObject o = GetTreeViewObject(n);
                    if (o == null) return;

                    // When DeleteObject returns false nothing is refreshed, so the tree stays as
                    // it was.
                    if (m_oCurrentCanvas.DeleteObject(l, o))
                    {
                        if (o.IsSelected()) Program.MF.OnChangeSelection();
                        Program.MF.UpdateTreeLayerPanel();
                        RedrawMap();
                    }
                }
            }

        }

        /// <summary>
        /// Only layers and top-level objects move. Embedded lights and master objects match neither
        /// branch, so the button does nothing for them.
        /// </summary>
        public override void OnMoveUpButton()
        {
            TreeNode n = GetSelectedNode();
            if (n == null) return;

            TreeViewNodeType NodeType = GetNodeType(n);

            if (NodeType == TreeViewNodeType.LAYER)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(n);
                if (l == null) return;
                // A layer moves by its current index from GetLayerPos. The tree and map are
                // refreshed only when the canvas reports that something actually moved.
                int pos = m_oCurrentCanvas.GetLayerPos(l);
                if (m_oCurrentCanvas.MoveUpLayer(pos))
                {
                    Program.MF.UpdateTreeLayerPanel();
                    RedrawMap();
                }
            }
            else if (NodeType == TreeViewNodeType.OBJECT)
            {
                DrawingObject o = GetTreeViewObject(n);
                if (o == null) return;
                if (m_oCurrentCanvas.MoveUpObjectInLayer(o))
                {
                    Program.MF.UpdateTreeLayerPanel();
                    RedrawMap();
                }
            }

        }

        /// <summary>
        /// Mirrors OnMoveUpButton with the MoveDown canvas calls and the same restriction to layer
        /// and top-level object nodes.
        /// </summary>
        public override void OnMoveDownButton()
        {
            TreeNode n = GetSelectedNode();
            if (n == null) return;

            TreeViewNodeType NodeType = GetNodeType(n);

            if (NodeType == TreeViewNodeType.LAYER)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(n);
                if (l == null) return;
                int pos = m_oCurrentCanvas.GetLayerPos(l);
                if (m_oCurrentCanvas.MoveDownLayer(pos))
                {
                    Program.MF.UpdateTreeLayerPanel();
                    RedrawMap();
                }
            }
            else if (NodeType == TreeViewNodeType.OBJECT)
            {
                DrawingObject o = GetTreeViewObject(n);
                if (o == null) return;
                if (m_oCurrentCanvas.MoveDownObjectInLayer(o))
                {
                    Program.MF.UpdateTreeLayerPanel();
                    RedrawMap();
                }
            }
        }

        
        
        
        /// <summary>
        /// Every call rebuilds the whole tree from the canvas rather than patching nodes, so fonts,
        /// check states, icons and expansion always reflect the model afterwards.
        /// </summary>
        protected override void UpdateTreeLayerPanel()
        {
            // Cleared before the nodes: under Mono, removing the selected node collapses it first
            // (AfterCollapse would mark its layer collapsed, or fail with no canvas) and a selected
            // child outlives the Clear.
            TreeLayerView.SelectedNode = null;
            // With no canvas the tree is simply emptied.
            if (m_oCurrentCanvas == null)
            {
                TreeLayerView.Nodes.Clear();
                return;
            }

            TreeNode newSelectedNode = null;

            TreeLayerView.Nodes.Clear();

            int numLayers = m_oCurrentCanvas.GetNumLayers();

            for (int i = 0; i < numLayers; ++i)
            {
                FantasyMaps.MapClasses.Layer l = m_oCurrentCanvas.GetLayer(i);
                // A null layer ends the loop, so any layers after it are not listed.
                if (l == null) break;
                TreeNode tln = new TreeNode();
                tln.Checked = l.Visible;
                // Layer nodes are tagged with their index i rather than the Layer object itself.
                tln.Tag = i;

                if (l.Locked)
                    tln.ImageKey = "locked";
                else
                    tln.ImageKey = "edit";

                tln.SelectedImageKey = tln.ImageKey;

                // Bold marks the layer the model reports as selected; the same font rule applies
                // to objects, lights and master objects below it.
                if (l.Selected)
                    tln.NodeFont = Program.SelectedNodeFont;
                else
                    tln.NodeFont = Program.NormalNodeFont;

                tln.Text = l.GetName();

                TreeLayerView.Nodes.Add(tln);

                // A locked layer gets no child nodes, so its objects cannot be checked,
                // double-clicked or deleted from the tree.
                if (!l.Locked)
                {
                    // add all the object to this layer
                    for (int j = 0; j < l.GetNumObjects(); ++j)
                    {
                        TreeNode tno = new TreeNode();
                        DrawingObject o = l.GetDrawingObject(j);
                        tno.Checked = !o.Invisible;
                        tno.Tag = o;

                        // Render-bitmap objects get the paint icon, and every other drawing object
                        // shares the ruler icon.
                        if ((o is FantasyMaps.DrawingClasses.D_RenderBitmap)) tno.ImageKey = "paint";
                        else tno.ImageKey = "ruler";

                        tno.SelectedImageKey = tno.ImageKey;

                        if (o.IsSelected())
                        {
                            tno.NodeFont = Program.SelectedNodeFont;
                            // When the model has several selected items, the last one visited in
                            // layer-then-object order becomes the tree's selection. A selected
                            // light or master node, visited after its object, overrides the
                            // object.
                            newSelectedNode = tno;
                        }
                        else
                            tno.NodeFont = Program.NormalNodeFont;


                        tno.Text = o.GetName();

                        // An object can carry both an embedded light and a master object, and each
                        // is added as a child of the object node.
                        DrawingObject light = o.GetEmbeddedObject();

                        if (light != null)
                        {
                            TreeNode tnl = new TreeNode();
                            tnl.Checked = !light.Invisible;
                            tnl.Tag = light;
                            tnl.ImageKey = "light";
                            tnl.SelectedImageKey = tnl.ImageKey;
                            if (light.IsSelected())
                            {
                                tnl.NodeFont = Program.SelectedNodeFont;
                                newSelectedNode = tnl;
                            }
                            else
                                tnl.NodeFont = Program.NormalNodeFont;
                            // The label is fixed; the node is identified by its Tag and its depth,
                            // not by its text.
                            tnl.Text = "Embedded Light";
                            tno.Nodes.Add(tnl);
                        }

                        DrawingObject MasterObject = o.GetMasterObject();

                        if (MasterObject != null)
                        {
                            TreeNode tnm = new TreeNode();
                            tnm.Checked = true; // no invisible master objects
                            tnm.Tag = MasterObject;
                            tnm.ImageKey = "ruler"; // same as drawing objects, i.e. master objects are also drawing objects
                            tnm.SelectedImageKey = tnm.ImageKey;
                            if (MasterObject.IsSelected())
                            {
                                tnm.NodeFont = Program.SelectedNodeFont;
                                newSelectedNode = tnm;
                            }
                            else
                                tnm.NodeFont = Program.NormalNodeFont;
                            tnm.Text = "Master Object";
                            tno.Nodes.Add(tnm);
                        }



                        // Expansion is reapplied from the model's Expanded flags, which the expand
                        // and collapse handlers keep current.
                        if (o.Expanded) tno.Expand();
                        
                        tln.Nodes.Add(tno);
                    }
                }

                // The layer is expanded only after it and all its children are in the tree.
                if (l.Expanded) tln.Expand();

                
                
            }

            // The selection is set last, once all nodes exist, and EnsureVisible scrolls the node
            // into view.
            if (newSelectedNode != null)
            {
                TreeLayerView.SelectedNode = newSelectedNode;
                newSelectedNode.EnsureVisible();
            }

        }

        /// <summary>
        /// A checkbox toggle means visible when checked and invisible when unchecked. A layer goes
        /// through SetLayerInvisible, an object through SetObjectInvisible, and an embedded light
        /// is hidden via its ParentObject. The returned flag says whether the selection changed,
        /// and listeners are told only after the redraw.
        /// </summary>
        void TreeLayerView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            if (node == null) return;
            TreeViewNodeType nodeType = GetNodeType(node);

            bool selection_changed = false;

            if (nodeType == TreeViewNodeType.LAYER)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
                if (l == null) return;

                selection_changed = m_oCurrentCanvas.SetLayerInvisible(l, !node.Checked);

                // remove font mark from all others in this layer
                foreach (TreeNode tn in node.Nodes)
                {
                    tn.NodeFont = Program.NormalNodeFont;
                }
                // The mark is cleared even when the node is checked back on. Bold returns only
                // when a later rebuild finds the item selected.
                node.NodeFont = Program.NormalNodeFont;
            }

            // Master-object nodes are not matched here, so checking one only causes the redraw
            // below.
            if (nodeType == TreeViewNodeType.OBJECT || nodeType == TreeViewNodeType.EMBEDDED_LIGHT)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
                if (l == null) return;

                DrawingObject o = GetTreeViewObject(node);
                if (o == null) return;

                if (nodeType == TreeViewNodeType.EMBEDDED_LIGHT || nodeType == TreeViewNodeType.MASTER_OBJECT)
                {
                    selection_changed = ((FantasyMaps.MapClasses.Map)m_oCurrentCanvas).SetLightInObjectInvisible(l, o.ParentObject, !node.Checked);
                }
                else
                {
                    selection_changed = m_oCurrentCanvas.SetObjectInvisible(l, o, !node.Checked);
                }

                // remove font mark from all others in this layer
                foreach (TreeNode tn in node.Nodes)
                {
                    tn.NodeFont = Program.NormalNodeFont;
                }
                node.NodeFont = Program.NormalNodeFont;
            }

            // The map is redrawn after every check change, including ones that matched no branch.
            RedrawMap();

            if (selection_changed) Program.MF.OnChangeSelection();

        }

        /// <summary>
        /// Stores node.IsExpanded into whichever layer or object the node resolves to, so the model
        /// stays in step for the next rebuild.
        /// </summary>
        void TreeLayerView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
            if (l != null) l.Expanded = node.IsExpanded;
            DrawingObject o = GetTreeViewObject(node);
            if (o != null) o.Expanded = node.IsExpanded;
        }
        /// <summary>
        /// Same body as TreeLayerView_AfterCollapse; reading IsExpanded instead of a constant lets
        /// one body serve both events.
        /// </summary>
        void TreeLayerView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
            if (l != null) l.Expanded = node.IsExpanded;
            DrawingObject o = GetTreeViewObject(node);
            if (o != null) o.Expanded = node.IsExpanded;
        }

        /// <summary>
        /// Double-click means select. A layer is selected and marked bold in place. An object,
        /// embedded light or master object is selected only when its layer is unlocked and visible;
        /// it is made visible first, and then the tree is rebuilt from the model.
        /// </summary>
        void TreeLayerView_DoubleClick()
        {
            // Converts the screen cursor position to tree coordinates to find the node under the
            // mouse; a double-click on empty space does nothing.
            Point pnt = TreeLayerView.PointToClient(Cursor.Position);
            TreeViewHitTestInfo hti = TreeLayerView.HitTest(pnt);

            TreeNode node = hti.Node;
            if (node == null) return;
            TreeViewNodeType nodeType = GetNodeType(node);

            if (nodeType == TreeViewNodeType.LAYER)
            {
                // put font mark
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
                if (l == null) return;

                m_oCurrentCanvas.SelectLayer(l);

                // Fonts change in place only for layers and their direct children; deeper light
                // and master nodes keep the font they had.
                foreach (TreeNode n in TreeLayerView.Nodes)
                {
                    foreach (TreeNode tno in n.Nodes)
                    {
                        tno.NodeFont = Program.NormalNodeFont;
                    }

                    if (n == node)
                    {
                        n.NodeFont = Program.SelectedNodeFont;
                    }
                    else
                    {
                        n.NodeFont = Program.NormalNodeFont;
                    }
                }

                RedrawMap();
                Program.MF.OnChangeSelection();
            }

            if (nodeType == TreeViewNodeType.OBJECT)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
                if (l == null) return;
                DrawingObject o = GetTreeViewObject(node);
                if (o == null) return;
                // A locked or hidden layer refuses the selection outright.
                if (l.Locked) return; // cannot select a locked layer object
                if (!l.Visible) return;

                bool control_down = MainForm.IsControlDown();

                // The object is made visible before it is selected, so double-clicking an
                // unchecked object shows it. The Ctrl state is passed on to SelectObject.
                m_oCurrentCanvas.SetObjectInvisible(l, o, false);
                m_oCurrentCanvas.SelectObject(o, control_down);

                // A full rebuild, rather than local font edits, picks up the new selection and
                // visibility from the model.
                UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
                Program.MF.OnChangeSelection();
            }

            if (nodeType == TreeViewNodeType.EMBEDDED_LIGHT || nodeType == TreeViewNodeType.MASTER_OBJECT)
            {
                FantasyMaps.MapClasses.Map m = GetMap();
                if (m == null) return;
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(node);
                if (l == null) return;
                if (l.Locked) return;
                if (!l.Visible) return;
                DrawingObject o = GetTreeViewObject(node);
                if (o == null) return;
                DrawingObject parent_obj = o.ParentObject;
                if (parent_obj == null) return;
                // A light or master object inside a hidden parent object cannot be selected.
                if (parent_obj.Invisible) return;

                // Makes the light in the parent visible and ticks the node to match before
                // selecting the item inside its parent.
                m.SetLightInObjectInvisible(l, parent_obj, false);
                node.Checked = true;
                m.SelectObjectInObject(l, o);

                UpdateTreeLayerPanel();
                Program.MF.RedrawMap();
                Program.MF.OnChangeSelection();
            }



        }


        /// <summary>
        /// Attaches the menu that matches the node type. The node is made the selected one first,
        /// and SetEnables adjusts the menu items for that layer or object. Embedded-light and
        /// master-object nodes get no menu here.
        /// </summary>
        protected override void setContextMenu(TreeNode n)
        {
            if (n == null) return;
            TreeViewNodeType NodeType = GetNodeType(n);


            if (NodeType == TreeViewNodeType.MAP_CHARS)
            {
                n.ContextMenuStrip = Program.MapCharactersContextMenu;
            }

            if (NodeType == TreeViewNodeType.LAYER)
            {
                FantasyMaps.MapClasses.Layer l = GetTreeViewLayer(n);
                if (l == null) return;
                TreeLayerView.SelectedNode = n;
                n.ContextMenuStrip = Program.LayerContextMenu;
                Program.LayerContextMenu.SetEnables(l);
            }
            else if (NodeType == TreeViewNodeType.OBJECT)
            {
                // The direct cast relies on object nodes always being tagged with a DrawingObject
                // by UpdateTreeLayerPanel.
                DrawingObject o = (DrawingObject)n.Tag;
                TreeLayerView.SelectedNode = n;
                n.ContextMenuStrip = Program.DrawinObjectContextMenu;
                Program.DrawinObjectContextMenu.SetEnables(o);

            }
        }

        /// <summary>
        /// True only when the selected node sits below layer level and its Tag is a D_Group. Layer
        /// nodes fail the Parent check before their int Tag is ever tested.
        /// </summary>
        public bool IsSelectedGroup()
        {
            TreeNode n = TreeLayerView.SelectedNode;
            if (n == null) return false;
            if (n.Parent == null) return false;
            DrawingObject o = n.Tag as DrawingObject;
            if (o == null) return false;
            return (o is FantasyMaps.DrawingClasses.D_Group);
        }
    }
}
