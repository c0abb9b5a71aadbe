/*
 * Fills the campaign map's tree view and maps its nodes back to characters for double-clicks and
 * context menus. UpdateTreeLayerPanel rebuilds every node from the current CampaignMap. On
 * non-clients a "Map Characters" root tagged -1 lists the map's characters. A "Characters In Map"
 * root tagged 0 lists the placed characters, and on clients only those the player controls. Each
 * child's Tag holds its index into the map, and GetNodeType reads the root's Tag to tell the
 * groups apart, so tags and lookups must stay in step.
 */
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;
using System.Drawing;

namespace FantasyMaps
{
    class PanelTreeViewCampaignMap : PanelTreeViewGeneric
    {
        public PanelTreeViewCampaignMap()
        {
            // The selected node stays highlighted even when the tree loses focus.
            TreeLayerView.HideSelection = false;
            TreeLayerView.CheckBoxes = false;

            TreeLayerView.SetDoubleClickCallBack(TreeLayerView_DoubleClick);
        }

        protected override string TreeViewName
        {
            get
            {
                return "Map Explorer";
            }
        }

        /// <summary>
        /// Root nodes are groups and their children are characters, and a -1 tag marks the Map
        /// Characters group. Clients only ever get the Characters In Map group, so they skip the
        /// tag check. For example, a child whose parent Tag is 0 yields INMAP_CHAR.
        /// </summary>
        protected override PanelTreeViewGeneric.TreeViewNodeType GetNodeType(TreeNode n)
        {
            if (n == null) return TreeViewNodeType.UNKNOWN;
            if (n.Parent == null)
            {
                if ( Program.IsClient)
                {
                    return TreeViewNodeType.INMAP_CHARS;
                }

                if (((int)n.Tag) == -1) return TreeViewNodeType.MAP_CHARS;
                return TreeViewNodeType.INMAP_CHARS;
            }
            if (Program.IsClient)
            {
                return TreeViewNodeType.INMAP_CHAR;
            }
            if (((int)n.Parent.Tag) == -1) return TreeViewNodeType.MAP_CHAR;
            return TreeViewNodeType.INMAP_CHAR;
        }
        
        protected override void UpdateTreeLayerPanel()
        {
            if (m_oCurrentCanvas == null)
            {
                TreeLayerView.Nodes.Clear();
                return;
            }

            TreeNode SelectedObject = null;

            TreeLayerView.Nodes.Clear();

            if (m_oCurrentCanvas as CampaignMap != null)
            {
                CampaignMap cmap = m_oCurrentCanvas as CampaignMap;

                if (!Program.IsClient)
                {
                    TreeNode nMapChars = new TreeNode();
                    // GetNodeType looks for -1 here; any other root tag counts as the in-map
                    // group.
                    nMapChars.Tag = -1;
                    nMapChars.SelectedImageKey = nMapChars.ImageKey;
                    nMapChars.Text = "Map Characters";
                    TreeLayerView.Nodes.Add(nMapChars);

                    for (int i = 0; i < cmap.GetNumCharacters(); i++)
                    {
                        TreeNode nChar = new TreeNode();

                        Character c = cmap.GetCharacter(i);

                        nChar.Checked = true;
                        // The tag is the index passed back to GetCharacter on double-click and in
                        // the context menu.
                        nChar.Tag = i;
                        nChar.NodeFont = Program.NormalNodeFont;
                        nChar.Text = c.Name;
                        nMapChars.Nodes.Add(nChar);
                    }
                }

                TreeNode nCharsInMap = new TreeNode();
                nCharsInMap.Tag = 0;
                nCharsInMap.SelectedImageKey = nCharsInMap.ImageKey;
                nCharsInMap.Text = "Characters In Map";
                TreeLayerView.Nodes.Add(nCharsInMap);

                // The loop count comes from the object count of layer 0, while each index i is
                // passed to GetCharacterInMap. The two are therefore read as one sequence.
                Layer lay = cmap.GetLayer(0);
                {
                    for (int i = 0; i < lay.GetNumObjects(); i++)
                    {
                        TreeNode nChar = new TreeNode();

                        CharacterInMap cim = cmap.GetCharacterInMap(i);

                        // Non-client instances show every character; a client shows one only if
                        // that character is controlled by the client's player name.
                        bool bShow = Program.IsServer;
                        if (Program.IsClient)
                        {
                            bShow = cim.ControlledByPlayer(Program.FMP_Client.PlayerName);
                        }

                        if (bShow || !(Program.IsClient))
                        {
                            // Skipped characters leave gaps, but each tag still holds the
                            // character's real index.
                            nChar.Tag = i;
                            nChar.NodeFont = Program.NormalNodeFont;
                            nChar.Text = cim.GetName();
                            nChar.Checked = !cim.Invisible;

                            // The selected character gets SelectedNodeFont and is remembered, so
                            // that after the tree is built it can be selected and scrolled into
                            // view.
                            if( cim.IsSelected() )
                            {
                                nChar.NodeFont = Program.SelectedNodeFont;
                                SelectedObject = nChar;
                            }
                            else
                            {
                                nChar.NodeFont = Program.NormalNodeFont;
                            }

                            nCharsInMap.Nodes.Add(nChar);
                        }
                        
                    }
                }
            }

            if (SelectedObject != null)
            {
                TreeLayerView.SelectedNode = SelectedObject;
                SelectedObject.EnsureVisible();
            }
        }
        /// <summary>
        /// Reads the canvas from the main form, not from the panel's own reference. Returns null
        /// when there is no form or no canvas, or when the canvas is not a CampaignMap.
        /// </summary>
        CampaignMap GetCurrentCampaignMap()
        {
            if (Program.MF == null) return null;
            Canvas c = Program.MF.GetCurrentCanvas();
            if( c == null) return null;
            if (c as CampaignMap == null) return null;
            return c as CampaignMap;
        }

