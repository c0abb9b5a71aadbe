namespace FantasyMaps
{
    partial class frmPlayerPCAssociation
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
            this.grpPC = new System.Windows.Forms.GroupBox();
            this.btnAssociatePC = new System.Windows.Forms.Button();
            this.btnCreateNewPC = new System.Windows.Forms.Button();
            this.listAvailablePC = new System.Windows.Forms.ListView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDisassociate = new System.Windows.Forms.Button();
            this.listAssociatedPC = new System.Windows.Forms.ListView();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpPC.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpPC
            // 
            this.grpPC.Controls.Add(this.btnAssociatePC);
            this.grpPC.Controls.Add(this.btnCreateNewPC);
            this.grpPC.Controls.Add(this.listAvailablePC);
            this.grpPC.Location = new System.Drawing.Point(12, 12);
            this.grpPC.Name = "grpPC";
            this.grpPC.Size = new System.Drawing.Size(258, 345);
            this.grpPC.TabIndex = 5;
            this.grpPC.TabStop = false;
            this.grpPC.Text = "Available Characters";
            // 
            // btnAssociatePC
            // 
            this.btnAssociatePC.Location = new System.Drawing.Point(131, 300);
            this.btnAssociatePC.Name = "btnAssociatePC";
            this.btnAssociatePC.Size = new System.Drawing.Size(109, 34);
            this.btnAssociatePC.TabIndex = 3;
            this.btnAssociatePC.Text = "Associate";
            this.btnAssociatePC.UseVisualStyleBackColor = true;
            this.btnAssociatePC.Click += new System.EventHandler(this.btnAssociatePC_Click);
            // 
            // btnCreateNewPC
            // 
            this.btnCreateNewPC.Location = new System.Drawing.Point(16, 300);
            this.btnCreateNewPC.Name = "btnCreateNewPC";
            this.btnCreateNewPC.Size = new System.Drawing.Size(109, 34);
            this.btnCreateNewPC.TabIndex = 2;
            this.btnCreateNewPC.Text = "Create New";
            this.btnCreateNewPC.UseVisualStyleBackColor = true;
            this.btnCreateNewPC.Click += new System.EventHandler(this.btnCreateNewPC_Click);
            // 
            // listAvailablePC
            // 
            this.listAvailablePC.FullRowSelect = true;
            this.listAvailablePC.Location = new System.Drawing.Point(16, 20);
            this.listAvailablePC.MultiSelect = false;
            this.listAvailablePC.Name = "listAvailablePC";
            this.listAvailablePC.Size = new System.Drawing.Size(224, 273);
            this.listAvailablePC.TabIndex = 0;
            this.listAvailablePC.UseCompatibleStateImageBehavior = false;
            this.listAvailablePC.View = System.Windows.Forms.View.List;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnDisassociate);
            this.groupBox1.Controls.Add(this.listAssociatedPC);
            this.groupBox1.Location = new System.Drawing.Point(276, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(258, 345);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Associated Characters";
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
            // listAssociatedPC
            // 
            this.listAssociatedPC.FullRowSelect = true;
            this.listAssociatedPC.Location = new System.Drawing.Point(16, 20);
            this.listAssociatedPC.MultiSelect = false;
            this.listAssociatedPC.Name = "listAssociatedPC";
            this.listAssociatedPC.Size = new System.Drawing.Size(224, 273);
            this.listAssociatedPC.TabIndex = 0;
            this.listAssociatedPC.UseCompatibleStateImageBehavior = false;
            this.listAssociatedPC.View = System.Windows.Forms.View.List;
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
            // frmPlayerPCAssociation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(549, 410);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpPC);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPlayerPCAssociation";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Player vs PC association";
            this.Load += new System.EventHandler(this.frmPlayerPCAssociation_Load);
            this.grpPC.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpPC;
        private System.Windows.Forms.Button btnAssociatePC;
        private System.Windows.Forms.Button btnCreateNewPC;
        private System.Windows.Forms.ListView listAvailablePC;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnDisassociate;
        private System.Windows.Forms.ListView listAssociatedPC;
        private System.Windows.Forms.Button btnClose;
    }
}
