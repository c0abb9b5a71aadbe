/*
 * Shows the current campaign as a tree with two root nodes: "Unique Characters" tagged 1 and
 * "Maps" tagged 2. Each child is tagged with its index in the campaign. GetNodeType classifies a
 * node by its own Tag if it is a root and by its parent's Tag otherwise, and that type chooses the
 * context menu and the double-click action. UpdateTreeLayerPanel rebuilds the whole tree on each
 * call and reselects the previous node by type and index. On a client, only the player's own
 * characters are listed and the Maps root is left out.
 */
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps;
using FantasyMaps.Lights;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    class PanelTreeViewCampaign : PanelTreeViewGeneric
    {
        public PanelTreeViewCampaign()
        {
            // HideSelection false keeps the selected node highlighted when the tree loses focus.
            // The checkbox setting here is switched off by every rebuild.
            TreeLayerView.HideSelection = false;
            TreeLayerView.CheckBoxes = true;
            TreeLayerView.SetDoubleClickCallBack(TreeLayerView_DoubleClick);
        }

        #region Tree View Creation
        protected override string TreeViewName
        {
            get
            {
                return "Campaign Explorer";
            }
        }

        protected override TreeViewNodeType GetNodeType(TreeNode n)
        {
            if (n == null)
            {
                return TreeViewNodeType.UNKNOWN;
            }
            if (n.Parent == null)
            {
                // Casting Tag to int requires every node to carry an int tag, which
                // UpdateTreeLayerPanel always sets. A root tagged 1 is the characters root, and
                // any other root counts as Maps.
                if (((int)n.Tag) == 1)
                    return TreeViewNodeType.CMP_CHARS;
                else
                    return TreeViewNodeType.MAPS;
            }
            else
            {
                // A child takes its type from its parent's tag, so the child's own tag is free to
                // hold the campaign index.
                if (((int)n.Parent.Tag) == 1)
                    return TreeViewNodeType.CMP_CHAR;
                else
                    return TreeViewNodeType.MAP;
            }
        }


        
        protected override void UpdateTreeLayerPanel()
        {
            Campaign pCampaign = GetCurrentCampaign();

            if (pCampaign == null)
            {
                TreeLayerView.Nodes.Clear();
                return;
            }

            TreeNode pCurrentNode = TreeLayerView.SelectedNode;

            // With no prior selection this default makes the rebuild select the characters root.
            TreeViewNodeType nCurrentNodeType = TreeViewNodeType.CMP_CHARS;
            
            int nTag = -1;
            if (pCurrentNode != null)
            {
                nCurrentNodeType = GetNodeType(pCurrentNode);

                // The type and tag are read before Nodes.Clear, which discards the old nodes.
                nTag = (int)pCurrentNode.Tag;
            }

            pCurrentNode = null;

            TreeLayerView.Nodes.Clear();

            TreeLayerView.CheckBoxes = false;

            TreeNode pCharactersNode = new TreeNode();
            pCharactersNode.Text = "Unique Characters";
            pCharactersNode.Tag = 1;
            int i;

            int nCharacters = pCampaign.GetNumCharacters();
            for (i = 0; i < nCharacters; i++)
            {
                Character pChar = pCampaign.GetCharacter(i);
                // A skipped character leaves a gap, and each child keeps its campaign index i as
                // its Tag. For example, if character 0 is skipped, character 1's node is still
                // tagged 1, so GetCharacter((int)n.Tag) finds the right entry.
                if (Program.IsClient && !pChar.ControlledByPlayer(Program.FMP_Client.PlayerName))
                    continue;
                TreeNode pChildNode = new TreeNode();
                pChildNode.Text = pChar.Name;
                pChildNode.Tag = i;
                pCharactersNode.Nodes.Add(pChildNode);

                // Reselects the character whose index matches the one selected before the rebuild.
                if (nCurrentNodeType == TreeViewNodeType.CMP_CHAR && i == nTag)
                {
                    pCurrentNode = pChildNode;
                }
            }

            TreeLayerView.Nodes.Add(pCharactersNode);

            // On a client the method returns here, before the Maps root is built and before the
            // selection step at the end is reached.
            if (Program.IsClient)
                return;

            TreeNode pMapsNode = new TreeNode();
            pMapsNode.Text = "Maps";
            pMapsNode.Tag = 2;

            int nNumMaps = pCampaign.GetNumMaps();
            for (i = 0; i < nNumMaps; i++)
            {
                CampaignMap pMap = pCampaign.GetMap(i);

                TreeNode pMapNode = new TreeNode();
                pMapNode.Text = pMap.CanvasName;
                pMapNode.Tag = i;

                pMapsNode.Nodes.Add(pMapNode);

                if (nCurrentNodeType == TreeViewNodeType.MAP && i == nTag)
                {
                    pCurrentNode = pMapNode;
                }
            }

            TreeLayerView.Nodes.Add(pMapsNode);

            // Roots are matched by type alone, because their tags are not compared with the saved
            // index.
            if(nCurrentNodeType == TreeViewNodeType.CMP_CHARS)
                pCurrentNode = pCharactersNode;
            if (nCurrentNodeType == TreeViewNodeType.MAPS)
                pCurrentNode = pMapsNode;

            if (pCurrentNode != null)
            {
                // EnsureVisible scrolls the node into view, and Expand opens its children.
                TreeLayerView.SelectedNode = pCurrentNode;

                pCurrentNode.EnsureVisible();

                pCurrentNode.Expand();
            }
        }
        #endregion

        #region Callbacks
        private void TreeLayerView_DoubleClick()
        {
            Campaign pCampaign = GetCurrentCampaign();

            if (pCampaign == null)
            {
                return;
            }
            // The cursor's screen position is converted to tree coordinates and hit-tested, so the
            // node under the pointer is used rather than the selected node.
            Point pClickedPoint = this.TreeLayerView.PointToClient(Cursor.Position);

            TreeViewHitTestInfo pHitTestInfo = TreeLayerView.HitTest(pClickedPoint);
            TreeNode n = pHitTestInfo.Node;
            if (n == null) return;

            TreeViewNodeType nNodeType = GetNodeType(n);
            if (nNodeType == TreeViewNodeType.MAP)
            {
                // A map or character node runs the standard action of its context menu. A root
                // node, or a double-click on empty space, does nothing.
                Program.CampaignMapContextMenu.PerformStandardAction();
                return;
            }
            if (nNodeType == TreeViewNodeType.CMP_CHAR)
            {
                Program.CampaignCharacterContextMenu.PerformStandardAction();
                return;
            }
        }
        #endregion

        #region Context Menu Accesses
        protected override void setContextMenu(TreeNode n)
        {
            if (n == null)
            {
                return;
            }
            Campaign pCampaign = GetCurrentCampaign();

            if (pCampaign == null)
            {
                return;
            }
            TreeViewNodeType nNodeType = GetNodeType(n);

            if (nNodeType == TreeViewNodeType.CMP_CHARS)
            {
                n.ContextMenuStrip = Program.CampaignCharactersContextMenu;
            }
            if (nNodeType == TreeViewNodeType.MAPS)
            {
                n.ContextMenuStrip = Program.CampaignMapsContextMenu;
            }
            if (nNodeType == TreeViewNodeType.CMP_CHAR)
            {
                // A single character or map node first has its menu's items enabled for the
                // campaign entry at the node's index, then has that menu attached.
                Program.CampaignCharacterContextMenu.SetEnables(pCampaign.GetCharacter((int)n.Tag));
                n.ContextMenuStrip = Program.CampaignCharacterContextMenu;
            }
            if (nNodeType == TreeViewNodeType.MAP)
            {
                Program.CampaignMapContextMenu.SetEnables(pCampaign.GetMap((int)n.Tag));
                n.ContextMenuStrip = Program.CampaignMapContextMenu;
            }
        }

        #endregion

        private Campaign GetCurrentCampaign()
        {
            // Reads the main form's current campaign, which can be null; every caller checks for
            // that.
            return Program.MF.CurrentCampaign;
        }
    }
}
