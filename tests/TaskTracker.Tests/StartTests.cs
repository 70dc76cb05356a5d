/*
 * Starts the application context from the task and settings files in the working folder and checks
 * the tray menu and timers it builds. With valid files the values come from those files. With
 * unreadable files the context falls back to an empty task list and default settings, after the
 * task manager and a message have been shown and closed.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class StartTests : ProgramFolder
    {
        [Fact]
        public void StartLoadsTheFolderFilesAndBuildsTheTrayMenuOfTheVisibleTasks()
        {
            // Neither task has a folder, so neither has a links submenu.
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\" name=\"Shown\" visible=\"true\" />"
                + "<Task id=\"b\" name=\"Hidden\" visible=\"false\" /></Tasks>");
            File.WriteAllText("Settings.xml", "<Settings><TimerTime>7</TimerTime><IdleTime>6</IdleTime>"
                + "<BackUpTime>30</BackUpTime><LockWorkStationOnIdle>true</LockWorkStationOnIdle></Settings>");

            TimeApplicationContext context = Context();

            ContextMenuStrip menu = Get<ContextMenuStrip>(Get<IconTaskBar>(context, "_Icon"), "_TaskListMenu");
            ToolStripItem[] items = menu.Items.Cast<ToolStripItem>().ToArray();
            // The fixed entries come first, with Open holding the three windows, then a separator,
            // then one item for each visible task, named by the task id, so the hidden task b gets
            // none.
            Assert.Equal(new[] { "Hold", "Exit", "Open" }, items.Take(3).Select(item => item.Text));
            Assert.Equal(new[] { "Task manager", "Reporter", "Settings" },
                ((ToolStripMenuItem)items[2]).DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
            Assert.IsType<ToolStripSeparator>(items[3]);
            Assert.Equal(new[] { "a" }, items.Skip(4).Select(item => item.Name));
            Assert.False(((ToolStripMenuItem)items[4]).HasDropDownItems);

            TimerIdle timerIdle = Get<TimerIdle>(context, "_TimerIdle");
            // Settings.xml keeps every time in seconds, so 7, 6 and 30 become 7000, 6000 and 30000
            // ms.
            Assert.Equal(7000, timerIdle.Interval);
            Assert.Equal(6000, timerIdle.IdleTime);
            Assert.True(timerIdle.LockWorkStationOnIdle);
            Assert.Equal(30000, Get<Timer>(context, "_TimerBackUp").Interval);
        }

        [Fact]
        public void UnreadableFilesStartAsMissingOnesWithTheTaskManagerAndTheDefaults()
        {
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\"");
            // The task file breaks off inside an element and 6s is not a number, so neither file
            // can be read.
            File.WriteAllText("Settings.xml", "<Settings><IdleTime>6s</IdleTime></Settings>");
            bool managerShown = false;
            OnDialog<TasksManager>(manager =>
            {
                managerShown = true;
                manager.Close();
            });
            // The "no task file" message
            OnDialog<Form>(message => message.Close());

            TimeApplicationContext context = Context();

            Assert.True(managerShown);
            Assert.Empty(Get<TaskCollection>(context, "_TaskCollection"));
            // The idle time comes from the defaults, which are also in seconds and are multiplied
            // to milliseconds.
            Assert.Equal(Settings.Default.IdleTime * 1000, Get<TimerIdle>(context, "_TimerIdle").IdleTime);
        }
    }
}
