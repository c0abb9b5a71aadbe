using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FantasyMaps.Tests
{
    /// <summary>
    /// Runs the program's own Program.Main (EmptyForm, splash, MainForm) once on a thread of its own,
    /// and lets tests act on the main window on that thread.
    /// </summary>
    internal static class ProgramStart
    {
        static Thread m_oUiThread;
        static bool m_bSettled;

        public static MainForm MainForm
        {
            get
            {
                lock (typeof(ProgramStart))
                {
                    if (m_oUiThread == null)
                    {
                        MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                        m_oUiThread = new Thread(() => main.Invoke(null, null));
                        m_oUiThread.SetApartmentState(ApartmentState.STA);
                        m_oUiThread.IsBackground = true;
                        m_oUiThread.Start();
                    }
                }
                DateTime limit = DateTime.Now.AddSeconds(60);
                while (!(Program.MF != null && Program.MF.IsHandleCreated && Program.MF.Visible))
                {
                    Assert.True(DateTime.Now < limit, "the main window did not show");
                    Thread.Sleep(50);
                }
                if (!m_bSettled)
                {
                    // The window shows before the start has settled; a campaign opened at once
                    // deadlocked under Mono. A person takes longer than this to click.
                    m_bSettled = true;
                    Thread.Sleep(1000);
                }
                return Program.MF;
            }
        }

        /// <summary>Runs the action on the program's thread and waits for it.</summary>
        public static void Run(Action a)
        {
            MainForm mf = MainForm;
            Exception error = null;
            mf.Invoke((MethodInvoker)delegate
            {
                try { a(); }
                catch (Exception e) { error = e; }
            });
            if (error != null)
                throw new Exception("On the program's thread: " + error.Message, error);
        }

        public static T Run<T>(Func<T> f)
        {
            T result = default(T);
            Run(() => { result = f(); });
            return result;
        }

        /// <summary>Reads a private field of one of the program's objects.</summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Clicks a menu item of the main window, by its field name.</summary>
        public static void Click(string menuItemName)
        {
            Run(() => Field<ToolStripMenuItem>(Program.MF, menuItemName).PerformClick());
        }
    }
}
