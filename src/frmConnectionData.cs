/*
 * Collects the server address, port, player name and optional password for a connection. Load
 * fills the fields from Program.CF when it exists, or from fixed defaults otherwise. The Connect
 * button writes the values back to the same configuration keys before the dialog closes with OK,
 * and the caller reads them through the public properties.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    public partial class frmConnectionData : Form
    {
        /// <summary>
        /// Created in code and placed at txtPlayerName's X and 3 px above lblPort, which gives
        /// (121, 44).
        /// </summary>
        private NumericTextBox txtPort              = null;

        public String IPAddress
        {
            get { return txtIPAddress.Text; }
        }

        public int Port
        {
            // Parses the box text directly, without the 6777 substitution that btnConnect_Click
            // applies to a zero value.
            get { return int.Parse(txtPort.Text); }
        }

        public string PlayerName
        {
            get { return txtPlayerName.Text; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }


        public frmConnectionData()
        {
            InitializeComponent();

            txtPort = new NumericTextBox();
            txtPort.Location                            = new Point(txtPlayerName.Location.X, lblPort.Location.Y -3);
            this.Controls.Add(txtPort);
        }


        private void chkAutentication_CheckedChanged(object sender, EventArgs e)
        {
            txtPassword.Enabled                         = chkAutentication.Checked;
        }

        private void frmConnectionData_Load(object sender, EventArgs e)
        {
            if (Program.CF != null)
            {
                this.txtIPAddress.Text                  = Program.CF.GetConfigurationItem("ServerAddress");
                String sPort                            = Program.CF.GetConfigurationItem("ServerPort");
                // A missing ServerPort key falls back to 6777.
                if( sPort == null)
                    sPort = "6777";
                txtPort.Text                            = sPort;
                txtPlayerName.Text                      = Program.CF.GetConfigurationItem("PlayerName");

                string sAtentication                    = Program.CF.GetConfigurationItem("ServerUsePassword");
                // Only the exact string "true" checks the box, and a missing key leaves it
                // unchecked; this matches the "true"/"false" that btnConnect_Click stores.
                chkAutentication.Checked                = (sAtentication == "true");
                txtPassword.Text                        = Program.CF.GetConfigurationItem("ServerPassword");
            }
            else
            {
                this.txtIPAddress.Text                  = "127.0.0.1";
                txtPort.Text                            = "6777";
                txtPlayerName.Text                      = "Player1";
                chkAutentication.Checked                = false;
                txtPassword.Text                        = "";
            }

            // Needed because setting Checked to its current value raises no CheckedChanged, so the
            // handler would not have synced the password box.
            txtPassword.Enabled                         = chkAutentication.Checked;
        }

        /// <summary>
        /// Runs before the button's OK result closes the form. Without Program.CF nothing is saved,
        /// and a port value of 0 is stored as 6777.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            if (Program.CF != null)
            {
                Program.CF.UpdateConfigurationItem("ServerAddress", txtIPAddress.Text);

                int port                                = txtPort.GetValue();
                if (port == 0)
                    port = 6777;

                Program.CF.UpdateConfigurationItem("ServerPort", port.ToString());
                Program.CF.UpdateConfigurationItem("PlayerName", txtPlayerName.Text);
                Program.CF.UpdateConfigurationItem("ServerUsePassword", chkAutentication.Checked ? "true" : "false" );
                Program.CF.UpdateConfigurationItem("ServerPassword", txtPassword.Text);
            }
        }

    }
}
