/*
 * Drives task timing through the tray menu, with each dialog answered by a handler that is
 * registered before the click that opens it. Clicking a task's item starts it: the task becomes
 * current, its item is checked and the icon changes. Clicking again asks for notes, and OK ends
 * the log for the task and for its linked task, while closing the dialog any other way leaves the
 * running log open. Left clicks on the tray icon take notes during a run, and the tooltip follows
 * the mouse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class TimingTests : ProgramFolder
    {
        [Fact]
        public void ClickingATaskTimesItWithItsLinkedTaskUntilTheNotesAreGiven()
        {
            TaskCollection tasks = new TaskCollection();
            Task timed = NewTask(tasks, "Timed");
            Task linked = NewTask(tasks, "Linked");
            tasks.LinkTasks(timed, linked);
            IconTaskBar bar = Bar(tasks);
            NotifyIcon icon = Get<NotifyIcon>(bar, "_NotifyIcon");

            Item(bar, timed.Id).PerformClick();
            Assert.Same(timed, bar.CurrentTask);
            Assert.True(Item(bar, timed.Id).Checked);
            Assert.Same(Get<Icon>(bar, "_IconOn"), icon.Icon);

            bool okShown = false;
            OnDialog<IntroNotes>(notes =>
            {
                // The layout check holds only if the notes group ends above the OK button,
                // measured while the dialog is shown.
                okShown = Get<GroupBox>(notes, "grpNotes").Bottom < Get<Button>(notes, "button1").Top;
                notes.Notes = "Done";
                notes.Reminder = "Next";
                // With the not-show box checked, the task stops asking for a reminder and
                // QueryReminder turns false.
                Get<CheckBox>(notes, "chkNotShow").Checked = true;
                Click(notes, "button1");
            });
            Item(bar, timed.Id).PerformClick();

            Assert.True(okShown);
            Assert.Null(bar.CurrentTask);
            Assert.False(Item(bar, timed.Id).Checked);
            Assert.Same(Get<Icon>(bar, "_IconOff"), icon.Icon);
            Assert.Equal("Done", timed.LogCollection.GetLastLog().Notes);
            // The linked task's log receives the same notes as the clicked task.
            Assert.Equal("Done", linked.LogCollection.GetLastLog().Notes);
            Assert.Equal("Next", timed.Reminder);
            Assert.False(timed.QueryReminder);
        }

        [Fact]
        public void ClosingTheNotesWithoutOkKeepsTheRunningTaskAndStartsNoOther()
        {
            TaskCollection tasks = new TaskCollection();
            Task running = NewTask(tasks, "Running");
            Task other = NewTask(tasks, "Other");
            IconTaskBar bar = Bar(tasks);
            NotifyIcon icon = Get<NotifyIcon>(bar, "_NotifyIcon");
            Item(bar, running.Id).PerformClick();

            // The running task's item and another task's item are each clicked, and each time the
            // notes dialog is closed without OK. The run goes on, the other task does not start,
            // and only the running task has an open log.
            foreach (string clicked in new string[] { running.Id, other.Id })
            {
                OnDialog<IntroNotes>(notes => notes.Close());
                Item(bar, clicked).PerformClick();

                Assert.Same(running, bar.CurrentTask);
                Assert.True(Item(bar, running.Id).Checked);
                Assert.False(Item(bar, other.Id).Checked);
                Assert.Same(Get<Icon>(bar, "_IconOn"), icon.Icon);
                Assert.NotNull(Get<Log>(running, "_CurrentLog"));
                Assert.Null(Get<Log>(other, "_CurrentLog"));
            }
        }

        [Fact]
        public void NotesGivenWhileATaskRunsGoIntoItsLog()
        {
            TaskCollection tasks = new TaskCollection();
            Task task = NewTask(tasks, "Noted");
            IconTaskBar bar = Bar(tasks);
            MouseEventArgs leftClick = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            string twoLines = "One" + Environment.NewLine + "Two";
            Item(bar, task.Id).PerformClick();

            OnDialog<IntroText>(text =>
            {
                text.TextString = twoLines;
                Click(text, "btnOK");
            });
            // A left click on the tray icon during the run opens a text dialog for the notes, and
            // the second click shows the first entry again, line break included.
            Call(bar, "NotifyIcon_MouseClick", null, leftClick);
            string shown = null;
            OnDialog<IntroText>(text =>
            {
                shown = text.TextString;
                text.TextString = string.Empty;
                Click(text, "btnOK");
            });
            Call(bar, "NotifyIcon_MouseClick", null, leftClick);
            // Even though the text was cleared in the second dialog, confirming the notes at stop
            // leaves both lines in the last log.
            OnDialog<IntroNotes>(notes => Click(notes, "button1"));
            Item(bar, task.Id).PerformClick();

            Assert.Equal(twoLines, shown);
            Assert.Equal(twoLines, task.LogCollection.GetLastLog().Notes);
        }

        [Fact]
        public void TooltipShowsTheRunningTaskWithTodaysTime()
        {
            TaskCollection tasks = new TaskCollection();
            Task task = NewTask(tasks, "Shown");
            task.QueryReminder = false;
            IconTaskBar bar = Bar(tasks);
            NotifyIcon icon = Get<NotifyIcon>(bar, "_NotifyIcon");
            MouseEventArgs move = new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0);

            Item(bar, task.Id).PerformClick();
            Call(bar, "NotifyIcon_MouseMove", null, move);
            // Just after the start, both times in the tooltip are 0h 0m.
            Assert.Equal("Task: Shown - 0h 0m / 0h 0m", icon.Text);

            Item(bar, task.Id).PerformClick();
            Call(bar, "NotifyIcon_MouseMove", null, move);
            // Once the task has stopped, the tooltip ends with the right-button hint on a line of
            // its own.
            Assert.EndsWith(Environment.NewLine + "Press right mouse button to show the menu.", icon.Text);
        }
    }
}
