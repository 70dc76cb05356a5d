/*
 * Drives the settings dialog through the tray handler that opens it, and checks where its values
 * end up: the running idle and backup timers, Settings.xml and a startup shortcut. Each dialog
 * handler is registered before the call that opens the dialog, so it runs once the dialog appears.
 * Values read inside a handler are kept in a local, because the dialog is gone by the time the
 * asserts run.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class SettingsTests : ProgramFolder
    {
        [Fact]
        public void OkSavesTheSettingsAndAppliesThemToTheRunningTimers()
        {
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\" name=\"Any\" /></Tasks>");
            TimeApplicationContext context = Context();
            OnDialog<SettingsDlg>(dialog =>
            {
                Get<NumericUpDown>(dialog, "numTimer").Value = 5;
                Get<NumericUpDown>(dialog, "numIdleTime").Value = 2;
                Get<NumericUpDown>(dialog, "numBackUpTime").Value = 3;
                Get<CheckBox>(dialog, "chkLockOnIdle").Checked = true;
                Get<CheckBox>(dialog, "chkStartWithWindows").Checked = true;
                Click(dialog, "btnOK");
            });

            Call(context, "Icon_EventHandler", null, new IconBarEventArgs { OpenItem = IconBarEventArgs.Open.Settings });

            TimerIdle timerIdle = Get<TimerIdle>(context, "_TimerIdle");
            // The timer is set in seconds, so 5 gives 5000 ms, while idle and backup are set in
            // minutes: 2 becomes 120 s in the file and 120000 ms on the timer, and 3 becomes 180 s
            // and 180000 ms.
            Assert.Equal(5000, timerIdle.Interval);
            Assert.Equal(120000, timerIdle.IdleTime);
            Assert.True(timerIdle.LockWorkStationOnIdle);
            Assert.Equal(180000, Get<Timer>(context, "_TimerBackUp").Interval);
            Settings saved = Settings.Load("Settings.xml");
            Assert.Equal(new object[] { 5, 120, 180, true, true },
                new object[] { saved.TimerTime, saved.IdleTime, saved.BackUpTime, saved.LockWorkStationOnIdle, saved.StartWithWindows });
            // Start with Windows must leave exactly one .lnk file in the working folder, and one
            // of its lines must name the executable as the target.
            Assert.Contains("TargetPath=" + Application.ExecutablePath, File.ReadAllLines(Directory.GetFiles(".", "*.lnk").Single()));
        }

        [Fact]
        public void DefaultResetsTheFieldsAndCancelChangesNothing()
        {
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\" name=\"Any\" /></Tasks>");
            File.WriteAllText("Settings.xml", "<Settings><TimerTime>20</TimerTime><IdleTime>600</IdleTime></Settings>");
            string settingsFile = File.ReadAllText("Settings.xml");
            TimeApplicationContext context = Context();
            decimal[] defaults = null;
            OnDialog<SettingsDlg>(dialog =>
            {
                Click(dialog, "btnDefault");
                defaults = new[] { Get<NumericUpDown>(dialog, "numTimer").Value,
                    Get<NumericUpDown>(dialog, "numIdleTime").Value, Get<NumericUpDown>(dialog, "numBackUpTime").Value };
                Click(dialog, "btnCancel");
            });

            Call(context, "Icon_EventHandler", null, new IconBarEventArgs { OpenItem = IconBarEventArgs.Open.Settings });

            // Default puts the fields at 10 s, 5 min and 15 min, but Cancel leaves the file
            // unchanged and the timers on the loaded 20 s and 600 s.
            Assert.Equal(new decimal[] { 10, 5, 15 }, defaults);
            Assert.Equal(settingsFile, File.ReadAllText("Settings.xml"));
            Assert.Equal(20000, Get<TimerIdle>(context, "_TimerIdle").Interval);
            Assert.Equal(600000, Get<TimerIdle>(context, "_TimerIdle").IdleTime);
        }
    }
}
