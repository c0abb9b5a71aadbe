using FantasyMaps.GameSession;
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// The character's side of the player/character association: which players control this
    /// character. Available players are those connected to this server that do not control it yet;
    /// a player who is not connected can be added by name.
    /// </summary>
    public partial class frmCharacterPlayersAssociation : Form
    {
        private Character m_cCharacter;
        private bool m_bChanged;

        public Boolean AssociationChanged { get { return m_bChanged; } }

        public frmCharacterPlayersAssociation(Character c)
        {
            m_cCharacter = c;
            InitializeComponent();
        }

        private void frmCharacterPlayersAssociation_Load(object sender, EventArgs e)
        {
            UpdatePlayerLists();
        }

        private void UpdatePlayerLists()
        {
            listAvailablePlayers.Items.Clear();
            listAssociatedPlayers.Items.Clear();

            foreach (String sPlayer in m_cCharacter.GetPlayersControllingList())
                listAssociatedPlayers.Items.Add(sPlayer);

            // Only a server knows the connected players; a client or a stand-alone session
            // offers none.
            if (Program.IsServer)
            {
                foreach (String sPlayer in Program.FMP_Server.ConnectedPlayersList)
                    if (!m_cCharacter.ControlledByPlayer(sPlayer))
                        listAvailablePlayers.Items.Add(sPlayer);
            }
        }

        internal void AssociatePlayer(String playerName)
        {
            m_cCharacter.AddPlayer(playerName);
            m_bChanged = true;
            UpdatePlayerLists();
        }

        internal void DisassociatePlayer(String playerName)
        {
            m_cCharacter.RemovePlayer(playerName);
            m_bChanged = true;
            UpdatePlayerLists();
        }

        private void btnAssociate_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selection is the only one.
            if (listAvailablePlayers.SelectedItems.Count == 0)
                return;

            AssociatePlayer(listAvailablePlayers.SelectedItems[0].Text);
        }

        private void btnAddPlayer_Click(object sender, EventArgs e)
        {
            String sPlayer = txtPlayerName.Text.Trim();
            if (sPlayer == "")
                return;

            AssociatePlayer(sPlayer);
            txtPlayerName.Text = "";
        }

        private void btnDisassociate_Click(object sender, EventArgs e)
        {
            if (listAssociatedPlayers.SelectedItems.Count == 0)
                return;

            DisassociatePlayer(listAssociatedPlayers.SelectedItems[0].Text);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The form has no control box, so this button is the visible way to close it.
            Close();
        }
    }
}
