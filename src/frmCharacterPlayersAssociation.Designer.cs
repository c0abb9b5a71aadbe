namespace FantasyMaps
{
    partial class frmCharacterPlayersAssociation
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAvailable = new System.Windows.Forms.GroupBox();
            this.btnAddPlayer = new System.Windows.Forms.Button();
            this.txtPlayerName = new System.Windows.Forms.TextBox();
            this.btnAssociate = new System.Windows.Forms.Button();
            this.listAvailablePlayers = new System.Windows.Forms.ListView();
            this.grpAssociated = new System.Windows.Forms.GroupBox();
            this.btnDisassociate = new System.Windows.Forms.Button();
            this.listAssociatedPlayers = new System.Windows.Forms.ListView();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpAvailable.SuspendLayout();
            this.grpAssociated.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpAvailable
            // 
            this.grpAvailable.Controls.Add(this.btnAddPlayer);
            this.grpAvailable.Controls.Add(this.txtPlayerName);
            this.grpAvailable.Controls.Add(this.btnAssociate);
            this.grpAvailable.Controls.Add(this.listAvailablePlayers);
            this.grpAvailable.Location = new System.Drawing.Point(12, 12);
            this.grpAvailable.Name = "grpAvailable";
            this.grpAvailable.Size = new System.Drawing.Size(258, 345);
            this.grpAvailable.TabIndex = 5;
            this.grpAvailable.TabStop = false;
            this.grpAvailable.Text = "Connected Players";
            // 
            // btnAddPlayer
            // 
            this.btnAddPlayer.Location = new System.Drawing.Point(16, 300);
            this.btnAddPlayer.Name = "btnAddPlayer";
            this.btnAddPlayer.Size = new System.Drawing.Size(109, 34);
            this.btnAddPlayer.TabIndex = 2;
            this.btnAddPlayer.Text = "Associate by Name";
            this.btnAddPlayer.UseVisualStyleBackColor = true;
            this.btnAddPlayer.Click += new System.EventHandler(this.btnAddPlayer_Click);
            // 
            // txtPlayerName
            // 
            this.txtPlayerName.Location = new System.Drawing.Point(16, 270);
            this.txtPlayerName.Name = "txtPlayerName";
            this.txtPlayerName.Size = new System.Drawing.Size(224, 20);
            this.txtPlayerName.TabIndex = 1;
            // 
            // btnAssociate
            // 
            this.btnAssociate.Location = new System.Drawing.Point(131, 300);
            this.btnAssociate.Name = "btnAssociate";
            this.btnAssociate.Size = new System.Drawing.Size(109, 34);
            this.btnAssociate.TabIndex = 3;
            this.btnAssociate.Text = "Associate";
            this.btnAssociate.UseVisualStyleBackColor = true;
            this.btnAssociate.Click += new System.EventHandler(this.btnAssociate_Click);
            // 
            // listAvailablePlayers
            // 
            this.listAvailablePlayers.FullRowSelect = true;
            this.listAvailablePlayers.Location = new System.Drawing.Point(16, 20);
            this.listAvailablePlayers.MultiSelect = false;
            this.listAvailablePlayers.Name = "listAvailablePlayers";
            this.listAvailablePlayers.Size = new System.Drawing.Size(224, 240);
            this.listAvailablePlayers.TabIndex = 0;
            this.listAvailablePlayers.UseCompatibleStateImageBehavior = false;
            this.listAvailablePlayers.View = System.Windows.Forms.View.List;
            // 
            // grpAssociated
            // 
            this.grpAssociated.Controls.Add(this.btnDisassociate);
            this.grpAssociated.Controls.Add(this.listAssociatedPlayers);
            this.grpAssociated.Location = new System.Drawing.Point(276, 12);
            this.grpAssociated.Name = "grpAssociated";
            this.grpAssociated.Size = new System.Drawing.Size(258, 345);
            this.grpAssociated.TabIndex = 6;
            this.grpAssociated.TabStop = false;
            this.grpAssociated.Text = "Associated Players";
            // 
            // btnDisassociate
            // 
            this.btnDisassociate.Location = new System.Drawing.Point(16, 300);
            this.btnDisassociate.Name = "btnDisassociate";
            this.btnDisassociate.Size = new System.Drawing.Size(109, 34);
            this.btnDisassociate.TabIndex = 2;
            this.btnDisassociate.Text = "Disassociate";
            this.btnDisassociate.UseVisualStyleBackColor = true;
            this.btnDisassociate.Click += new System.EventHandler(this.btnDisassociate_Click);
            // 
            // listAssociatedPlayers
            // 
            this.listAssociatedPlayers.FullRowSelect = true;
            this.listAssociatedPlayers.Location = new System.Drawing.Point(16, 20);
            this.listAssociatedPlayers.MultiSelect = false;
            this.listAssociatedPlayers.Name = "listAssociatedPlayers";
            this.listAssociatedPlayers.Size = new System.Drawing.Size(224, 273);
            this.listAssociatedPlayers.TabIndex = 0;
            this.listAssociatedPlayers.UseCompatibleStateImageBehavior = false;
            this.listAssociatedPlayers.View = System.Windows.Forms.View.List;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(217, 363);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(109, 34);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmCharacterPlayersAssociation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(549, 410);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpAssociated);
            this.Controls.Add(this.grpAvailable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCharacterPlayersAssociation";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Character vs Players association";
            this.Load += new System.EventHandler(this.frmCharacterPlayersAssociation_Load);
            this.grpAvailable.ResumeLayout(false);
            this.grpAvailable.PerformLayout();
            this.grpAssociated.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpAvailable;
        private System.Windows.Forms.Button btnAddPlayer;
        private System.Windows.Forms.TextBox txtPlayerName;
        private System.Windows.Forms.Button btnAssociate;
        private System.Windows.Forms.ListView listAvailablePlayers;
        private System.Windows.Forms.GroupBox grpAssociated;
        private System.Windows.Forms.Button btnDisassociate;
        private System.Windows.Forms.ListView listAssociatedPlayers;
        private System.Windows.Forms.Button btnClose;
    }
}
