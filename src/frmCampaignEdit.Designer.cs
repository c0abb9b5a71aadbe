namespace FantasyMaps
{
    partial class frmCampaignEdit
    {
        private ContextMenus.CM_CampaignMap CampaignMapContextMenu;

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
            this.grpMaps = new System.Windows.Forms.GroupBox();
            this.listViewMaps = new System.Windows.Forms.ListView();
            this.btnDeleteMap = new System.Windows.Forms.Button();
            this.btnCreateNewMap = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpPC = new System.Windows.Forms.GroupBox();
            this.btnDeletePC = new System.Windows.Forms.Button();
            this.btnCreateNewPC = new System.Windows.Forms.Button();
            this.listViewPC = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCampignName = new System.Windows.Forms.TextBox();
            this.grpMaps.SuspendLayout();
            this.grpPC.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMaps
            // 
            this.grpMaps.Controls.Add(this.listViewMaps);
            this.grpMaps.Controls.Add(this.btnDeleteMap);
            this.grpMaps.Controls.Add(this.btnCreateNewMap);
            this.grpMaps.Location = new System.Drawing.Point(17, 71);
            this.grpMaps.Name = "grpMaps";
            this.grpMaps.Size = new System.Drawing.Size(249, 345);
            this.grpMaps.TabIndex = 0;
            this.grpMaps.TabStop = false;
            this.grpMaps.Text = "Maps";
            // 
            // listViewMaps
            // 
            this.listViewMaps.FullRowSelect = true;
            this.listViewMaps.Location = new System.Drawing.Point(10, 19);
            this.listViewMaps.MultiSelect = false;
            this.listViewMaps.Name = "listViewMaps";
            this.listViewMaps.ShowGroups = false;
            this.listViewMaps.Size = new System.Drawing.Size(224, 274);
            this.listViewMaps.TabIndex = 3;
            this.listViewMaps.UseCompatibleStateImageBehavior = false;
            this.listViewMaps.View = System.Windows.Forms.View.List;
            this.listViewMaps.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewMaps_MouseDoubleClick);
            this.listViewMaps.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewMaps_MouseUp);
            // 
            // btnDeleteMap
            // 
            this.btnDeleteMap.Location = new System.Drawing.Point(125, 299);
            this.btnDeleteMap.Name = "btnDeleteMap";
            this.btnDeleteMap.Size = new System.Drawing.Size(109, 34);
            this.btnDeleteMap.TabIndex = 2;
            this.btnDeleteMap.Text = "Delete";
            this.btnDeleteMap.UseVisualStyleBackColor = true;
            this.btnDeleteMap.Click += new System.EventHandler(this.btnDeleteMap_Click);
            // 
            // btnCreateNewMap
            // 
            this.btnCreateNewMap.Location = new System.Drawing.Point(10, 299);
            this.btnCreateNewMap.Name = "btnCreateNewMap";
            this.btnCreateNewMap.Size = new System.Drawing.Size(109, 34);
            this.btnCreateNewMap.TabIndex = 1;
            this.btnCreateNewMap.Text = "Create New";
            this.btnCreateNewMap.UseVisualStyleBackColor = true;
            this.btnCreateNewMap.Click += new System.EventHandler(this.btnCreateNewMap_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(593, 382);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(109, 34);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpPC
            // 
            this.grpPC.Controls.Add(this.btnDeletePC);
            this.grpPC.Controls.Add(this.btnCreateNewPC);
            this.grpPC.Controls.Add(this.listViewPC);
            this.grpPC.Location = new System.Drawing.Point(290, 70);
            this.grpPC.Name = "grpPC";
            this.grpPC.Size = new System.Drawing.Size(258, 345);
            this.grpPC.TabIndex = 4;
            this.grpPC.TabStop = false;
            this.grpPC.Text = "Playing Characters";
            // 
            // btnDeletePC
            // 
            this.btnDeletePC.Location = new System.Drawing.Point(131, 300);
            this.btnDeletePC.Name = "btnDeletePC";
            this.btnDeletePC.Size = new System.Drawing.Size(109, 34);
            this.btnDeletePC.TabIndex = 3;
            this.btnDeletePC.Text = "Delete";
            this.btnDeletePC.UseVisualStyleBackColor = true;
            this.btnDeletePC.Click += new System.EventHandler(this.btnDeletePC_Click);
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
            // listViewPC
            // 
            this.listViewPC.FullRowSelect = true;
            this.listViewPC.Location = new System.Drawing.Point(16, 20);
            this.listViewPC.MultiSelect = false;
            this.listViewPC.Name = "listViewPC";
            this.listViewPC.Size = new System.Drawing.Size(224, 273);
            this.listViewPC.TabIndex = 0;
            this.listViewPC.UseCompatibleStateImageBehavior = false;
            this.listViewPC.View = System.Windows.Forms.View.List;
            this.listViewPC.DoubleClick += new System.EventHandler(this.listViewPC_DoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Title";
            // 
            // txtCampignName
            // 
            this.txtCampignName.Location = new System.Drawing.Point(71, 21);
            this.txtCampignName.Name = "txtCampignName";
            this.txtCampignName.Size = new System.Drawing.Size(477, 20);
            this.txtCampignName.TabIndex = 6;
            // 
            // frmCampaignEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(754, 437);
            this.Controls.Add(this.txtCampignName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.grpPC);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpMaps);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCampaignEdit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Campaign Edit";
            this.Load += new System.EventHandler(this.frmCampaignEdit_Load);
            this.grpMaps.ResumeLayout(false);
            this.grpPC.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpMaps;
        private System.Windows.Forms.Button btnDeleteMap;
        private System.Windows.Forms.Button btnCreateNewMap;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ListView listViewMaps;
        private System.Windows.Forms.GroupBox grpPC;
        private System.Windows.Forms.Button btnDeletePC;
        private System.Windows.Forms.Button btnCreateNewPC;
        private System.Windows.Forms.ListView listViewPC;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCampignName;
    }
}
