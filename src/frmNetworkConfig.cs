using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Edits the server settings (port and password) in the configuration; they are used the next
    /// time the server starts. Written only on OK.
    /// </summary>
    public partial class frmNetworkConfig : Form
    {
        private NumericTextBox txtPort;

        public frmNetworkConfig()
        {
            InitializeComponent();

            txtPort = new NumericTextBox();
            txtPort.Location = new Point(lblPort.Location.X + lblPort.Width + 5, lblPort.Location.Y - 3);
            txtPort.Size = new Size(60, 20);
            this.Controls.Add(txtPort);
        }

        private void frmNetworkConfig_Load(object sender, EventArgs e)
        {
            if (Program.CF != null)
            {
                String sPort = Program.CF.GetConfigurationItem("ServerPort");
                // Same default port as the connection dialog.
                if (sPort == null)
                    sPort = "6777";
                txtPort.Text = sPort;
                // Only the exact string "true" turns the password on, as the server start reads it.
                chkUsePassword.Checked = (Program.CF.GetConfigurationItem("ServerUsePassword") == "true");
                txtPassword.Text = Program.CF.GetConfigurationItem("ServerPassword");
            }
            else
            {
                txtPort.Text = "6777";
                chkUsePassword.Checked = false;
                txtPassword.Text = "";
            }

            // Set here too: CheckedChanged does not fire when the box stays unchecked.
            txtPassword.Enabled = chkUsePassword.Checked;
        }

        private void chkUsePassword_CheckedChanged(object sender, EventArgs e)
        {
            txtPassword.Enabled = chkUsePassword.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (Program.CF == null)
                return;

            int port = txtPort.GetValue();
            // A port of 0 is stored as 6777, as the connection dialog does.
            if (port == 0)
                port = 6777;

            Program.CF.UpdateConfigurationItem("ServerPort", port.ToString());
            Program.CF.UpdateConfigurationItem("ServerUsePassword", chkUsePassword.Checked ? "true" : "false");
            Program.CF.UpdateConfigurationItem("ServerPassword", txtPassword.Text);
        }
    }
}
