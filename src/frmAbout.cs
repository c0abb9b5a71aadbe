/*
 * Fills the about form from Registration's static state and refreshes it after a code is entered.
 * ShowRegistration is the one place that maps that state onto the label, key box and enable flags,
 * so the constructor and the Register handler both call it.
 */
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Version and registration state. An unregistered copy shows its key and takes a code,
    /// which Registration checks.
    /// </summary>
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
            lblVersion.Text = "Version " + Program.MAJOR_VERSION + "." + Program.MINOR_VERSION;
            ShowRegistration();
        }

        protected void ShowRegistration()
        {
            if (Registration.Registered)
                lblState.Text = (Registration.Name != "") ? "Registered to " + Registration.Name : "Registered";
            else
                lblState.Text = "Unregistered Version";

            txtKey.Text = Registration.Key;
            txtCode.Enabled = !Registration.Registered;
            btnRegister.Enabled = !Registration.Registered;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Program.REG.InsertCode(txtCode.Text);
            // Refreshing before the check disables the code box and button on success; on failure
            // they stay enabled for another try.
            ShowRegistration();
            if (!Registration.Registered)
                MessageBox.Show(this, "The code does not match the key.", "Registration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
