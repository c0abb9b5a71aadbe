/*
 * Lets the user move campaign characters between an available list and a list controlled by one
 * named player, and create new characters. Both lists are rebuilt from the current campaign on
 * load and after every change. Each item's Tag holds the character's index in the campaign, and
 * the button handlers use it to look the character up. AssociationChanged reports whether any
 * create, associate or disassociate went through, so a caller can check it once the form closes.
 */
using FantasyMaps.GameSession;
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    public partial class frmPlayerPCAssociation : Form
    {
        private String m_sPlayerName;
        /// <summary>
        /// Set only after a create, associate or disassociate succeeds, and never reset.
        /// </summary>
        private bool m_bChanged;

        public Boolean AssociationChanged { get { return m_bChanged; } }

        public frmPlayerPCAssociation(String PlayerName)
        {
            m_sPlayerName = PlayerName;
            InitializeComponent();
        }

        private void frmPlayerPCAssociation_Load(object sender, EventArgs e)
        {
            UpdatePCLists();
        }

        /// <summary>
        /// Both lists are cleared first so a rebuild never duplicates entries; with no campaign
        /// they stay empty. Null characters are skipped but i keeps counting, so Tag stays the
        /// campaign index: with a null at 1, the character at 2 still gets Tag 2.
        /// </summary>
        private void UpdatePCLists()
        {
            listAvailablePC.Items.Clear();
            listAssociatedPC.Items.Clear();

            Campaign cCampaign = Program.MF.CurrentCampaign;
            if (cCampaign == null)
                return;

            for (int i = 0; i < cCampaign.GetNumCharacters(); i++)
            {
                Character cCharacter = cCampaign.GetCharacter(i);
                if (cCharacter != null)
                {
                    ListViewItem lviCharacter = new ListViewItem();
                    lviCharacter.Text = cCharacter.Name;
                    lviCharacter.Tag = i;

                    if(cCharacter.ControlledByPlayer(m_sPlayerName))
                        listAssociatedPC.Items.Add(lviCharacter);
                    else
                        listAvailablePC.Items.Add(lviCharacter);
                }
            }

        }

        /// <summary>
        /// Returns the row position within the list, not a campaign index, or -1 when nothing is
        /// selected; MultiSelect is off, so the first selection is the only one.
        /// </summary>
        private int GetSelectedAvailablePC()
        {
            int iIndex = -1;
            if (listAvailablePC.SelectedIndices.Count > 0)
                iIndex = listAvailablePC.SelectedIndices[0];

            return iIndex;
        }

        private int GetSelectedAssociatedPC()
        {
            int iIndex = -1;
            if (listAssociatedPC.SelectedIndices.Count > 0)
                iIndex = listAssociatedPC.SelectedIndices[0];
            
            return iIndex;
        }


        private void btnCreateNewPC_Click(object sender, EventArgs e)
        {
            Campaign cCampaign = Program.MF.CurrentCampaign;

            if (cCampaign == null)
                return;

            Character cPC = new Character();

            // The new character joins the campaign only if the dialog returns OK; on cancel it is
            // discarded.
            frmCampaignCharacter newCharDialog = new frmCampaignCharacter(cPC, true);
            
            if(newCharDialog.ShowDialog() == DialogResult.OK)
            {
                cCampaign.AddCharacter(cPC);
                UpdatePCLists();
                m_bChanged = true;
            }

        }

        private void btnAssociatePC_Click(object sender, EventArgs e)
        {
            Campaign cCampaign = Program.MF.CurrentCampaign;
            if (cCampaign == null)
                return;

            int iIndex = GetSelectedAvailablePC();
            if (iIndex == -1)
                return;

            // Turns the row position into the campaign index stored by UpdatePCLists.
            int iCharIndex = (int)listAvailablePC.Items[iIndex].Tag;

            Character cChar = cCampaign.GetCharacter(iCharIndex);
            if (cChar == null)
                return;

            cChar.AddPlayer(m_sPlayerName);
            m_bChanged = true;

            // Rebuild so the character is shown in the list that matches its new state.
            UpdatePCLists();
        }

        private void btnDisassociate_Click(object sender, EventArgs e)
        {
            Campaign cCampaign = Program.MF.CurrentCampaign;
            if (cCampaign == null)
                return;

            int iIndex = GetSelectedAssociatedPC();
            if (iIndex == -1)
                return;

            int iCharIndex = (int)listAssociatedPC.Items[iIndex].Tag;

            Character cChar = cCampaign.GetCharacter(iCharIndex);
            if (cChar == null)
                return;

            cChar.RemovePlayer(m_sPlayerName);
            m_bChanged = true;

            UpdatePCLists();

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