        void TreeLayerView_DoubleClick()
        {
            CampaignMap cmap = GetCurrentCampaignMap();
            if (cmap == null) return;
            // The callback receives no node, so the node is found by hit-testing the cursor
            // position in tree coordinates.
            Point pnt = TreeLayerView.PointToClient(Cursor.Position);
            TreeViewHitTestInfo info = TreeLayerView.HitTest(pnt);

            TreeNode n = info.Node;
            if (n == null) return;
            TreeViewNodeType t = GetNodeType(n);
            // Double-clicking a map character opens its editor; after OK, the whole tree and the
            // map are refreshed.
            if (t == TreeViewNodeType.MAP_CHAR)
            {
                Character c = cmap.GetCharacter((int)n.Tag);
                if (c == null) return;
                
                frmCampaignCharacter form = new frmCampaignCharacter(c, false);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Program.MF.UpdateTreeLayerPanel();
                    Program.MF.RedrawMap();
                }
            }
            if (t == TreeViewNodeType.INMAP_CHAR)
            {
                CharacterInMap cim = cmap.GetCharacterInMap((int)n.Tag);
                if (cim == null) return;

                // Double-clicking a placed character selects it in the map. The main form is told
                // only when SelectObject reports a change, but the map and tree are redrawn either
                // way.
                if( cmap.SelectObject(cim, false) )
                {
                    Program.MF.OnChangeSelection();
                }

                RedrawMap();
                UpdateTreeLayerPanel();
            }
        }

        /// <summary>
        /// Attaches the context menu that matches the node type. For a character node, the menu's
        /// enabled items are first set from the character its tag indexes.
        /// </summary>
        protected override void setContextMenu(TreeNode n)
        {
            if (n == null) return;

            CampaignMap cmap = GetCurrentCampaignMap();
            if (cmap == null) return;

            TreeViewNodeType t = GetNodeType(n);

            if (t == TreeViewNodeType.INMAP_CHARS)
            {
                n.ContextMenuStrip = Program.CharsInMapContextMenu;
            }

            if (t == TreeViewNodeType.INMAP_CHAR)
            {
                CharacterInMap cim = cmap.GetCharacterInMap((int)n.Tag);
                Program.CharacterInMapContextMenu.SetEnables(cim);
                n.ContextMenuStrip = Program.CharacterInMapContextMenu;
            }

            if (t == TreeViewNodeType.MAP_CHARS)
            {
                n.ContextMenuStrip = Program.MapCharactersContextMenu;
            }

            if (t == TreeViewNodeType.MAP_CHAR)
            {
                Character c = cmap.GetCharacter((int)n.Tag);
                Program.MapCharacterContextMenu.SetEnables(c);
                n.ContextMenuStrip = Program.MapCharacterContextMenu;
            }
        }
    }
}
