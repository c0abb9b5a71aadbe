/*
 * Implements a two-tab panel: a chat log with an input line, and a list of connected players. The
 * player tab's title is shown only when running as server. Switching tabs toggles which group box
 * is visible; both are laid out over the same area. Chat input is enabled only while the server is
 * started or the client is connected. Entered text is either added to the campaign's chat directly
 * (server) or sent over the client connection. Impersonation buttons set or clear the campaign
 * map's ImpersonatedPlayer and redraw the map.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
//
using FantasyMaps.MapClasses;
using FantasyMaps.Utility;
namespace FantasyMaps
{
    class PanelPropertyChat: GUIPanel_Multiple
    {
        #region controls
        GroupBox grpChatTitle;
        RichTextBox rchTextChat;
        HistoryTextBox txtChatString;
        GroupBox grpPlayersTitle;
        ConnectedUserList lstPlayers;
        Button btnPlayerSight;
        Button btnPlayerSightReset;

        Font ChatLabelFont = new Font("Arial", 7);
        #endregion

        public PanelPropertyChat(): base() {
            // 
            // grpChatTitle
            // 
            grpChatTitle = new GroupBox();
            this.grpChatTitle.Text = "Chat";
            this.grpChatTitle.BackColor = System.Drawing.Color.Transparent;
            // 
            // rchTextChat
            // 
            rchTextChat = new RichTextBox();
            this.rchTextChat.Font = ChatLabelFont;
            this.rchTextChat.ReadOnly = true;
            // 
            // txtChatString
            // 
            txtChatString = new HistoryTextBox();
            // Sending happens only on the history box's enter event, not on every text change.
            this.txtChatString.OnEnterEvent += new ValidatingTextBox.SampleEventHandler(this.txtChatString_OnEnter);
            grpChatTitle.Controls.Add(rchTextChat);
            grpChatTitle.Controls.Add(txtChatString);
            this.Controls.Add(this.grpChatTitle);

            // 
            // grpPlayersTitle
            // 
            grpPlayersTitle = new GroupBox();
            this.grpPlayersTitle.Text = "Connected Players";
            this.grpPlayersTitle.BackColor = System.Drawing.Color.Transparent;
            this.lstPlayers = new FantasyMaps.Utility.ConnectedUserList();

            this.btnPlayerSight = new System.Windows.Forms.Button();
            this.btnPlayerSight.Text = "Impers";
            this.btnPlayerSight.Click += new EventHandler(btnPlayerSight_Click);

            this.btnPlayerSightReset = new System.Windows.Forms.Button();
            this.btnPlayerSightReset.Text = "Reset";
            this.btnPlayerSightReset.Click += new EventHandler(btnPlayerSightReset_Click);

            grpPlayersTitle.Controls.Add(lstPlayers);
            grpPlayersTitle.Controls.Add(btnPlayerSight);
            grpPlayersTitle.Controls.Add(btnPlayerSightReset);
            this.Controls.Add(this.grpPlayersTitle);
            
            this.Resize += new EventHandler(PanelPropertyMovement_Resize);

            // Title order fixes the indices used by IsTitleVisible and OnChangeDisplayedPanel: 0
            // is chat and 1 is players.
            this.AddTitle("Chat");
            this.AddTitle("Connected Players");
        }

        /// <summary>
        /// A hidden title is painted with width 0, so on a client the players tab can never be
        /// clicked and selected.
        /// </summary>
        protected override bool IsTitleVisible(int pos) {
            if (pos == 0) {
                return true;
            }
            if (pos == 1 && Program.IsServer) {
                return true;
            }
            return false;
        }
        protected override void OnChangeDisplayedPanel() {
            this.grpChatTitle.Visible = this.SelectedPanel == 0;
            this.grpPlayersTitle.Visible = this.SelectedPanel == 1;
        }

        /// <summary>
        /// Both groups occupy the same rectangle below the 20-pixel title strip. For example, with
        /// a group height of 200, the chat log is 150 high and the input line sits at y = 175,
        /// ending at 195 inside the group.
        /// </summary>
        private void PanelPropertyMovement_Resize(object sender, EventArgs e) {
            this.grpChatTitle.Location = new System.Drawing.Point(5, 20);
            this.grpChatTitle.Size = new System.Drawing.Size(this.Width - 10, this.Height - 20);

            this.grpPlayersTitle.Location = new System.Drawing.Point(5, 20);
            this.grpPlayersTitle.Size = new System.Drawing.Size(this.Width - 10, this.Height - 20);

            this.rchTextChat.Location = new System.Drawing.Point(10, 20);
            this.rchTextChat.Size = new System.Drawing.Size(this.grpChatTitle.Size.Width - 20, this.grpChatTitle.Size.Height - 50);

            this.txtChatString.Location = new System.Drawing.Point(10, 20 + this.rchTextChat.Size.Height + 5);
            this.txtChatString.Size = new System.Drawing.Size(this.grpChatTitle.Size.Width - 20, 20);

            this.lstPlayers.Location = new System.Drawing.Point(10, 20);
            // The list leaves a 100-pixel column on the right, where the two 80-wide buttons sit
            // 85 pixels from the group's right edge.
            this.lstPlayers.Size = new System.Drawing.Size(this.grpPlayersTitle.Width - 100, this.grpPlayersTitle.Height - 20);

            this.btnPlayerSight.Location = new System.Drawing.Point(this.grpPlayersTitle.Width - 85, 20);
            this.btnPlayerSight.Size = new System.Drawing.Size(80, 30);
            this.btnPlayerSightReset.Location = new System.Drawing.Point(this.grpPlayersTitle.Width - 85, 60);
            this.btnPlayerSightReset.Size = new System.Drawing.Size(80, 30);
        }
        /// <summary>
        /// An empty selection leaves the current impersonation unchanged, but the map is redrawn in
        /// every case.
        /// </summary>
        private void btnPlayerSight_Click(Object sender, EventArgs e)
        {
            if (this.m_oCurrentCanvas is FantasyMaps.GameSession.CampaignMap) {
                FantasyMaps.GameSession.CampaignMap cm = (FantasyMaps.GameSession.CampaignMap)this.m_oCurrentCanvas;
                String lStrTarget = this.lstPlayers.GetSelectedUserName();
                if (lStrTarget != "") {
                    cm.ImpersonatedPlayer = lStrTarget;
                }
            }
            this.RedrawMap();
        }

        /// <summary>
        /// Without a server or client role the input stays disabled. If both role flags were set,
        /// the client's connection state would decide, because it is checked last.
        /// </summary>
        public override void OnNetworkConnectionStatusChanged() {
            this.lstPlayers.UpdatePlayerList();

            bool bEnabled = false;
            if (Program.IsServer) {
                bEnabled = Program.FMP_Server.ServerStarted;
            }
            if (Program.IsClient) {
                bEnabled = Program.FMP_Client.ClientConnected;
            }
            this.txtChatString.Enabled = bEnabled;

            this.UpdateChatControl();
            this.lstPlayers.UpdatePlayerList();
        }
        protected override void OnUpdatePanel() {
           this.UpdateChatControl();
           
        }
		public void UpdateChatControl() {
			if (Program.MF == null) {
				return;
			}
			if (Program.MF.CurrentCampaign == null) {
				return;
			}
			Program.MF.CurrentCampaign.RenderChat(this.rchTextChat);
		}

        private void btnPlayerSightReset_Click(Object sender, EventArgs e)
        {
            if (this.m_oCurrentCanvas is FantasyMaps.GameSession.CampaignMap)
            {
                FantasyMaps.GameSession.CampaignMap cm = (FantasyMaps.GameSession.CampaignMap)this.m_oCurrentCanvas;
                // An empty name is also the value that the impersonate button refuses to set, so
                // it acts as "no impersonation".
                cm.ImpersonatedPlayer = "";
            }
            this.RedrawMap();
        }
        /// <summary>
        /// The input is cleared only after a campaign exists. The server appends its own row and
        /// re-renders at once. The client only sends the text, so here the log is not re-rendered.
        /// </summary>
        private void txtChatString_OnEnter(Object sender)
        {
            if (Program.MF == null)
            {
                return;
            }
            if (Program.MF.CurrentCampaign == null)
            {
                return;
            }
            if (Program.IsServer) {
                Program.MF.CurrentCampaign.AddChatRow(new ChatRow(this.txtChatString.Text, ""));
                this.UpdateChatControl();
            }
            if (Program.IsClient) {
                Program.FMP_Client.SendChatMessage(this.txtChatString.Text);
            }
            this.txtChatString.Text = "";
        }

    }
}
