/*
 * Drives the task manager form on a collection built in code. It checks that edits reach the Task
 * objects at once, without a save: the name, flags, reminder and one-way links, and the
 * dot-prefixed shortcut each task keeps in its folder under its name. Adding, renaming to an empty
 * name, removing, and opening the manager from a middle click in the tray are each covered.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class TasksManagerTests : ProgramFolder
    {
        [Fact]
        public void AddedTaskIsNamedEditedAndLinkedInTheCollection()
        {
            TaskCollection tasks = new TaskCollection();
            Task other = NewTask(tasks, "Other");
            TasksManager manager = new TasksManager(tasks);
            manager.Show();

            Click(manager, "btnAdd");
            // Add appends the new task after the existing one and selects it, so the name box
            // shows its default name.
            Task added = tasks[1];
            Assert.Equal(Task.DefaultName, Get<TextBox>(manager, "txtName").Text);
            Get<TextBox>(manager, "txtName").Text = "Mine";
            Get<TextBox>(manager, "txtDescription").Text = "About it";
            Get<CheckBox>(manager, "chkVisible").Checked = false;
            Get<CheckBox>(manager, "chkQueryReminder").Checked = false;
            Get<TextBox>(manager, "txtReminder").Text = "Call back";
            // Item 0 of the links list is the other task, the only task besides the selected one.
            Get<CheckedListBox>(manager, "clbLinks").SetItemChecked(0, true);

            Assert.Equal(2, tasks.Count);
            Assert.Equal("Mine", added.Name);
            Assert.Equal("About it", added.Description);
            Assert.False(added.Visible);
            Assert.False(added.QueryReminder);
            Assert.Equal("Call back", added.Reminder);
            Assert.Equal(new[] { other.Id }, added.LinkedTasks);
            // Renaming moves the shortcut: the file under the new name exists and the one under
            // the default name is gone.
            Assert.True(File.Exists(Path.Combine(added.TaskFolder, ".Mine.lnk")));
            Assert.False(File.Exists(Path.Combine(added.TaskFolder, "." + Task.DefaultName + ".lnk")));
            // The link is stored only on the task that makes it; the linked task gets no link
            // back.
            Assert.Empty(other.LinkedTasks);
        }

        [Fact]
        public void AddedTaskKeepsItsShortcutAndLogsInTheWorkingFolderWhereverThatIs()
        {
            string working = Path.Combine(Path.GetTempPath(), "TaskTrackerWorking");
            Directory.CreateDirectory(working);
            Environment.CurrentDirectory = working;
            try
            {
                TaskCollection tasks = new TaskCollection();
                TasksManager manager = new TasksManager(tasks);
                manager.Show();

                Click(manager, "btnAdd");
                tasks[0].SetOn();
                // Stopping with the notes Kept closes a log, and the save then writes it to
                // Logs.xml.
                tasks[0].SetOff("Kept", string.Empty);
                tasks.SaveLogCollection(true);

                // The task folder is taken relative to the working folder, so joined to the
                // temporary folder it must hold both the shortcut and the saved log.
                string folder = Path.Combine(working, tasks[0].TaskFolder);
                Assert.True(File.Exists(Path.Combine(folder, "." + Task.DefaultName + ".lnk")));
                Assert.Contains("Kept", File.ReadAllText(Path.Combine(folder, "Logs.xml")));
            }
            finally
            {
                // The working folder goes back to the startup folder before the temporary one is
                // deleted with everything in it.
                Environment.CurrentDirectory = Application.StartupPath;
                Directory.Delete(working, true);
            }
        }

        [Fact]
        public void RenameToAnEmptyNameKeepsTheOldName()
        {
            TaskCollection tasks = new TaskCollection();
            NewTask(tasks, "First");
            Task kept = NewTask(tasks, "Kept");
            TasksManager manager = new TasksManager(tasks);
            manager.Show();
            manager.SelectTask(kept);

            Get<TextBox>(manager, "txtName").Text = string.Empty;

            // An empty name is not applied, so both the name and the shortcut under it stay.
            Assert.Equal("Kept", kept.Name);
            Assert.True(File.Exists(Path.Combine(kept.TaskFolder, ".Kept.lnk")));
        }

        [Fact]
        public void RemovedTaskLeavesNoLinkBehind()
        {
            TaskCollection tasks = new TaskCollection();
            Task linking = NewTask(tasks, "Linking");
            Task removed = NewTask(tasks, "Removed");
            tasks.LinkTasks(linking, removed);
            TasksManager manager = new TasksManager(tasks);
            manager.Show();
            manager.SelectTask(removed);

            Click(manager, "btnRemove");

            // Removing a task takes it out of the collection, removes the link pointing at it and
            // deletes its shortcut.
            Assert.Equal(new[] { linking }, tasks);
            Assert.Empty(linking.LinkedTasks);
            Assert.False(File.Exists(Path.Combine(removed.TaskFolder, ".Removed.lnk")));
            // The test also fails if starting the remaining task throws after the removal.
            tasks.SetOnTask(linking);
        }

        [Fact]
        public void MiddleClickOpensTheManagerOnThatTaskAndTheMenuShowsItsEdits()
        {
            TaskCollection tasks = new TaskCollection();
            NewTask(tasks, "First");
            Task second = NewTask(tasks, "Second");
            IconTaskBar bar = Bar(tasks);
            object selected = null;
            OnDialog<TasksManager>(manager =>
            {
                selected = Get<ListBox>(manager, "lstTasks").SelectedItem;
                Get<TextBox>(manager, "txtName").Text = "Renamed";
                Click(manager, "btnClose");
            });

            // A middle press on a task's menu item opens the manager with that task selected, and
            // after the manager closes the menu item shows the new name.
            Call(bar, "Task_MouseDown", Item(bar, second.Id), new MouseEventArgs(MouseButtons.Middle, 1, 0, 0, 0));

            Assert.Same(second, selected);
            Assert.Equal("Renamed", Item(bar, second.Id).Text);
        }
    }
}
