using System.Windows.Forms;

namespace FantasyMaps
{
	/// <summary>
	/// A hidden, minimized form that owns startup. It runs the splash steps, then opens the main
	/// form, or exits, once the splash closes.
	/// </summary>
	internal class EmptyForm : Form
	{
		protected bool launch_error;
		public EmptyForm()
		{
			this.WindowState = FormWindowState.Minimized;
			this.ShowInTaskbar = false;
			Visible = false;
			Program.SPL = new SplashScreen();
			Program.SPL.FormClosing += SPL_FormClosing;
			Program.SPL.Start(this);
			
			Program.SPL.QueueEvent("Reading Registration Data",500, 10);
			Program.REG = new Registration();
			Program.REG.StartUp();
			
			Program.SPL.QueueEvent("Reading Configuration Data",500, 20);
			Program.CF = new frmConfiguration();
			Program.NET = new frmNetworkLog();
			Program.NET.ShowInTaskbar = false;
			Program.NET.Visible = false;
			Program.NET.TopMost = true;
			
			// If loading the icons fails, the configuration dialog is shown and the launch is
			// marked as failed, so closing the splash exits.
			if (Program.LoadProgramIcons())
			{
				Program.SPL.QueueEvent("Finish", 1000, 100);
				
			}
			else
			{
				frmConfiguration frmstartup = new frmConfiguration();
				frmstartup.ShowDialog();
				launch_error = true;
			}
			Program.SPL.Stop();

		}
		
		private void SPL_FormClosing(object sender, FormClosingEventArgs e)
		{
			Program.SPL.Hide();
			if (!launch_error)
			{
				// The main form is opened from the splash's closing, so launch_error must be set
				// before Stop.
				Program.MF = new MainForm();
				Program.MF.FormClosing += MF_FormClosing;
				Program.MF.Show();
			}
			else
			{
				Application.Exit();
			}
			
		}

		private void MF_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing the main form ends the application, because this hidden form never closes.
			// Unhooked first: under Mono, Application.Exit raises FormClosing again on the main form.
			Program.MF.FormClosing -= MF_FormClosing;
			Application.Exit();
		}
	}
	
	
}
