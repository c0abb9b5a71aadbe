/*
 * Checks two things: the configuration store kept in configuration.xml beside the executable, and
 * when the splash screen closes. The configuration tests delete the file first, so each one starts
 * from the built-in defaults. The first test writes through one frmConfiguration and reads through
 * a fresh one, which shows the value went through the file. PumpUntil runs the message loop until
 * a condition holds or a timeout passes. The splash test needs it because the form only closes
 * when its queued window events are handled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FantasyMaps.Tests
{
    public class StartupTests
    {
        static string ConfigurationFile()
        {
            return Path.Combine(Program.GetExePath(), "configuration.xml");
        }

        [Fact]
        public void Configuration_UpdatedItem_IsReadBackByANewInstance()
        {
            // The file is deleted before and after the test, so the written PlayerName cannot leak
            // into the defaults test, whichever order the tests run in.
            File.Delete(ConfigurationFile());
            try
            {
                new frmConfiguration().UpdateConfigurationItem("PlayerName", "Tester");

                frmConfiguration cf = new frmConfiguration();
                Assert.Equal("Tester", cf.GetConfigurationItem("PlayerName"));
                // Only PlayerName was written, so ServerPort must still read back as its default
                // after the round trip.
                Assert.Equal("6777", cf.GetConfigurationItem("ServerPort"));
            }
            finally
            {
                File.Delete(ConfigurationFile());
            }
        }

        [Fact]
        public void Configuration_WithoutFile_GivesShippedDefaults()
        {
            File.Delete(ConfigurationFile());

            frmConfiguration cf = new frmConfiguration();

            Assert.Equal("6777", cf.GetConfigurationItem("ServerPort"));
            Assert.Equal("127.0.0.1", cf.GetConfigurationItem("ServerAddress"));
            Assert.True(Directory.Exists(cf.GetConfigurationItem("DataBaseImagePath")));
            Assert.True(File.Exists(cf.GetConfigurationItem("DonjonDoorImage")));
            // An unknown key gives null rather than throwing.
            Assert.Null(cf.GetConfigurationItem("NoSuchKey"));
        }

        static bool PumpUntil(Func<bool> done, int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // The condition is tested before the clock, so a condition that already holds returns
            // at once without pumping.
            while (!done() && sw.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            // The condition is tested once more after the loop, so a condition that became true
            // during the last sleep still counts as success.
            return done();
        }

        [Fact]
        public void Splash_ClosesAfterQueuedSteps_OnlyOnceStopped()
        {
            // On the program's thread: a second thread pumping X11 events in the same process can
            // take the events the program's thread waits for, and both hang.
            ProgramStart.Run(() =>
            {
                SplashScreen spl = new SplashScreen();
                bool closing = false;
                spl.FormClosing += (s, e) => closing = true;
                spl.Start(null);
                spl.QueueEvent("Step 1", 50, 10);
                spl.QueueEvent("Step 2", 50, 100);

                // Even with both steps queued, the splash must stay open for the whole 500 ms
                // while it has not been stopped.
                Assert.False(PumpUntil(() => closing, 500));

                spl.Stop();
                // Once Stop is called, the closing event must fire within 5 s.
                Assert.True(PumpUntil(() => closing, 5000));
            });
        }
    }
}
