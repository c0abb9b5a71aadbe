/*
 * A dialog form for editing the current campaign: its title, its maps and its player characters.
 * Every handler reads Program.MF.CurrentCampaign again and does nothing when it is null. After
 * each add, delete or accepted edit, UpdateMapList or UpdatePCList rebuilds its list from the
 * campaign and reselects the previously selected row by position. New maps and characters are
 * handed to a child dialog and added to the campaign only when that dialog returns OK. The title
 * text is copied back to the campaign only in the Close button handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.GameSession;
using FantasyMaps.ContextMenus;

namespace FantasyMaps
{
    public partial class frmCampaignEdit : Form
    {
        /// <summary>
        /// UpdateMapList uses the bold font for visible maps and the regular font for hidden ones.
        /// </summary>
        Font InvisibleMapFont = new Font("Arial", 8, FontStyle.Regular);
        Font VisibleMapFont = new Font("Arial", 8, FontStyle.Bold);

        public frmCampaignEdit()
        {
            InitializeComponent();

            // Built after InitializeComponent; the menu is given OnMapCMAction, which rebuilds the
            // map list.
            this.CampaignMapContextMenu = new CM_CampaignMap(this.OnMapCMAction);
        }

        private void frmCampaignEdit_Load(object sender, EventArgs e)
        {
            // With no current campaign the lists stay empty and the title box is not filled.
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            this.UpdateMapList();

            this.UpdatePCList();

            txtCampignName.Text = Campaign.CampaignName;
        }


        private void OnMapCMAction()
        {
            this.UpdateMapList();
        }


        /// <summary>
        /// Returns the row position of the selected item, or -1 when none is selected; MultiSelect
        /// is off, so at most one row is selected.
        /// </summary>
        private int GetSelectedMap()
        {
            int Sel = -1;
            if (this.listViewMaps.SelectedIndices.Count > 0)
            {
                Sel = this.listViewMaps.SelectedIndices[0];
            }
            return Sel;
        }

        private void UpdateMapList()
        {
            // The selection is read before Clear, which discards it. It is restored by row
            // position, so after deleting row 2 of 3 the list has 2 rows, Sel = 2 fails the Count
            // check and nothing is selected.
            int Sel = this.GetSelectedMap();
            this.listViewMaps.Items.Clear();

            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            // Null maps get no row, so row positions can differ from campaign indices; each row's
            // Tag keeps the campaign index i so that handlers reach the right map.
            for (int i = 0; i < Campaign.GetNumMaps(); i++)
            {
                CampaignMap Map = Campaign.GetMap(i);
                if (Map != null)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Map.CanvasName;
                    if (Map.Visible)
                    {
                        item.Font = this.VisibleMapFont;
                    }
                    else
                    {
                        item.Font = this.InvisibleMapFont;
                    }
                    // Active maps are drawn in red, independent of the visible/hidden font choice.
                    if (Map.Active)
                    {
                        item.ForeColor = Color.Red;
                    }
                    else
                    {
                        item.ForeColor = Color.Black;
                    }

                    item.Tag = i;
                    this.listViewMaps.Items.Add(item);
                }
            }

            if ((Sel != -1) && (Sel < this.listViewMaps.Items.Count))
            {
                this.listViewMaps.Items[Sel].Selected = true;
            }
        }

        private int GetSelectedPC()
        {
            int Sel = -1;
            if (this.listViewPC.SelectedIndices.Count > 0)
            {
                Sel = this.listViewPC.SelectedIndices[0];
            }
            return Sel;
        }

        private void UpdatePCList()
        {
            // Same capture, rebuild and restore pattern as UpdateMapList, applied to characters.
            int Sel = this.GetSelectedPC();
            this.listViewPC.Items.Clear();

            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            for (int i = 0; i < Campaign.GetNumCharacters(); i++)
            {
                Character C = Campaign.GetCharacter(i);
                if (C != null)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = C.Name;
                    // Tag holds the campaign index of the character.
                    item.Tag = i;
                    this.listViewPC.Items.Add(item);
                }
            }

            if ((Sel != -1) && (Sel < this.listViewPC.Items.Count))
            {
                this.listViewPC.Items[Sel].Selected = true;
            }
        }

        private void btnCreateNewMap_Click(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            // The new map is added to the campaign only if the edit dialog returns OK; on cancel
            // it is discarded.
            CampaignMap Map = new CampaignMap();
            frmCampaignMap EditForm = new frmCampaignMap(Map);
            if (EditForm.ShowDialog() == DialogResult.OK)
            {
                Campaign.AddMap(Map);
                UpdateMapList();
            }
        }

        private void btnDeleteMap_Click(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            int Sel = this.GetSelectedMap();
            if (Sel >= 0)
            {
                // The row's Tag, not the row position, is the index passed to DeleteMap.
                Campaign.DeleteMap((int)this.listViewMaps.Items[Sel].Tag);
                UpdateMapList();
            }
        }

        private void listViewMaps_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            int Sel = this.GetSelectedMap();
            if (Sel == -1)
            {
                return;
            }

            // The Tag gives the campaign index of the double-clicked row's map.
            CampaignMap Map = Campaign.GetMap((int)this.listViewMaps.Items[Sel].Tag);
            if (Map == null)
            {
                return;
            }

            frmCampaignMap EditForm = new frmCampaignMap(Map);
            // The dialog receives the existing map object; OK only triggers the list rebuild so
            // changed names, visibility or active state show up.
            if (EditForm.ShowDialog() == DialogResult.OK)
            {

                UpdateMapList();
            }
        }

        private void listViewMaps_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu targets the item under the pointer, which can differ from the selected
                // row; right-clicking empty space hides the menu instead.
                ListViewHitTestInfo li = this.listViewMaps.HitTest(e.Location);
                if (li.Item != null)
                {
                    int index = (int)li.Item.Tag;

                    // Entries are enabled according to the clicked map, then the menu opens at the
                    // screen cursor position.
                    CampaignMapContextMenu.SetEnables(Program.MF.CurrentCampaign.GetMap(index));
                    CampaignMapContextMenu.Show(Cursor.Position);
                    CampaignMapContextMenu.Visible = true;
                }
                else
                {
                    CampaignMapContextMenu.Visible = false;
                }
            }
        }

        private void btnCreateNewPC_Click(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            Character C = new Character();
            // The character is added to the campaign only when the dialog returns OK.
            frmCampaignCharacter EditForm = new frmCampaignCharacter(C, true);
            if (EditForm.ShowDialog() == DialogResult.OK)
            {
                Campaign.AddCharacter(C);
                UpdatePCList();
            }
        }

        private void btnDeletePC_Click(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            int Sel = this.GetSelectedPC();
            if (Sel >= 0)
            {
                // DeleteChar receives the character object that GetCharacter returns for the
                // selected row position.
                Campaign.DeleteChar(Campaign.GetCharacter(Sel));
                UpdatePCList();
            }
        }

        private void listViewPC_DoubleClick(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            int Sel = this.GetSelectedPC();
            if (Sel == -1)
            {
                return;
            }

            Character C = Campaign.GetCharacter(Sel);
            if (C == null)
            {
                return;
            }

            // The existing character object is edited; OK only triggers the list rebuild.
            frmCampaignCharacter EditForm = new frmCampaignCharacter(C, true);
            if (EditForm.ShowDialog() == DialogResult.OK)
            {
                UpdatePCList();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Campaign Campaign = Program.MF.CurrentCampaign;
            if (Campaign == null)
            {
                return;
            }

            // The title is saved only here; the button's DialogResult of OK closes the form after
            // this handler runs, while closing the window any other way leaves the campaign name
            // unchanged.
            Campaign.CampaignName = this.txtCampignName.Text;
        }
    }
}
