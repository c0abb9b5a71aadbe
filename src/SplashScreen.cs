using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Start-up window. The steps are queued while the start runs, then shown one after the
    /// other with their progress; once Stop was called the window closes itself after the last
    /// step, and its FormClosing hands over to the main form.
    /// </summary>
    public partial class SplashScreen : Form
    {
        /// <summary>
        /// Each step is shown for its delay divided by this, so the start stays short.
        /// </summary>
        protected const int DELAY_DIVISOR = 5;

        protected class SplashEvent
        {
            public string m_sText;
            public int m_iDelay;
            public int m_iProgress;
        }

        protected Queue<SplashEvent> m_cEvents = new Queue<SplashEvent>();
        protected bool m_bStopped = false;

        public SplashScreen()
        {
            InitializeComponent();
            lblVersion.Text = "Version " + Program.MAJOR_VERSION + "." + Program.MINOR_VERSION;
        }

        /// <summary>
        /// The owner is the hidden, minimized start form: it is not made the Owner, since a
        /// minimized owner hides its owned windows.
        /// </summary>
        public void Start(Form owner)
        {
            Show();
            tmrSteps.Interval = 1;
            tmrSteps.Start();
        }

        public void QueueEvent(string text, int delayMs, int progress)
        {
            SplashEvent ev = new SplashEvent();
            ev.m_sText = text;
            ev.m_iDelay = delayMs;
            ev.m_iProgress = progress;
            m_cEvents.Enqueue(ev);
        }

        /// <summary>
        /// No more steps follow: the window closes after the queued ones.
        /// </summary>
        public void Stop()
        {
            m_bStopped = true;
        }

        private void tmrSteps_Tick(object sender, EventArgs e)
        {
            if (m_cEvents.Count > 0)
            {
                SplashEvent ev = m_cEvents.Dequeue();
                lblStep.Text = ev.m_sText;
                prgProgress.Value = ev.m_iProgress;
                tmrSteps.Interval = Math.Max(1, ev.m_iDelay / DELAY_DIVISOR);
            }
            else if (m_bStopped)
            {
                tmrSteps.Stop();
                Close();
            }
        }
    }
}
